/*
 * Launches a process from a ProcessStartInfo; PlayerTransformation reaches it only through an
 * injected factory.
 */
using System.Diagnostics;

namespace Elnerex.Services.Transformation {
	public interface IJavaExecutable {
		string Start(ProcessStartInfo pInfo, bool isSocketConnection);
	}
}
