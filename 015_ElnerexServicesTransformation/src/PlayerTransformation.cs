using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Globalization;
using Elnerex.TransformationServices;
using System.Net;

namespace Elnerex.Services.Transformation {
	//This is separated out so that so that it can be unit tested in isolation

	public class PlayerTransformation {
		/// <summary>
		/// The Java tool's output, after trimming, must equal this text exactly. Any other output
		/// is treated as a failed export and raises ERROR_EXPORT.
		/// </summary>
		private const string EXPECTED_RESULT="Player SWF Transformation Completed";
		private const string ERROR_EXPORT="Error while exporting. Please try again.";
		private const string ERROR_PDF_FILE="Unable to create PDF file.";
		private const string ERROR_MM_PLAYER_FILE="MindManager player file not present at the specified location.";
		private const string ERROR_INPUT_FILE="Input mmap/dmap XML file not present at the specified location.";
		private const string ERROR_JAVA_EXECUTABLE="Java executable not present at the specified location.";
		private const string ERROR_PLAYER_JAVA_SERVICE="Player transformation Java service API not present at the specified location.";
		private const string ERROR_OUTPUT_PDF="The output file should be a PDF file.";
		private const string ERROR_OUTPUT_SWF="The output file should be a SWF file";

		/// <summary>
		/// Each transformation asks this factory for a fresh IJavaExecutable, so tests can swap in
		/// a fake process runner.
		/// </summary>
		private IJavaExecutableFactory _factory;
		public PlayerTransformation(IJavaExecutableFactory factory) {
			_factory = factory;
		}

		private static void Main(string[] args) {
			try {
				string rawSWFFileLocation = @"C:/Projects/Transformation/lassen/transform/data/INPUT/PlayerSWFTransformation/MindManagerPlayer_2.4.109/MindManagerPlayer.swf";
				string xmlToInjectLocation = @"C:/Projects/Transformation/lassen/transform/data/INPUT/PlayerSWFTransformation/MapContents.dmap";
				string outputFileLocation = @"C:/Projects/Transformation/lassen/transform/data/OUTPUT/PlayerSWFTransformation/test.swf";
				bool isPDFRequest = false;
				string currentCultureName = CultureInfo.CurrentCulture.Name;
				string javaExecutableLocation = @"C:/Tools/Java/jre6/bin/java.exe";
				string playerTransformationJavaFileLocation = @"C:/Projects/Transformation/lassen/transform/playerSWFTransformation/playerSWFTransformation.jar";

				PlayerTransformation c = new PlayerTransformation(new JavaExecutableFactoryConcrete());
				c.PlayerTransformationConsole(rawSWFFileLocation, xmlToInjectLocation, outputFileLocation, isPDFRequest, currentCultureName, javaExecutableLocation,playerTransformationJavaFileLocation);

				// socket technique
				int socketPort = 4444;
				c.PlayerTransformationSocket(rawSWFFileLocation, xmlToInjectLocation, outputFileLocation,
				                             isPDFRequest, currentCultureName, socketPort, javaExecutableLocation,
				                             playerTransformationJavaFileLocation);
			}
			 catch (Exception ex) {
				//swallow 
				Console.WriteLine("Error " + ex.StackTrace);
			}
		}

