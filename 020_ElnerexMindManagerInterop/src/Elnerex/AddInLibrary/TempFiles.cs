using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Elnerex.AddInLibrary
{
    /// <summary>
    /// Temporary files and folders of an add-in, deleted when the collection is disposed.
    /// </summary>
    public interface ITempFileCollection : IDisposable
    {
        string TempDir { get; }
        void AddFile(string fileName, bool keepFile = false);
        string GetOrCreateDirectory(string parentDirectory, string name);
        string GetUniqueDirectory(string parentDirectory, string prefix);
    }

    internal sealed class TempFileCollection : ITempFileCollection
    {
        private readonly List<string> m_files = new List<string>();
        private readonly ILogger m_logger;

        internal TempFileCollection(string name, ILogger logger)
        {
            m_logger = logger;
            TempDir = Path.Combine(Path.GetTempPath(), "Elnerex", name, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(TempDir);
        }

        public string TempDir { get; }

        public void AddFile(string fileName, bool keepFile = false)
        {
            if (!keepFile)
                m_files.Add(fileName);
        }

        public string GetOrCreateDirectory(string parentDirectory, string name)
        {
            string path = Path.Combine(parentDirectory, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public string GetUniqueDirectory(string parentDirectory, string prefix)
        {
            return GetOrCreateDirectory(parentDirectory, prefix + "_" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            foreach (string file in m_files)
            {
                try
                {
                    if (File.Exists(file))
                        File.Delete(file);
                }
                catch (Exception ex)
                {
                    m_logger?.LogException(ex);
                }
            }
            m_files.Clear();
            try
            {
                if (Directory.Exists(TempDir))
                    Directory.Delete(TempDir, true);
            }
            catch (Exception ex)
            {
                m_logger?.LogException(ex);
            }
        }
    }

    /// <summary>
    /// A list of disposable objects (readers of the host's objects) that disposes them all with itself.
    /// </summary>
    public partial class DisposableCollection<T> : List<T>, IDisposable where T : IDisposable
    {
        public DisposableCollection(IEnumerable<T> items)
            : base(items ?? Enumerable.Empty<T>())
        {
        }

        public void Dispose()
        {
            foreach (T item in this)
                item?.Dispose();
            Clear();
        }
    }
}
