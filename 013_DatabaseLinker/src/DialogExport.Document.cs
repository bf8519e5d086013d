using System;

namespace DatabaseLinker
{
    internal partial class DialogExport
    {
        /// <summary>
        /// An open map offered for export: its central topic text and its Guid, by which it is found again.
        /// </summary>
        private class Document
        {
            public string Name { get; }
            public string Guid { get; }

            public Document(string name, string guid)
            {
                Name = name;
                Guid = guid;
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
