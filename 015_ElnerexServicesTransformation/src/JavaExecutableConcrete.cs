using System.Diagnostics;
using System.IO;

namespace Elnerex.Services.Transformation {
	public class JavaExecutableConcrete : IJavaExecutable {
		/// <summary>
		/// Only the console technique returns output, as the trimmed full stdout; the socket
		/// technique gets an empty string once the program has exited, so its connection, if it made
		/// one, is pending. Disposing the Process does not end the launched program.
		/// </summary>
		public string Start(ProcessStartInfo pInfo, bool isSocketConnection) {
			string result = string.Empty;
			using (Process process = Process.Start(pInfo)) {
				if (!isSocketConnection) {
					using (StreamReader sr = process.StandardOutput) {
						result = sr.ReadToEnd().Trim();
					}
				} else {
					process.WaitForExit();
				}
			}
			return result;
		}
	}
}