		/// <summary>
		/// This method invokes Player transformation Java component using console method.
		/// </summary>
		/// <param name="rawSWFFileLocation">
		/// Location of the player raw swf.
		/// </param>
		/// <param name="xmlToInjectLocation">
		/// Location of the dmap/mmap XML to inject.
		/// </param>
		/// <param name="outputFileLocation">
		/// Location of the output report file (SWF/PDF).
		/// </param>
		/// <param name="isPDFRequest">
		/// Flag to denote if an output of PDF is requested.
		/// </param>
		/// <param name="currentCultureName">
		/// Current system culture being used by the requester.
		/// </param>
		/// <param name="javaExecutableLocation">
		/// Location of the executable (java.exe).
		/// </param>
		/// <returns>
		/// On success returns a status indicating the success.
		/// </returns>
		public string PlayerTransformationConsole(string rawSWFFileLocation, string xmlToInjectLocation, string outputFileLocation, bool isPDFRequest, string currentCultureName, string javaExecutableLocation, string playerTransformationJavaFileLocation) {
			string result = string.Empty;
			// Validation runs before any temp file is created, so bad input throws without
			// touching the disk.
			validateFilePaths(rawSWFFileLocation, xmlToInjectLocation, outputFileLocation, isPDFRequest, javaExecutableLocation, playerTransformationJavaFileLocation);
			string swfOutputFileLocation = outputFileLocation;

			//set the outputFileLocation to the swfOutputFileLocation if PDF is requested.
			if (isPDFRequest) {
				// The intermediate SWF gets a name of its own beside the PDF, e.g. "C:\out\map.<guid>.swf",
				// so a player file "C:\out\map.swf" there is neither overwritten nor removed. The Java tool
				// writes this intermediate SWF, and CreatePDF later converts and removes it.
				swfOutputFileLocation = Path.ChangeExtension(outputFileLocation, Guid.NewGuid().ToString("N") + ".swf");
			}

			//update paths with unicode character 
			string newRawSwfLocation = rawSWFFileLocation;
			string newXmlToInjectPath = xmlToInjectLocation;
			string newSwfOutputFileLocation = swfOutputFileLocation;

			bool rawSwfLocationContainUnicode;
			bool xmlToInjectContainUnicode;
			bool outputFileContainsUnicode;
			string newTempRoot = "";
			// Paths holding OtherLetter characters are swapped for temp names. Only the new*
			// values are passed to Java; the originals are kept for the copy-back and cleanup.
			checkUnicodeCharacters(rawSWFFileLocation, xmlToInjectLocation,swfOutputFileLocation, ref newRawSwfLocation, ref newXmlToInjectPath, ref newSwfOutputFileLocation,
								   out rawSwfLocationContainUnicode, out xmlToInjectContainUnicode, out outputFileContainsUnicode, out newTempRoot);

			// this is used for communication and process invocation			
			string param = "\"" + newRawSwfLocation + "\" \"" + newXmlToInjectPath + "\" \"" + newSwfOutputFileLocation + "\" " + isPDFRequest + " " + currentCultureName;
			
			// Standard output is redirected because the console technique reads the result from
			// stdout. The path arguments are quoted so paths containing spaces stay single
			// arguments. The program's own path is not quoted: ProcessStartInfo quotes it itself, and Mono
			// takes quotes in FileName as part of the name.
			ProcessStartInfo pInfo = new ProcessStartInfo {FileName = javaExecutableLocation,Arguments = " -Dfile.encoding=UTF-8 -Xms32m -Xmx512m -jar \"" + playerTransformationJavaFileLocation + "\" " +param,CreateNoWindow = true,UseShellExecute = false,RedirectStandardOutput = true};

			// With false, Start blocks until the Java process closes its stdout.
			result =_factory.Factory().Start(pInfo, false);

			if (!EXPECTED_RESULT.Equals(result.Trim())) {
				throw new ArgumentException(ERROR_EXPORT);
			}

			//delete raw swf file if is different from the original path
			if (rawSwfLocationContainUnicode) {
				try {
					if (File.Exists(newRawSwfLocation)){
						FileInfo info = new FileInfo(newRawSwfLocation);
						if(info.IsReadOnly){
							info.Attributes --;
						}
					}
					File.Delete(newRawSwfLocation); 
				} catch {

				}
			}

			//delete temp xml file if is different from the original path
			if (xmlToInjectContainUnicode) {
				try {
					File.Delete(newXmlToInjectPath);
				} catch {
				}
			}

			//move the swfOutputFile to the correct path if was saved to the temp location 
			if (outputFileContainsUnicode && File.Exists(newSwfOutputFileLocation)) {
				// File.Move throws if the destination exists, so any earlier output is removed
				// first.
				if (File.Exists(swfOutputFileLocation)) {
					try {
						File.Delete(swfOutputFileLocation);
					} catch {
					}
				}
				// This must happen before CreatePDF, which reads the SWF from
				// swfOutputFileLocation.
				File.Move(newSwfOutputFileLocation, swfOutputFileLocation);
			}

			// convert SWF to PDF
			if (isPDFRequest) {
				// CreatePDF also deletes the intermediate SWF.
				CreatePDF(outputFileLocation, swfOutputFileLocation);
			}

			//delete temp paths created if it isn't the original
			if (newTempRoot != "" && Directory.Exists(newTempRoot)) {
				try{
					Directory.Delete(newTempRoot, true);
				} catch{
				}
			}
			return result;
		}

