using System;
using System.Runtime.InteropServices;


namespace Elnerex.UsageLog.Client.Environment
{
	#region public class PurchasedStatus
	/// <summary>
	/// This class holds a boolean idenfying if the MindManager 
	/// application has been purchased or is still in trial mode
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("4DEB3F92-EB7E-44E2-86E3-E4774529DB2D")]
	public class PurchasedStatusInfo : IPurchasedStatusInfo
	{
		#region data

		/// <summary>
		/// False, meaning trial mode, unless set.
		/// </summary>
		private Boolean _purchased;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the PurchasedStatusInfo class.
		/// </summary>
		public PurchasedStatusInfo()
			: this(false)
		{
		}

		/// <summary>
		/// Constructor for the PurchasedStatusInfo class
		/// </summary>
		/// <param name="purchased">True if mindmanager is purchased, False if mindmanager is in trial mode</param>
		public PurchasedStatusInfo(Boolean purchased)
		{
			// True means purchased and false means trial.
			_purchased = purchased;
		}

		#endregion //constructor

		#region accessors
		/// <summary>
		/// Gets or Sets if the MindManager application has been purchased or is
		/// still in trial mode. True if MindManager has been purchased, False if 
		/// MindManager application is in trial mode.
		/// </summary>
		public Boolean PurchasedStatus
		{
			set { _purchased = value; }
			get { return _purchased; }
		}
		#endregion //accessors
	}
	#endregion //public class PurchasedStatus
}
