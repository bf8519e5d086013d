using System;
using System.Xml.Serialization;
using System.Management;


namespace Elnerex.UsageLog.Client.Environment
{
	#region public class HardDiskInfo
	/// <summary>
	/// This class holds data about the hard disk of the operating system.
	/// </summary>
	public class HardDiskInfo
	{
		#region data

		/// <summary>
		/// Both values are byte counts summed over every local fixed disk, not one drive.
		/// </summary>
		private ulong _total;
		private ulong _free;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the HardDiskInfo class
		/// </summary>
		public HardDiskInfo()
			:this(0, 0)
		{
		}

		/// <summary>
		/// Constructor for the HardDiskInfo class
		/// </summary>
		/// <param name="total">Total bytes of hard drive.</param>
		/// <param name="free">Total free bytes of hard drive.</param>
		public HardDiskInfo(ulong total, ulong free)
		{
			_total = total;
			_free = free;
		}
		#endregion //constructor

		#region methods

		/// <summary>
		/// Instatiates the physical disk data for the OS
		/// </summary>
		public void Initialize()
		{
			// These are reset first so a second call does not add to the previous totals.
			_total = 0;
			_free = 0;

            try
            {
                // DriveType 3 limits the query to local fixed disks. Removable, network and
                // optical drives are left out.
                ObjectQuery objectQuery = new ObjectQuery("select * from Win32_LogicalDisk where DriveType=3");
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(objectQuery))
                {
                    using (ManagementObjectCollection logicalDiskCollection = managementObjectSearcher.Get())
                    {
                        foreach (ManagementObject logicalDisk in logicalDiskCollection)
                        {
                            // WMI can return null for these, for example on a drive that is not
                            // ready. Null is counted as 0 bytes.
                            object logicalDiskSize = logicalDisk.GetPropertyValue("Size");
                            object logicalDiskFreeSpace = logicalDisk.GetPropertyValue("FreeSpace");

                            // A non-null value is unboxed as ulong, so the property must arrive
                            // boxed as UInt64.
                            _total += (ulong)(logicalDiskSize != null ? (ulong)logicalDiskSize : 0);
                            _free += (ulong)(logicalDiskFreeSpace != null ? (ulong)logicalDiskFreeSpace : 0);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // When access is denied, any partial sums are discarded and both totals are
                // reported as 0. Other exceptions are not caught here.
                _total = 0;
                _free = 0;
            }
        }

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the total bytes of the hard drive.
		/// </summary>
		public ulong Total
		{
			get { return _total; }
			set { _total = value; }
		}

		/// <summary>
		/// Gets or sets the total amount of free bytes on the hard drive.
		/// </summary>
		public ulong Free
		{
			get { return _free; }
			set { _free = value; }
		}

		#endregion //accessors
	}
	#endregion //public class HardDiskInfo
}
