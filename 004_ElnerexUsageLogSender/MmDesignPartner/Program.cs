using System;
using System.IO;
using System.Windows.Forms;
using Elnerex.UsageLog.Common;

namespace Elnerex.UsageLog.Sender
{
    /// <summary>
    /// The log sender program (MmDesignPartner.exe) that 003's Utils.StartLogSenderService starts
    /// and StopLogSenderService closes through its window title: sends the waiting log files with
    /// the Sender at start, then again after each upload interval the settings give.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form window = new Form { Text = Constants.LogSenderWindowTitle, ShowInTaskbar = false, WindowState = FormWindowState.Minimized };
            Timer timer = new Timer();
            timer.Tick += (sender, e) => Send(timer);
            window.Load += (sender, e) => Send(timer);
            Application.Run(window);
        }

        private static void Send(Timer timer)
        {
            timer.Stop();
            // One file goes per SendLog, so at most as many calls as there are files waiting.
            string logFolder = SettingsManager.GetSettings().GetLogFolderPath();
            int waiting = Directory.Exists(logFolder) ? Directory.GetFiles(logFolder, "*.txt").Length : 1;
            bool uploadFailed = false;
            for (int i = 0; i < waiting && new Sender().SendLog(ref uploadFailed); i++)
            {
            }
            // Read again each time: failed uploads make the interval grow.
            timer.Interval = (int)SettingsManager.GetSettings().GetUploadInterval();
            timer.Start();
        }
    }
}
