using System;
using System.Xml.Serialization;
using System.Management;



namespace Elnerex.UsageLog.Client.Environment
{
	#region public class PhysicalMemoryInfo
	/// <summary>
	/// This class holds data about amount of system memory available to
	/// the operating system.
	/// </summary>
	public class PhysicalMemoryInfo
	{
		#region data

		/// <summary>
		/// Both values are in bytes after Initialize. WMI reports them in kilobytes and they are
		/// scaled below.
		/// </summary>
		private ulong _total;
		private ulong _free;

		#endregion //data

		#region constructor

		/// <summary>
		/// Constructor  for the PhysicalMemoryInfo class
		/// </summary>
		public PhysicalMemoryInfo()
			:this(0, 0)
		{
		}

		/// <summary>
		/// Constructor for the PhysicalMemoryInfo class
		/// </summary>
		/// <param name="total">Total amount of memory in bytes</param>
		/// <param name="free">Total amout of free memory in bytes</param>
		public PhysicalMemoryInfo(ulong total, ulong free)
		{
			_total = total;
			_free = free;
		}
		#endregion //constructor

		#region methods

		/// <summary>
		/// Inits the physical memory data for the OS
		/// </summary>
		public void Initialize()
		{
            // These are reset so repeated calls do not add to old values.
            _total = 0;
            _free = 0;

            try
            {
                // This usually returns a single row. The values are still summed over every row
                // that comes back.
                ObjectQuery objectQuery = new ObjectQuery("select * from CIM_OperatingSystem");
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(objectQuery))
                {
                    using (ManagementObjectCollection operatingSystemCollection = managementObjectSearcher.Get())
                    {
                        foreach (ManagementObject managementObject in operatingSystemCollection)
                        {
                            // A null property is counted as 0. A non-null value must be a boxed
                            // UInt64 for the unbox to work.
                            object operatingSystemTotalVisibleMemorySize = managementObject.GetPropertyValue("TotalVisibleMemorySize");
                            object operatingSystemFreePhysicalMemory = managementObject.GetPropertyValue("FreePhysicalMemory");

                            _total += (ulong)(operatingSystemTotalVisibleMemorySize != null ? (ulong)operatingSystemTotalVisibleMemorySize : 0);
                            _free += (ulong)(operatingSystemFreePhysicalMemory != null ? (ulong)operatingSystemFreePhysicalMemory : 0); // amount free can change over time!
                        }
                    }
                }

                // This turns kilobytes into bytes. For example, 8388608 KB becomes 8589934592
                // bytes.
                _total *= 1024;
                _free *= 1024;
            }
            catch (UnauthorizedAccessException)
            {
                // When access is denied, both values are reported as 0 and partial results are
                // discarded.
                _total = 0;
                _free = 0;
            }
        }

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the total amount of memory
		/// </summary>
		public ulong Total
		{
			get { return _total; }
			set { _total = value; }
		}

		/// <summary>
		/// Gets or sets the total amount of free memory
		/// </summary>
		public ulong Free
		{
			get { return _free; }
			set { _free = value; }
		}
		#endregion //accessors
	}
	#endregion //public class PhysicalMemoryInfo
}
