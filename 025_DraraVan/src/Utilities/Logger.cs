using System;
using System.Diagnostics;
using System.Reflection;

namespace DraraVan.Utilities
{
    /// <summary>
    /// Writes the library's trace of method entries, messages, errors and exceptions to the
    /// System.Diagnostics trace listeners.
    /// </summary>
    public static class Logger
    {
        static string caller()
        {
            MethodBase m = new StackFrame(2, false).GetMethod();
            return m == null ? "" : m.DeclaringType.Name + "." + m.Name;
        }

        public static void EnteringMethod()
        {
            Trace.WriteLine("DraraVan: > " + caller());
        }

        public static void ExitingMethod()
        {
            Trace.WriteLine("DraraVan: < " + caller());
        }

        public static T ExitingMethod<T>(T result)
        {
            Trace.WriteLine("DraraVan: < " + caller() + " = " + result);
            return result;
        }

        public static void LogMessage(string message)
        {
            Trace.WriteLine("DraraVan: " + message);
        }

        public static void LogError(string message)
        {
            Trace.TraceError("DraraVan: " + message);
        }

        public static void LogException(Exception exception)
        {
            if (exception != null)
                Trace.TraceError("DraraVan: " + exception);
        }
    }
}
