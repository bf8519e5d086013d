using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class AutomaticSignInInfo
	/// <summary>
	/// This class holds a boolean idenfying if the user has selected to
	/// be signed in automatically.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("500B27B8-2598-4804-ADB2-8F10522A580D")]
	public class AutomaticSignInInfo : IAutomaticSignInInfo
	{
		#region data

		/// <summary>
		/// False unless the caller sets it. Nothing here reads any setting.
		/// </summary>
		private Boolean _automaticSignIn;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the AutomaticSignInInfo class.
		/// </summary>	
		public AutomaticSignInInfo()
			: this(false)
		{
		}

		/// <summary>
		/// Constructor for the AutomaticSignInInfo class
		/// </summary>
		/// <param name="automamaticSignIn">bool</param>
		public AutomaticSignInInfo(Boolean automamaticSignIn)
		{
			// The flag is stored as given.
			_automaticSignIn = automamaticSignIn;
		}

		#endregion //constructor

		#region accessors
		/// <summary>
		/// Gets or Sets whether the user has selected to be
		/// signed in automatically. 
		/// </summary>
		public Boolean AutomaticSignIn
		{
			set { _automaticSignIn = value; }
			get { return _automaticSignIn; }
		}
		#endregion //accessors
	}
	#endregion //public class AutomaticSignInInfo
}
