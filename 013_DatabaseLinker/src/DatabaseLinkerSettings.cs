/*
 * Declares a four-member enumeration and a struct that groups eight string fields describing a
 * topic and its data connection.
 */
using Elnerex.MindManager.Interop;
using System.Windows.Forms;

namespace DatabaseLinker
{
    public enum ServerType
    {
        Server,
        File,
        Folder,
        DataSource
    }

    /// <summary>
    /// As a value type, assignment copies all fields, and a default instance holds null in every
    /// field.
    /// </summary>
    public struct TopicInformation
    {
        public string businessTypeUri;
        public string connectionUri;
        public string schemaTypeUri;
        public string server;
        public string database;
        public string table;
        public string title;
        public string xmlDataSet;
    }
}
