/*
 * Writes a process-wide log file through static state. Initialize opens or creates the file in a
 * log directory and wraps it in a synchronized writer; Log writes each message as one encoded line
 * and flushes it; Shutdown closes the writer. Every line is a UTC timestamp followed by the
 * message's UTF-16 bytes in Base64, and Decode reverses that for one line. The other logging
 * methods format text and pass it to Log, which writes nothing before a successful Initialize or
 * after Shutdown.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

namespace TelmeTro
{
    public sealed class Logging
    {
        /// <summary>
        /// Starts true so that Initialize(path) does its work on the first call. A failed
        /// initialization clears it, and every logging call is then skipped until Initialize() sets
        /// it again.
        /// </summary>
        private static bool sLogActive = true;

        public static string Path { get { return sPath; } }
        /// <summary>
        /// Holds the directory until Initialize appends the file name, and the full log file path
        /// after that.
        /// </summary>
        private static string sPath = null;
        private static TextWriter sTextWriter = null;
        public const string GALVOMEXPrefix = "GALVOMEX:";
        private const string logFileName = "TelmeTro.log";
        private const string pathDelim = @"\";
        private const string SPConnMsgPrefix = "SPAI Message:  ";
        private const string ExceptionMsgPrefix = "Exception Message:  ";
        private const string StackTracePrefix = "Stack Trace:";
        private const string LogSpacing = "\r\n\r\n";
        private const string EnteringMethodPrefix = "Entering Method: ";
        private const string ExitingMethodPrefix = "Exiting Method: ";

        /// <summary>
		/// Initializes the MindManager logging.
		/// </summary>
		/// <returns>True if operation returns successfully</returns>
        public static bool Initialize()
        {
            sLogActive = true;
            bool bSuccess = true;
            try
            {
                // Any exception while resolving the directory is reported as false. This overload
                // sets sLogActive again before delegating; calling Initialize(path) directly after
                // a failure does nothing.
                bSuccess = Initialize(MMUtils.GetPath(MMUtils.SPAIDirectory.Logging, false));
            }
            catch
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Initialize the logfile by opening the filestream and etc.
        /// </summary>
        /// <param name="logFileDirPath"></param>
        public static bool Initialize(string logFileDirPath)
        {
            // When logging is inactive, this returns true without opening anything.
            bool bSuccess = true;
            if (sLogActive)
            {
                sPath = logFileDirPath;

                try
                {
                    if (!Directory.Exists(sPath))
                    {
                        Directory.CreateDirectory(sPath);
                    }

                    sPath += pathDelim + logFileName;

                    // For a missing file, GetCreationTime returns a fixed, very early timestamp,
                    // so the span is huge and Delete runs on a path that does not exist, which
                    // File.Delete tolerates. Days counts whole days, so a file is replaced only
                    // once it is at least eight days old.
                    DateTime fileCreateTime = File.GetCreationTime(sPath);
                    TimeSpan span = DateTime.Now - fileCreateTime;
                    if (span.Days > 7) //after it's been there for a week then delete it
                    {
                        File.Delete(sPath);
                    }

                    FileStream fileStream = null;
                    if (File.Exists(sPath))
                    {
                        // Append mode keeps the earlier lines of the current file.
                        fileStream = File.Open(sPath, System.IO.FileMode.Append);
                    }
                    else
                    {
                        fileStream = File.Create(sPath);
                    }

                    // The Synchronized wrapper serializes writes from several threads onto the one
                    // stream.
                    sTextWriter = StreamWriter.Synchronized(new StreamWriter(fileStream));
                    if (sTextWriter == null)
                    {
                        sLogActive = false;
                    }
                    else
                    {
                        sLogActive = true;
                    }
                }
                catch (Exception e)
                {
                    // The user is shown the failure, and logging is switched off for the rest of
                    // the run unless Initialize() is called again.
                    bSuccess = false;
                    UIMessaging.ShowErrorMsg("Error initializing MindManager for SharePoint logging. " + e.Message);
                    sLogActive = false;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Shutdown the logging
        /// </summary>
        public static void Shutdown()
        {
            // Flush and Close run first; the finally block still disposes and clears the writer if
            // they throw, so Log stops writing afterwards.
            try
            {
                if (sTextWriter != null)
                {
                    try
                    {
                        sTextWriter.Flush();
                        sTextWriter.Close();
                    }
                    finally
                    {
                        sTextWriter.Dispose();
                        sTextWriter = null;
                    }
                }
            }
            catch //An error shutting down log shouldn't stop the plugin from stopping
            {
            }
        }

        public static void LogVerbose(string message)
        {
            Log(message);
        }

        /// <summary>
        /// Low level logging routine -- called from other log* functions
        /// </summary>
        /// <param name="message"></param>
        public static void Log(string message)
        {
            // Each message is flushed at once so the file stays current if the process ends
            // abruptly. The debug output gets the plain text with its own UTC time.
            if (sLogActive && sTextWriter != null)
            {
                sTextWriter.WriteLine(Encode(message));
                sTextWriter.Flush();

                DateTime dt = System.DateTime.Now;
                dt = dt.ToUniversalTime();
                Utils.DebugWriteLine(dt.ToString() + " " + message);
            }
        }

        public static string Encode(string src)
        {
            // The timestamp text itself contains spaces, and Base64 never does, which is why
            // Decode splits on the last space.
            return $"{DateTime.Now.ToUniversalTime()} {Convert.ToBase64String(Encoding.Unicode.GetBytes(src))}";
        }

        public static string Decode(string encodedSrc)
        {
            // Input with no space, with a space only at the start, or null is returned unchanged.
            // A tail that is not valid Base64 makes Convert.FromBase64String throw
            // FormatException.
            var result = encodedSrc;
            var i = encodedSrc?.LastIndexOf(' ') ?? -1;
            if (i > 0)
            {
                var src = Encoding.Unicode.GetString(Convert.FromBase64String(encodedSrc.Substring(i + 1)));
                result = encodedSrc.Substring(0, i) + ' ' + src;
            }
            return result;
        }

        public static void LogAssert(bool check, string message)
        {
            // Logs only when the checked condition is false.
            if (sLogActive && !check)
            {
                Log(message);
            }
        }

        public static void LogError(string message)
        {
            if (sLogActive)
            {
                Log(message);
            }
        }

        public static void LogException(Exception sysex)
        {
            LogException(sysex, "");
        }

        /// <summary>
        /// The layout is: the optional caller message with its prefix, a blank line, the exception
        /// message, a blank line, the stack-trace header, a blank line, and the stack trace. Any
        /// failure while building or writing falls back to a message box.
        /// </summary>
        public static void LogException(Exception sysex, string message)
        {
            try
            {
                if (sLogActive)
                {
                    StringBuilder logMessage = new StringBuilder();
                    if (message.Length > 0)
                    {
                        logMessage.Append(SPConnMsgPrefix);
                        logMessage.Append(message);
                        logMessage.Append(LogSpacing);
                    }

                    logMessage.Append(ExceptionMsgPrefix);
                    logMessage.Append(sysex.Message);
                    logMessage.Append(LogSpacing);
                    logMessage.Append(StackTracePrefix);
                    logMessage.Append(LogSpacing);
                    logMessage.Append(sysex.StackTrace);

                    Log(logMessage.ToString());
                }
            }
            catch (Exception logException)
            {
                MessageBox.Show("Unable to log exception.  " + logException.Message);
            }
        }

        public static void EnteringMethod()
        {
            EnteringMethod("");
        }

        public static void EnteringMethod(string message)
        {
            try
            {
                if (sLogActive && sTextWriter != null)
                {
                    StackTrace parentStackTrace = new StackTrace();
                    // Frame 1 is the method being entered on a direct call; when called through the
                    // no argument overload, frame 1 is that overload and frame 2 is the method.
                    MethodBase methodBase = parentStackTrace.GetFrame(1).GetMethod();
                    // The name check recognises the no-argument overload, so the logged name is
                    // the real caller rather than Logging.EnteringMethod.
                    if (methodBase.DeclaringType == typeof(Logging) && methodBase.Name == nameof(EnteringMethod))
                    {
                        methodBase = parentStackTrace.GetFrame(2).GetMethod();
                    }
                    if (message.Length > 0)
                    {
                        Log(EnteringMethodPrefix + methodBase.DeclaringType.Name + "." + methodBase.Name + " [" + message + "]");
                    }
                    else
                    {
                        Log(EnteringMethodPrefix + methodBase.DeclaringType.Name + "." + methodBase.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error in pExitingMethod");
            }
        }


        public static void ExitingMethod()
        {
            pExitingMethod("");
        }

        /// <summary>
        /// Returns its argument so a caller can write return Logging.ExitingMethod(ok); and log the
        /// value on the way out.
        /// </summary>
        public static bool ExitingMethod(bool result)
        {
            pExitingMethod(result.ToString());
            return result;
        }

        public static bool ExitingMethod(bool result, string message)
        {
            pExitingMethod(result.ToString() + " [" + message + "]");
            return result;
        }

        public static void ExitingMethod(string message)
        {
            pExitingMethod(message);
        }

        private static void pExitingMethod(string message)
        {
            try
            {
                if (sLogActive && sTextWriter != null)
                {
                    StackTrace parentStackTrace = new StackTrace();
                    // Frame 0 is this method and frame 1 is the public ExitingMethod overload, so
                    // frame 2 is the method being exited. Calling pExitingMethod without going
                    // through an overload would shift this by one.
                    MethodBase methodBase = parentStackTrace.GetFrame(2).GetMethod();
                    if (message.Length > 0)
                    {
                        Log(ExitingMethodPrefix + methodBase.DeclaringType.Name + "." + methodBase.Name + " [" + message + "]");
                    }
                    else
                    {
                        Log(ExitingMethodPrefix + methodBase.DeclaringType.Name + "." + methodBase.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error in pExitingMethod");
            }
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds made without the DEBUG
        /// symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void debugWriteLine(string lineOutput)
        {
            Utils.DebugWriteLine(lineOutput);
        }
    }
}