		/// <summary>
		/// For each path containing OtherLetter characters, this sets a replacement path without
		/// such characters. Input files are copied to their replacement; the output path is only
		/// named, because Java writes there.
		/// </summary>
		private void checkUnicodeCharacters(string rawSWFFileLocation, string xmlToInjectLocation,string swfOutputFileLocation,
			ref string newRawSwfLocation, ref string newXmlToInjectPath, ref string newSwfOutputFileLocation,
			out bool rawSwfLocationContainUnicode, out bool xmlToInjectContainUnicode, out bool outputFileContainsUnicode, out string newRoot) {

			newRoot = "";

			// Rule: Do not rename path
			// handle raw swf
			rawSwfLocationContainUnicode = containsUnicode(rawSWFFileLocation);
			if (rawSwfLocationContainUnicode) {
				string rawSwfFolder = Path.GetDirectoryName(rawSWFFileLocation);
				
				//do not rename path, create a new temp path if exists
				if (containsUnicode(rawSwfFolder)) {
					// When only the file name has such characters, the temp copy sits beside the
					// original. When the folder has them too, it goes to MM_temp on the drive
					// root.
					newRoot= createNewPath(rawSWFFileLocation, newRoot);
					rawSwfFolder = newRoot;
				}

				// For example, "C:\maps\地図.swf" is copied to "C:\maps\temp_<new guid>.swf".
				newRawSwfLocation = rawSwfFolder + Path.DirectorySeparatorChar + "temp_" + Guid.NewGuid() + Path.GetExtension(rawSWFFileLocation);
				File.Copy(rawSWFFileLocation, newRawSwfLocation, true);
			}

			// handle xml to inject
			xmlToInjectContainUnicode = containsUnicode(xmlToInjectLocation);
			if (xmlToInjectContainUnicode) {
				string injectFolder = Path.GetDirectoryName(xmlToInjectLocation);
				//do not rename path, create a new temp path if exists
				if (containsUnicode(injectFolder)) {
					// The drive root is taken from the raw SWF path even for the XML, so all temp
					// files share one MM_temp.
					newRoot = createNewPath(rawSWFFileLocation, newRoot);
					injectFolder = newRoot;
				}

				newXmlToInjectPath = injectFolder + Path.DirectorySeparatorChar + "temp_" + Guid.NewGuid() + Path.GetExtension(xmlToInjectLocation);
				File.Copy(xmlToInjectLocation, newXmlToInjectPath, true);
			}

			//handle swfOutput 
			outputFileContainsUnicode = containsUnicode(swfOutputFileLocation);

			if (outputFileContainsUnicode) {
				string outputFolder = Path.GetDirectoryName(swfOutputFileLocation);
				if (!Directory.Exists(outputFolder)) {
					// The real output folder must exist because the temp output is later moved
					// into it.
					Directory.CreateDirectory(outputFolder);
				}
				//do not rename path, create a new temp path if exists
				if (containsUnicode(outputFolder)) {
					newRoot = createNewPath(rawSWFFileLocation, newRoot);
					outputFolder = newRoot;
				}
				// No copy is made here; the Java tool creates this file, and it is then moved to
				// swfOutputFileLocation.
				newSwfOutputFileLocation = outputFolder + Path.DirectorySeparatorChar + "temp_" + Guid.NewGuid() + Path.GetExtension(swfOutputFileLocation);
			}
		}

		private static string createNewPath(string rawSWFFileLocation, string newRoot) {
			string root = Directory.GetDirectoryRoot(rawSWFFileLocation);

			// For example, "C:\" + "MM_temp" gives "C:\MM_temp". It is reused if present and
			// deleted recursively after a run.
			newRoot = root + "MM_temp";
			if (!Directory.Exists(newRoot)) {
				Directory.CreateDirectory(newRoot);
			}
			return newRoot;
		}

