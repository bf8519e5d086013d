// Stands in for the Windows shell's COM objects Shell and ShellLinkObject (Shell32), which the capture tool
// (010 MmUtils.DisableShortcutHotkeys) uses to clear the hotkey of its shortcut. Compiled into 010 beside its
// Shell32.cs, whose Folder / FolderItems / FolderItem interfaces these classes implement over the file system.
// ShellLinkObject reads and writes the hotkey field of a .lnk file's header (offset 0x40, two bytes).
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace Shell32
{
    public class Shell
    {
        /// <summary>Returns the folder at the path, or null when there is none.</summary>
        public Folder NameSpace(object vDir)
        {
            string path = vDir as string;
            return !string.IsNullOrEmpty(path) && Directory.Exists(path) ? new FileSystemFolder(path) : null;
        }

        private class FileSystemFolder : Folder
        {
            private readonly string m_path;
            internal FileSystemFolder(string path) { m_path = path; }
            public string Title => Path.GetFileName(m_path);
            public FolderItems Items() => new FileSystemItems(m_path);
        }

        private class FileSystemItems : FolderItems
        {
            private readonly string m_path;
            internal FileSystemItems(string path) { m_path = path; }

            public FolderItem Item(object index)
            {
                string file = Path.Combine(m_path, index as string ?? string.Empty);
                return File.Exists(file) ? new FileSystemItem(file) : null;
            }

            public IEnumerator GetEnumerator() => Directory.GetFileSystemEntries(m_path).Select(f => (FolderItem)new FileSystemItem(f)).GetEnumerator();
        }

        private class FileSystemItem : FolderItem
        {
            private string m_file;
            internal FileSystemItem(string file) { m_file = file; }
            public string Name { get => Path.GetFileName(m_file); set { } }
            public object GetLink => m_file.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) ? new ShellLinkObject(m_file) : null;
        }
    }

    public class ShellLinkObject
    {
        private const int cHotkeyOffset = 0x40;
        private readonly string m_file;
        private readonly byte[] m_data;

        internal ShellLinkObject(string file)
        {
            m_file = file;
            m_data = File.ReadAllBytes(file);
        }

        public int Hotkey
        {
            get => BitConverter.ToUInt16(m_data, cHotkeyOffset);
            set { m_data[cHotkeyOffset] = (byte)value; m_data[cHotkeyOffset + 1] = (byte)(value >> 8); }
        }

        public void Save(object vWhere = null) => File.WriteAllBytes(vWhere as string ?? m_file, m_data);
    }
}
