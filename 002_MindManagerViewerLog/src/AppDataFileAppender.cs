/*
 * Rolling log4net appender that places its log file in the user's local application data folder,
 * and on first configuration keeps the previous run's log as a single backup.
 */
using System;
using System.Windows.Forms;
using log4net.Appender;
using System.IO;

namespace MindManagerViewer.Log
{
    public class AppDataFileAppender : RollingFileAppender
    {
        public AppDataFileAppender() { }

        public override string File
        {
            get
            {
                return base.File;
            }
            set
            {
                // Only the first assignment takes effect; later values are ignored, so the path is
                // fixed once configured.
                if (base.File == null)
                {
                    // A value of " app.log " becomes the local app data path, a separator, then
                    // "app.log".
                    var testLogFileName = Application.LocalUserAppDataPath + Path.DirectorySeparatorChar + value.Trim();
                    var backupLogFileName = Application.LocalUserAppDataPath + Path.DirectorySeparatorChar + "logfile.bak";
                    if (System.IO.File.Exists(testLogFileName))
                    {
                        try
                        {
                            // The old backup is deleted first so the move does not fail on an
                            // existing target.
                            System.IO.File.Delete(backupLogFileName);
                            System.IO.File.Move(testLogFileName, backupLogFileName);
                        }
                        catch (Exception ex)
                        {
                            // A failed rotation is reported to log4net's internal log and startup
                            // continues; the new log then opens at the same path.
                            log4net.Util.LogLog.Error(typeof(AppDataFileAppender), "634130A1-5D42-43D9-BB00-6D56BF1FFF4A", ex);
                        }
                    }
                    base.File = testLogFileName;
                }
            }
        }
    }
}