		/// <summary>
		/// Only UnicodeCategory.OtherLetter counts, such as CJK ideographs. Accented Latin letters
		/// are upper- or lowercase letters and are not flagged.
		/// </summary>
		private bool containsUnicode(string name) {
			bool found = false;

			for (var i = 0; i < name.Length; i++) {
				var characterType = Char.GetUnicodeCategory(name[i]);
				if (characterType == System.Globalization.UnicodeCategory.OtherLetter) {
					found = true;
					break;
				}
			}
			return found;
		}

		private void CreatePDF(string outputFileLocation, string swfOutputFileLocation) {
			// The intermediate SWF is deleted whether or not the conversion succeeded; only then
			// is a failure reported.
			bool transform = SwfToPdfConverter.CreatePdfFromSwf(swfOutputFileLocation, outputFileLocation);

			if (File.Exists(swfOutputFileLocation)) {
				File.Delete(swfOutputFileLocation);
			}
			if (!transform) {
				throw new ArgumentException(ERROR_PDF_FILE);
			}
		}

		private void validateFilePaths(string rawSWFFileLocation, string xmlToInjectLocation, string outputFileLocation,
									   bool isPDFRequest, string javaExecutableLocation,
									   string playerTransformationJavaFileLocation) {
			if (!File.Exists(rawSWFFileLocation)) {
				throw new ArgumentException(ERROR_MM_PLAYER_FILE);
			}

			if (!File.Exists(xmlToInjectLocation)) {
				throw new ArgumentException(ERROR_INPUT_FILE);
			}

			if (!File.Exists(javaExecutableLocation)) {
				throw new ArgumentException(ERROR_JAVA_EXECUTABLE);
			}

			if (!File.Exists(playerTransformationJavaFileLocation)) {
				throw new ArgumentException(ERROR_PLAYER_JAVA_SERVICE);
			}

			// EndsWith here is case-sensitive, so "report.PDF" is rejected.
			if (isPDFRequest && !outputFileLocation.EndsWith(".pdf")) {
				throw new ArgumentException(ERROR_OUTPUT_PDF);
			}

			if (!isPDFRequest && !outputFileLocation.EndsWith(".swf")) {
				throw new ArgumentException(ERROR_OUTPUT_SWF);
			}
		}

