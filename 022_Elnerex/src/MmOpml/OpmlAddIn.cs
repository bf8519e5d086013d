using System;
using System.Runtime.InteropServices;
using System.Threading;
using Extensibility;
using Elnerex.MindManager.Interop;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace Elnerex.MmOpml
{
	/// <summary>
	/// ComVisibleAttribute is required for COM visibility because the default for
	/// contained classes is the the containing assembly's value
	/// </summary>
	[ComVisible(true)]
	[Guid("A8AF8BDB-ACE1-4AE9-AC7D-A595D4EC0939")]
	[ProgIdAttribute("Elnerex.MmOpml.23")]
	[CLSCompliant(false)]
	public class OpmlAddIn : IDTExtensibility2
	{
		#region Add-In Properties

		/// <summary>
		/// Gets the display name of the add-in.
		/// </summary>
		/// <value>The display name of the add-in.</value>
		public string DisplayName
		{
			get { return MmOpml.DisplayName; }
		}

		/// <summary>
		/// Gets the COM application object the add-in is running under.
		/// </summary>
		/// <value>The application the add-in is running under.</value>
		public Elnerex.MindManager.Interop.Application Application
		{
			get { return _application; }
		}

		/// <summary>
		/// The ProgId (progristically assigned ID) of this add-in is used in the registry.
		/// This property must match the value of the ProgIdAttribute used above.
		/// </summary>
		/// <value>The program id.</value>
		public string ProgramId
		{
			get
			{
				// The attribute must be present on the class, otherwise progId is null and the
				// next line throws.
				ProgIdAttribute progId = (ProgIdAttribute)TypeDescriptor.GetAttributes(GetType())[typeof(ProgIdAttribute)];
				string progIdValue = progId.Value;
				string progIdString = progIdValue;
				// "Elnerex.MmOpml.23" becomes "Elnerex.MmOpml": the text after the last dot is
				// dropped.
				int lastIndex = progIdValue.LastIndexOf('.');
				//loose the Version #
				if (lastIndex > 0)
				{
					progIdString = progIdValue.Substring(0, lastIndex);
				}
				return progIdString;
			}
		}

		#endregion

		#region IDTExtensibility2 Implementation

		public void OnConnection(Object application, ext_ConnectMode connectMode, Object addInInst, ref Array custom)
		{
			try
			{
				_application = (Elnerex.MindManager.Interop.Application)application;
				// The UI culture is set before commands are created so their localized captions
				// and images use the host language.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(_application.MindManagerLanguage);
				OnCreateCommands();
			}
			catch (Exception se)
			{
				HandleError(se);
			}
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			try
			{
				OnDeleteCommands();
				// The commands are disposed before the application object is released, as they
				// still use it.
				ComUtilities.Release(_application);
				_application = null;
			}
			catch (Exception se)
			{
				HandleError(se);
			}
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		public void OnStartupComplete(ref Array custom)
		{
		}

		public void OnBeginShutdown(ref Array custom)
		{
		}

		public void OnCreateCommands()
		{
			_exportCommand = new OpmlExportCommand(this);
			_importCommand = new OpmlImportCommand(this);
		}

		public void OnDeleteCommands()
		{
			// Assumes OnCreateCommands ran; if connection failed before it, these fields are null
			// and this throws, which HandleError then reports.
			_exportCommand.Dispose();
			_importCommand.Dispose();
		}

		public void HandleError(Exception se)
		{
			MessageBoxOptions messageBoxOptions = 0;

			MessageBox.Show(default(IWin32Window), se.Message, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand,
				MessageBoxDefaultButton.Button1, messageBoxOptions);
		}

		#endregion IDTExtensibility2 Implementation

		private OpmlExportCommand _exportCommand;

		private OpmlImportCommand _importCommand;

		/// <summary>
		/// COM Application Object MindManager is running under.
		/// </summary>
		/// <value>The COM Application Object MindManager is running under.</value>
		private Elnerex.MindManager.Interop.Application _application;
	}
}
