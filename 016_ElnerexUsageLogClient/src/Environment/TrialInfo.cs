using System;
using System.Xml.Serialization;
using Elnerex.UsageLog.Common.Utilities;
using Elnerex.UsageLog.Common;


namespace Elnerex.UsageLog.Client.Environment
{
	#region public class TrialInfo
	/// <summary>
	/// This class holds data about the MindManager trial
	/// </summary>
	public class TrialInfo
	{
		#region data

		/// <summary>
		/// Not expired with 0 days by default. This is also what is left when Initialize fails.
		/// </summary>
		private Boolean _expired;
		private Int32 _daysRemaining;

		#endregion //data

		#region contructor

		/// <summary>
		/// Default constructor for the TrialInfo class
		/// </summary>
		public TrialInfo()
			:this(false, 0)
		{
		}

		/// <summary>
		/// Constructor for the TrialInfo class
		/// </summary>
		/// <param name="expired">True when the trial has expired or false when not</param>
		/// <param name="daysRemaining">Days remaining in the trial</param>
		public TrialInfo(Boolean expired, Int32 daysRemaining)
		{
			_expired = expired;
			_daysRemaining = daysRemaining;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Initializes the POD data for TrialInfo
		/// </summary>
		public void Initialize()
		{
			try
			{
				// Any failure in reading or parsing is swallowed, and the earlier values are kept.
				String installDateTime = (String)RegistryUtils.ReadHklmRegistryValue("Software\\Elnerex\\MindManager\\15\\Installer\\",
																					 "InstallTime");
				DateTime installDate = Utils.ParseMmRegistryDateTime(installDateTime);

				// The trial length is fixed at 30 days from the install time.
				TimeSpan ts = new TimeSpan(30, 0, 0, 0);

				// For example, an install 12.5 days ago gives 17.5 days remaining, so Days is 17.
				// The install time is compared against UTC now.
				TimeSpan remaining = ts - (DateTime.UtcNow - installDate);

				// A part-day remaining has Days equal to 0 and counts as expired. Negative values
				// are clamped to 0 days.
				_expired = remaining.Days <= 0;
				_daysRemaining = (_expired) ? 0 : remaining.Days;
			}
			catch { }
		}

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets if the MindManager application trial has expired.
		/// Returns true when the trial as expired or false when the trial is not expired.
		/// </summary>
		public Boolean Expired
		{
			set { _expired = value; }
			get { return _expired; }
		}

		/// <summary>
		/// Gets or sets the amount of days remaining in the trial.
		/// </summary>
		public Int32 DaysRemaining
		{
			set { _daysRemaining = value; }
			get { return _daysRemaining; }
		}

		#endregion //accessors
	}
	#endregion //public class TrialInfo
}