		/// <summary>
		/// This method invokes Player transformation Java component using a socket internally.
		/// </summary>
		/// <param name="rawSWFFileLocation">
		/// Location of the player raw swf.
		/// </param>
		/// <param name="xmlToInjectLocation">
		/// Location of the dmap/mmap XML to inject.
		/// </param>
		/// <param name="outputFileLocation">
		/// Location of the output report file (SWF/PDF).
		/// </param>
		/// <param name="isPDFRequest">
		/// Flag to denote if an output of PDF is requested.
		/// </param>
		/// <param name="currentCultureName">
		/// Current system culture being used by the requester.
		/// </param>
		/// <param name="socketPort">
		/// Socket port id to communicate.
		/// </param>
		/// <param name="javaExecutableLocation">
		/// Location of the executable (java.exe).
		/// </param>
		/// <returns>
		/// On success returns a status indicating the success.
		/// </returns>
		public string PlayerTransformationSocket(string rawSWFFileLocation, string xmlToInjectLocation,
			string outputFileLocation,
			bool isPDFRequest, string currentCultureName,
			int socketPort, string javaExecutableLocation, string playerTransformationJavaFileLocation) {
			// The port is checked before any file validation.
			if (0 >= socketPort) {
				throw new ArgumentException("Socket Port Number should be greater than 0");
			}
			validateFilePaths(rawSWFFileLocation, xmlToInjectLocation, outputFileLocation, isPDFRequest, javaExecutableLocation, playerTransformationJavaFileLocation);
			string swfOutputFileLocation = outputFileLocation;

			//set the outputFileLocation to the swfOutputFileLocation if PDF is requested.
			if (isPDFRequest) {
				swfOutputFileLocation = Path.ChangeExtension(outputFileLocation, Guid.NewGuid().ToString("N") + ".swf");
			}
			string result = string.Empty;

			//hardcoded as at this moment it will only work on localhost not on distributed environment .
			IPHostEntry ipHostEntry = Dns.GetHostEntry("localhost");
			// The first resolved localhost address may be IPv4 or IPv6. The listener binds only to
			// that address, so the Java side must connect on the same one.
			IPAddress ipAddress = ipHostEntry.AddressList[0];

			var tcpListener = new TcpListener(ipAddress, socketPort);
			try {
				// The listener is started before Java is launched, so its connection attempt is
				// not refused.
				tcpListener.Start();

				//update paths with unicode character 
				string newRawSwfLocation = rawSWFFileLocation;
				string newXmlToInjectPath = xmlToInjectLocation;
				string newSwfOutputFileLocation = swfOutputFileLocation;

				bool rawSwfLocationContainUnicode;
				bool xmlToInjectContainUnicode;
				bool outputFileContainsUnicode;
				string newTempRoot = "";
				checkUnicodeCharacters(rawSWFFileLocation, xmlToInjectLocation, swfOutputFileLocation, ref newRawSwfLocation, ref newXmlToInjectPath, ref newSwfOutputFileLocation,
					out rawSwfLocationContainUnicode, out xmlToInjectContainUnicode, out outputFileContainsUnicode, out newTempRoot);

				// this is used for communication and process invocation

				string param = "\"" + newRawSwfLocation + "\" \"" + newXmlToInjectPath + "\" \"" + newSwfOutputFileLocation + "\" " +
				               isPDFRequest + " " + currentCultureName + " " + socketPort;
				
				var factory = _factory.Factory();
				
				
				
				ProcessStartInfo pInfo = new ProcessStartInfo {FileName = javaExecutableLocation,Arguments = " -jar \"" + playerTransformationJavaFileLocation + "\" " + param,WindowStyle = ProcessWindowStyle.Hidden};
				// With true, Start does not read stdout and returns once the Java tool has exited. A tool
				// that failed or exited without connecting leaves no pending connection to accept.
				_factory.Factory().Start(pInfo, true);
				if (!tcpListener.Pending()) {
					throw new ArgumentException(ERROR_EXPORT);
				}

				using (Socket socket = tcpListener.AcceptSocket()) {
					try {
						// The result is a single Receive of at most 100 ASCII bytes. The expected
						// 35-character message must arrive in that one read.
						var bytes = new byte[100];
						int k = socket.Receive(bytes);

						result = Encoding.ASCII.GetString(bytes, 0, k).Trim();

						if (!EXPECTED_RESULT.Equals(result.Trim())) {
							throw new ArgumentException(ERROR_EXPORT);
						}

						//delete raw swf file if is different from the original path
						if (rawSwfLocationContainUnicode && File.Exists(newRawSwfLocation)) {
							try {
								File.Delete(newRawSwfLocation);
							} catch {

							}
						}
						
						//delete temp xml file if is different from the original path
						if (xmlToInjectContainUnicode && File.Exists(newXmlToInjectPath)) {
							try {
								File.Delete(newXmlToInjectPath);
							} catch {
							}
						}

						//move the swfOutputFile to the correct path if was saved to the temp location 
						if (outputFileContainsUnicode && File.Exists(newSwfOutputFileLocation)) {
							if (File.Exists(swfOutputFileLocation)) {
								try {
									File.Delete(swfOutputFileLocation);
								}
								catch {
								}
							}
							File.Move(newSwfOutputFileLocation, swfOutputFileLocation);
						}

						// convert SWF to PDF
						if (isPDFRequest) {
							CreatePDF(outputFileLocation, swfOutputFileLocation);
						}
						//delete temp paths created if it isn't the original
						if (newTempRoot != "" && Directory.Exists(newTempRoot)) {
							try {
								Directory.Delete(newTempRoot, true);
							}
							catch {
							}
						}
						socket.Close(); // Release the socket.
					}
					finally {
						if (socket != null)
							((IDisposable) socket).Dispose();
					}
				}
			}
			finally {
				// Stopping in finally releases the port even when the export or the socket fails.
				tcpListener.Stop();
			}
			return result;
		}
	}
}
