using System;
using Elnerex.CaptureTool.Utils;

namespace Elnerex.CaptureTool
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // All startup goes through the helper, including the single-instance check and the
            // close switches.
            SingleInstanceHelper instanceHelper = new SingleInstanceHelper();
            instanceHelper.Run();
        }
    }
}
