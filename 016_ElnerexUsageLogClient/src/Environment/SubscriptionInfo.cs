using System;
using System.Runtime.InteropServices;
using Elnerex.UsageLog.Common.Utilities;
using Elnerex.IO;
using Elnerex.UsageLog.Common;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class SubscriptionInfo
	/// <summary>
	/// This class holds data about the MindManager subscription.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("B12B0C65-E868-416D-965D-80EC3B5FF6CE")]
	public class SubscriptionInfo : ISubscriptionInfo
	{
		#region data

		/// <summary>
		/// The expiry date is only meaningful when the HasExpiryDate flag is true. Otherwise it
		/// stays DateTime's default.
		/// </summary>
		private Boolean _isTrial;
		private Boolean _hasExpiryDate;
		private DateTime _expiryDate;
		private Int32 _products;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the SubscriptionInfo class.
		/// </summary>
		public SubscriptionInfo()
		{
			// A new object reports trial with no expiry and no products until a caller fills it.
			// The expiry date is left at its default.
			_isTrial = true;
			_hasExpiryDate = false;
			_products = 0;
		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Determines whether the user is part of a subscription or
		/// is using a trial license (unlimited user).
		/// </summary>
		public Boolean IsTrial
		{
			get { return _isTrial; }
			set { _isTrial = value; }
		}

		/// <summary>
		/// Defines the type of products associated to the subscription
		/// </summary>
		public Int32 Products
		{
			// The meaning of this integer is defined by whoever sets it. It is 0 when there are no
			// products.
			get { return _products; }
			set { _products = value; }
		}

		/// <summary>
		/// Gets or sets the date and time of when the subscription expires.
		/// </summary>
		public DateTime ExpiryDate
		{
			get { return _expiryDate; }
			set { _expiryDate = value; }
		}

		/// <summary>
		/// Returns true if there is a subscription expiry date
		/// </summary>
		public Boolean HasExpiryDate
		{
			get { return _hasExpiryDate; }
			set { _hasExpiryDate = value; }
		}
		#endregion //accessors
	}
	#endregion //public class SubscriptionInfo
}
