// Stands in for the WMI queries (System.Management) that 016's HardDiskInfo and PhysicalMemoryInfo
// run, which Mono does not implement on Linux. Linked into 016 in place of the framework assembly;
// answers the two queries the code makes from the machine itself:
//   select * from Win32_LogicalDisk where DriveType=3  -> Size, FreeSpace of each fixed disk (bytes)
//   select * from CIM_OperatingSystem                  -> TotalVisibleMemorySize, FreePhysicalMemory (KB)
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    internal class ObjectQuery
    {
        public ObjectQuery(string queryString) { QueryString = queryString; }

        public string QueryString { get; private set; }
    }

    internal class ManagementObject
    {
        private readonly Dictionary<string, object> _properties;

        public ManagementObject(Dictionary<string, object> properties) { _properties = properties; }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            return _properties.TryGetValue(propertyName, out value) ? value : null;
        }
    }

    internal class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        public ManagementObjectCollection(List<ManagementObject> objects) { _objects = objects; }

        public IEnumerator GetEnumerator() { return _objects.GetEnumerator(); }

        public void Dispose() { }
    }

    internal class ManagementObjectSearcher : IDisposable
    {
        private readonly ObjectQuery _query;

        public ManagementObjectSearcher(ObjectQuery query) { _query = query; }

        public ManagementObjectCollection Get()
        {
            string query = _query.QueryString.ToLowerInvariant();
            var objects = new List<ManagementObject>();
            if (query.Contains("from win32_logicaldisk"))
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady))
                {
                    objects.Add(new ManagementObject(new Dictionary<string, object> {
                        { "Size", (ulong)drive.TotalSize }, { "FreeSpace", (ulong)drive.TotalFreeSpace } }));
                }
            }
            else if (query.Contains("from cim_operatingsystem"))
            {
                // /proc/meminfo lines: "MemTotal:  16318412 kB".
                Dictionary<string, ulong> memory = File.ReadAllLines("/proc/meminfo")
                    .Select(line => line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .Where(parts => parts.Length >= 2)
                    .ToDictionary(parts => parts[0], parts => ulong.Parse(parts[1]));
                objects.Add(new ManagementObject(new Dictionary<string, object> {
                    { "TotalVisibleMemorySize", memory["MemTotal"] }, { "FreePhysicalMemory", memory["MemAvailable"] } }));
            }
            else
            {
                throw new NotSupportedException(_query.QueryString);
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose() { }
    }
}
