/*
 * A COM add-in for the MindManager host that adds Excel and CSV import, export and send-to
 * commands. OnConnection checks the host, then builds the logger, temp files, options and the
 * wrapped application, and sets the culture from the host's language. It then calls
 * OnCreateCommands, which links each interactive command to menu wrappers, the ribbon and file
 * filters. The send-to commands reuse the export filters, so each export section has to run before
 * its send-to section. Clean runs on disconnection or on a failed connection, disposes everything,
 * and clears the references even if a disposal throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Extensibility;

using MindManagerInterop = Elnerex.MindManager.Interop;
using AddInLib = Elnerex.AddInLibrary;

using Elnerex.MmExcel.Properties;
using Elnerex.MmExcel.UI;
using Elnerex.MmExcel.Core;

using DynamicMenu = Elnerex.AddInLibrary.DynamicMenu;

namespace Elnerex.MmExcel.AddIn
{
	/// <summary>
	/// COM registration for the add-in. The version suffix on the ProgId is read back at run time
	/// by ProgramId and VersionedProgramId.
	/// </summary>
	[
		ComVisible(true),
		CLSCompliant(false),
		ProgId("Elnerex.MmExcelAddIn.23"),
		Guid("31692518-C860-4042-A4EE-51D2038D1D0B"),
	]
	public class ExcelAddIn : IDTExtensibility2
	{
		#region private

		/// <summary>
		/// Namespace URI of the Queries ribbon group that holds the import button.
		/// </summary>
		const string c_ribbonQueriesGroupUri = @"http://www.elnerex.com/MindManager/Ribbon/2007/QueriesGroup";

		/// <summary>
		/// Internal names passed to CreateCommand together with ProgramId to identify each menu
		/// command.
		/// </summary>
		const string c_csvExportInternalName = "CSVExportCommand";
		const string c_csvExportInternalMenuCommandName = "CSVExportMenuCommand";

		const string c_csvSendToInternalName = "SendToCSVCommand";

		const string c_excelExportInternalName = "ExcelExportCommand";
		const string c_excelExportInternalMenuCommandName = "ExcelExportMenuCommand";

		const string c_excelSendToInternalName = "SendToExcelCommand";

		const string c_excelImportInternalName = "ExcelImportCommand";
		const string c_excelImportInternalMenuCommandName = "ExcelImportMenuCommand";

		/// <summary>
		/// Registry key name read only through LegacyCSVRegistryKey.
		/// </summary>
		const string c_CSVCompatibleRegKey = "Elnerex.Mm10ExcelExportAddIn.23";

		ImportBusinessTypeManager m_importBusinessType;

		/// <summary>
		/// The import command built with true also backs the import filter, ImportWizard and
		/// ActivateWizard. The one below, built with false, backs only the ribbon button.
		/// </summary>
		InteractiveExcelImportCommand m_excelImportCommand;
		InteractiveExcelImportCommand m_excelImportRibbonCommand;

		/// <summary>
		/// Null if the ribbon tab or group was not found. Clean deletes it from the ribbon before
		/// the commands are disposed.
		/// </summary>
		AddInLib.Data.UiControl m_ribbonButton;

		AddInLib.InteractiveExportFilter m_csvExportFilter;
		AddInLib.InteractiveExportFilter m_excelExportFilter;
		AddInLib.InteractiveImportFilter m_ImportFilter;

		/// <summary>
		/// Menu wrappers kept so they can be disposed. CreateCommand results are added without a
		/// null check, so entries may be null.
		/// </summary>
		List<AddInLib.InteractiveCommand> m_menuCommands = new List<AddInLib.InteractiveCommand>();

		AddInLib.ILogger m_logger;

		AddInOptionsManager m_optionsManager;

		internal MindManagerInterop.Application ApplicationRaw
		{
			get;
			private set;
		}

		internal AddInLib.IApplication Application
		{
			get;
			private set;
		}

		internal AddInLib.ILogger Logger { get { return m_logger; } }

		internal AddInLib.ITempFileCollection TempCollection
		{
			get;
			private set;
		}

		internal AddInLib.IFeedbackManager FeedbackManager
		{
			get;
			private set;
		}

		internal IAddInOptions Options { get { return m_optionsManager; } }

		/// <summary>
		/// Example: "Elnerex.MmExcelAddIn.23" becomes "Elnerex.MmExcelAddIn". A ProgId with no dot,
		/// or only a leading one, is returned unchanged.
		/// </summary>
		internal static string ProgramId
		{
			get
			{
				string progId = VersionedProgramId;
				// Strip off version suffix
				int verDot = progId.LastIndexOf('.');

				if (verDot > 0)
				{
					progId = progId.Substring(0, verDot);
				}

				return progId;
			}
		}

		internal static string VersionedProgramId
		{
			get
			{
				// Reads this class's own ProgId attribute, so changing that attribute also changes
				// RegistryKey and every command's ProgramId.
				return ((ProgIdAttribute)TypeDescriptor.GetAttributes(typeof(ExcelAddIn))[typeof(ProgIdAttribute)]).Value;
			}
		}

		internal static string RegistryKey
		{
			get
			{
				// For example, MmRegistryLocation + "\AddIns\Elnerex.MmExcelAddIn.23".
				return AddInUtilities.MmRegistryLocation + "\\AddIns\\" + VersionedProgramId;
			}
		}

		internal static string LegacyCSVRegistryKey
		{
			get
			{
				return AddInUtilities.MmRegistryLocation + "\\AddIns\\" + c_CSVCompatibleRegKey;
			}
		}

		/// <summary>
		/// Null before OnCreateCommands has run and after Clean.
		/// </summary>
		internal ImportWizard ImportWizard => m_excelImportCommand?.Wizard;

		internal void ActivateWizard()
		{
			m_excelImportCommand?.ActivateWizard();
		}

		#endregion // private

		#region AddIn Interface Implementation

		public ExcelAddIn()
		{
		}

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			// An invalid host gets its COM reference released, and the method throws before any
			// add-in state is created.
			if (!ComUtilities.IsApplicatonValid(application))
			{
				ComUtilities.Release(application);
				throw new Exception("Excel AddIn can not be initialized. MM Application is not valid.");
			}

			try
			{
				Elnerex.MmExcel.Properties.Resources.Culture = CultureInfo.CurrentUICulture;
				
				// The logger is created first because the catch block below logs through it.
				m_logger = AddInLib.AddInLib.CreateLogger(AddInLib.Data.LogCategory.MmAddIn, "MmExcel");
				TempCollection = AddInLib.AddInLib.CreateTempFileCollection("MmExcel", m_logger);
				m_optionsManager = new AddInOptionsManager() { Logger = m_logger };

				ApplicationRaw = application as MindManagerInterop.Application;
				// The UI culture and Resources follow the host's language setting, overriding the
				// system culture assigned to Resources just above.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(ApplicationRaw.MindManagerLanguage);
				Elnerex.MmExcel.Properties.Resources.Culture = Thread.CurrentThread.CurrentUICulture;
				// Wraps the raw interop object with the logger and temp files. The feedback
				// manager comes from this wrapper.
				this.Application = AddInLib.AddInLib.GetApplication(ApplicationRaw, m_logger, TempCollection, true);
				FeedbackManager = this.Application.FeedbackManager;

				// The import file cache is started before the commands that use it, and Clean
				// stops it again.
				ImportFilesCache.Initialize(this);

				OnCreateCommands();
			}
			catch (Exception ex) //Handle all unknow exceptions.
			{
				// A partial setup is logged and torn down, then the exception is rethrown so the
				// host sees the connection fail.
				m_logger.LogException(ex);
				Clean();
				throw;
			}
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			Clean();
		}

		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		public void OnStartupComplete(ref System.Array custom)
		{
		}

		public void OnBeginShutdown(ref System.Array custom)
		{
		}
		#endregion

		private void OnCreateCommands()
		{
			// Created before any import command, which receive this add-in and may use it.
			m_importBusinessType = new ImportBusinessTypeManager(this) { Logger = Logger };

			#region Import
			m_excelImportRibbonCommand = new InteractiveExcelImportCommand(this, false);
			MenuImportCommand menuImportCommand = Application.CreateCommand<MenuImportCommand>(ProgramId, c_excelImportInternalName);
			// Tooltip and caption each join two resource strings with a newline.
			String excelImportTooltip = Resources.ExcelImportTooltip + '\n' + Resources.ExcelImportShortTooltip;
			String excelImportButtonText = Resources.ExcelImportRibbonButtonCaption + '\n' + Resources.ExcelImportRibbonButtonAccelerator;

			// The ribbon button is added only when the wrapper exists and InitCommand reports
			// success.
			if ((menuImportCommand != null) && (menuImportCommand.InitCommand(m_excelImportRibbonCommand, excelImportButtonText, excelImportTooltip, FeedbackManager) == true))
			{
				// The ?. chains leave m_ribbonButton null when the host has no ribbon interface or
				// the tab or group is missing. The using blocks release the tab and group wrappers
				// once the button is added.
				using (var queriesRibbonTab = (Application as AddInLib.IApplicationRibbon)?.FindTab(AddInLib.RibbonTabs.QUERIES))
				using (var importQueryRibbonGroup = queriesRibbonTab?.FindRibbonGroup(c_ribbonQueriesGroupUri))
				{
					m_ribbonButton = importQueryRibbonGroup?.AddButton(menuImportCommand);						
				}
			}

			m_excelImportCommand = new InteractiveExcelImportCommand(this, true);
			MenuImportCommand menuImportMenuCommand = Application.CreateCommand<MenuImportCommand>(ProgramId, c_excelImportInternalMenuCommandName);
			if ((menuImportMenuCommand != null) && (menuImportMenuCommand.InitCommand(m_excelImportCommand, Resources.ExcelBackstageImportCaption, Resources.ExcelImportTooltip, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.ImportFile, menuImportMenuCommand);
			}

			m_menuCommands.Add(menuImportCommand);
			m_menuCommands.Add(menuImportMenuCommand);

			// The import filter accepts the new Excel extension, the old Excel extension and the
			// CSV extension.
			string[] excelMmExtensions = new string[] { DataUtils.ExcelFileExtension, DataUtils.ExcelOldFileExtension, DataUtils.CSVFileExtension };
			m_ImportFilter = Application.CreateImportFilter(Resources.ExcelFilesFilter_Description, excelMmExtensions);

			if (m_ImportFilter != null)
			{
				// Opening a file through the filter runs the menu import command, not the ribbon
				// one.
				m_ImportFilter.Command = m_excelImportCommand;
			}
			#endregion

			#region CSV Export
			// One CSV export command is shared by two menu wrappers and the CSV export filter.
			InteractiveCSVExportCommand csvExportCommand = new InteractiveCSVExportCommand(this);

			MenuExportCommand menuCSVExportCommand = Application.CreateCommand<MenuExportCommand>(ProgramId, c_csvExportInternalMenuCommandName);
			if ((menuCSVExportCommand != null) && (menuCSVExportCommand.InitCommand(csvExportCommand, Resources.CSVBackstageExportCaption, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.ExportCSV, menuCSVExportCommand);
			}

			MenuExportCommand menuCSVExportMenuCommand = Application.CreateCommand<MenuExportCommand>(ProgramId, c_csvExportInternalName);
			if ((menuCSVExportMenuCommand != null) && (menuCSVExportMenuCommand.InitCommand(csvExportCommand, Resources.CSVShareCaption, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.ExportAndSend, menuCSVExportMenuCommand);
			}

			m_menuCommands.Add(menuCSVExportCommand);
			m_menuCommands.Add(menuCSVExportMenuCommand);

			// The format's extensions come back as one comma-separated string, which is split into
			// an array for the filter.
			string[] csvMmExtensions = DataUtils.GetExportFormatFileExtension(csvExportCommand.Format).Split(',');
			m_csvExportFilter = Application.CreateExportFilter(Resources.CSVExportFilterCaption, csvMmExtensions);

			if (m_csvExportFilter != null)
			{
				m_csvExportFilter.Command = csvExportCommand;
				// Filter and command point at each other, so each can reach the other.
				csvExportCommand.ExportFilter = m_csvExportFilter;
			}
			#endregion

			#region CSV Send To
			InteractiveCSVSendToCommand csvSendToCommand = new InteractiveCSVSendToCommand(this);

			MenuExportCommand menuCSVSendToCommand = Application.CreateCommand<MenuExportCommand>(ProgramId, c_csvSendToInternalName);
			if ((menuCSVSendToCommand != null) && (menuCSVSendToCommand.InitCommand(csvSendToCommand, Resources.CSVSendToCaption, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.SendTo, menuCSVSendToCommand);
				// Reuses the CSV export filter created above, which may be null if
				// CreateExportFilter returned null.
				csvSendToCommand.ExportFilter = m_csvExportFilter;
			}
			m_menuCommands.Add(menuCSVSendToCommand);
			#endregion

			#region Excel Export
			// One Excel export command is shared by the share entry, the export-file entry and the
			// Excel export filter.
			InteractiveExcelExportCommand excelExportCommand = new InteractiveExcelExportCommand(this);
			MenuExportCommand menuExcelExportCommand = Application.CreateCommand<MenuExportCommand>(ProgramId, c_excelExportInternalName);
			if ((menuExcelExportCommand != null) && (menuExcelExportCommand.InitCommand(excelExportCommand, Resources.ExcelShareCaption, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.ExportAndSend, menuExcelExportCommand);
			}

			MenuExportCommand menuExcelExportMenuCommand = Application.CreateCommand<MenuExportCommand>(ProgramId, c_excelExportInternalMenuCommandName);
			if ((menuExcelExportMenuCommand != null) && (menuExcelExportMenuCommand.InitCommand(excelExportCommand, Resources.ExcelBackstageExportCaption, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.ExportFile, menuExcelExportMenuCommand);
			}

			m_menuCommands.Add(menuExcelExportCommand);
			m_menuCommands.Add(menuExcelExportMenuCommand);

			string[] excelMmExportExtensions = DataUtils.GetExportFormatFileExtension(excelExportCommand.Format).Split(',');
			m_excelExportFilter = Application.CreateExportFilter(Resources.ExcelExportFilterCaption, excelMmExportExtensions);

			if (m_excelExportFilter != null)
			{
				m_excelExportFilter.Command = excelExportCommand;
				excelExportCommand.ExportFilter = m_excelExportFilter;
			}
			#endregion

			#region Excel Send To
			InteractiveExcelSendToCommand excelSendToCommand = new InteractiveExcelSendToCommand(this);

			MenuExportCommand menuExcelSendToCommand = Application.CreateCommand<MenuExportCommand>(ProgramId, c_excelSendToInternalName);
			if ((menuExcelSendToCommand != null) && (menuExcelSendToCommand.InitCommand(excelSendToCommand, Resources.ExcelSendToCaption, FeedbackManager) == true))
			{
				(Application as AddInLib.IDynamicMenu)?.AddMenuItem(DynamicMenu.SendTo, menuExcelSendToCommand);
				// Reuses the Excel export filter from the section above, so this section must stay
				// after it.
				excelSendToCommand.ExportFilter = m_excelExportFilter;
			}
			m_menuCommands.Add(menuExcelSendToCommand);
			#endregion
		}

		private void OnDeleteCommands()
		{
			// The ?. is needed because the list can hold null wrappers.
			m_menuCommands.ForEach((AddInLib.InteractiveCommand command) =>
			{
				command?.Dispose();
			});

			m_menuCommands.Clear();

			// Filters are disposed and cleared after the menu wrappers. The import commands follow
			// after the import filter that points at them.
			m_csvExportFilter?.Dispose();
			m_csvExportFilter = null;

			m_excelExportFilter?.Dispose();
			m_excelExportFilter = null;

			m_ImportFilter?.Dispose();
			m_ImportFilter = null;

			m_excelImportCommand?.Dispose();
			m_excelImportCommand = null;

			m_excelImportRibbonCommand?.Dispose();
			m_excelImportRibbonCommand = null;

			m_importBusinessType?.Dispose();
			m_importBusinessType = null;
		}

		private void Clean()
		{
			try
			{
				// The button is removed from the ribbon and then disposed.
				if (m_ribbonButton != null)
				{
					m_ribbonButton.Delete();
					m_ribbonButton.Dispose();
					m_ribbonButton = null;
				}

				OnDeleteCommands();

				ImportFilesCache.Deinitialize();

				// The feedback manager, application wrapper and temp files are disposed in the
				// reverse of the order they were created in.
				FeedbackManager?.Dispose();
				FeedbackManager = null;

				Application?.Dispose();
				Application = null;

				TempCollection?.Dispose();
				TempCollection = null;
				AssetsManager.Dispose();
			}
			catch (Exception ex) //Handle all unknow exceptions.
			{
				// Any exception during teardown is logged and swallowed, so OnDisconnection does
				// not throw.
				m_logger?.LogException(ex);
			}
			finally
			{
				// References are cleared even after a failure. This also lets a later Clean call
				// skip work through its null checks.
				m_ribbonButton = null;
				m_logger = null;
				TempCollection = null;
				FeedbackManager = null;
				Application = null;
				ApplicationRaw = null;
			}
		}
	} //end of class ExcelAddIn
}
