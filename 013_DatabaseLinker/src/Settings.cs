/*
 * Holds the pane's display settings and saves them to or loads them from an XML file with
 * XmlSerializer. Loading returns defaults on any failure, and saving reports a failure as a
 * warning instead of throwing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using Elnerex;

namespace DatabaseLinker
{
    [Serializable]
    public class Settings
    {
        public int CountShownRecords;
        public int CountShownRelationObjects;
        public bool ShowTaskPaneTab;

        #region Constructors and Descructors
        /// <summary>
        /// Defaults: 10 records, 10 relation objects and no task pane tab; these also apply to
        /// fields missing from a loaded file.
        /// </summary>
        public Settings()
        {
            this.CountShownRecords = 10;
            this.CountShownRelationObjects = 10;
            this.ShowTaskPaneTab = false;
        }
        #endregion

        #region Read/Write Settings
        /// <summary>
        /// Any exception while creating, serializing or writing is caught and shown as a warning;
        /// callers are not told that saving failed.
        /// </summary>
        public static void SaveSettings(Settings options, string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                TextWriter w = new StreamWriter(fileName);
                serializer.Serialize(w, options);
                w.Close();
            }
            catch
            {
                Utility.ShowWarning(Properties.Resources.ErrorSaveSettings);
            }
        }

        /// <summary>
        /// Starts from a default instance, so a missing, unreadable or invalid file yields the
        /// defaults instead of null.
        /// </summary>
        public static Settings LoadSettings(string fileName)
        {
            Settings options = new Settings();

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                TextReader r = new StreamReader(fileName);
                options = (Settings)serializer.Deserialize(r);
                r.Close();
            }
            catch { } // File was not found or does not exist

            return options;
        }
        #endregion
    }
}
