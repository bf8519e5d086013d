/*
 * MindManager loads this add-in through the extensibility interface. On connection it validates
 * the host, creates a logger, a temp-file collection and an application wrapper, in that order
 * because each takes the ones before it. It then registers the export, send-to, import and outline
 * print buttons and the file filters with the host. The buttons, filters and import command are
 * kept in fields so that Clean can dispose them, along with the wrapper objects, on disconnection
 * or when connection fails.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Extensibility;

using MmCommands = Elnerex.MmWordAddIn.Commands;
using MmAddInHelper = Elnerex.AddInLibrary;
using MmData = Elnerex.AddInLibrary.Data;
using MmInterop = Elnerex.MindManager.Interop;
using MmIO = Elnerex.IO;
using MmProperties = Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn
{
    /// <summary>
    /// The object for implementing an Add-in.
    /// </summary>
    /// <seealso class='IDTExtensibility2' />
    [Guid("32B1062D-EE49-4623-A228-50F17302F1C3")]
	[ProgId("Elnerex.MmWordAddIn.23")]
	[ComVisible(true)]
    public class WordAddIn : IDTExtensibility2
	{
		#region Constructor

		/// <summary>
        /// Constructor.
        /// </summary>
		public WordAddIn()
		{
            // Maps each host command name to the command object that runs it.
            // InitSendToWordCommand walks this dictionary and creates one host button per entry,
            // so adding an entry here registers another button. Duplicate keys make the
            // initializer throw ArgumentException.
            m_outlineCommands = new Dictionary<string, MmAddInHelper.CommandBase>()
            {
                {c_internalOutlinePrintCommandName, new MmCommands.Print.PrintOutlineCommand(this)},
                {c_internalOutlinePrintFastCommandName, new MmCommands.Print.PrintOutlineFastCommand(this)},
                {c_internalOutlinePageSetupCommandName, new MmCommands.Print.PageSetupCommand(this)},
                {c_internalNotesPrintMapCommandName, new MmCommands.Print.PrintNotesMapCommand(this)},
                {c_internalNotesPrintMapFastCommandName, new MmCommands.Print.PrintNotesMapFastCommand(this)},
                {c_internalNotesPrintSelectionCommandName, new MmCommands.Print.PrintNotesSelectionCommand(this)},
                {c_internalNotesPrintSelectionFastCommandName, new MmCommands.Print.PrintNotesSelectionFastCommand(this) },
                {c_internalCustomPropertiesPrintMapCommandName, new MmCommands.Print.PrintCustomPropertiesMapCommand(this)},
                {c_internalCustomPropertiesPrintMapFastCommandName, new MmCommands.Print.PrintCustomPropertiesMapFastCommand(this)},
                {c_internalCustomPropertiesPrintSelectionCommandName, new MmCommands.Print.PrintCustomPropertiesSelectionCommand(this)},
                {c_internalCustomPropertiesPrintSelectionFastCommandName, new MmCommands.Print.PrintCustomPropertiesSelectionFastCommand(this)},
            };
        }
		
		#endregion
		
		
		#region Public Properties

        /// <summary>
        /// Starts as the thread's UI culture at construction, and OnConnection replaces it with the
        /// host's language before anything else runs.
        /// </summary>
        internal CultureInfo UiCulture { get; private set;} = CultureInfo.CurrentUICulture;
        /// <summary>
        /// These properties are set in OnConnection and reset to null by Clean, so they are null
        /// before connection and after disconnection.
        /// </summary>
        internal MmAddInHelper.IApplication Application { get; private set; } = null;
        internal MmAddInHelper.ILogger Logger { get; private set; }
        internal MmAddInHelper.ITempFileCollection TempCollection { get; private set; }
        internal MmAddInHelper.IFeedbackManager FeedbackManager { get; private set; }
		
		/// <summary>
		/// Returns the program id for the current add-in, either with or without the version.
		/// </summary>
		internal static string ProgramId
		{
			get
			{
				string progId = VersionedProgramId;
                // Drops the last dot-separated segment, so "Elnerex.MmWordAddIn.23" becomes
                // "Elnerex.MmWordAddIn". An id with no dot, or whose only dot is at index 0, is
                // returned unchanged.
                int dotPos = progId.LastIndexOf('.');
                if (dotPos > 0)
                {
                    progId = progId.Substring(0, dotPos);
                }

                return progId;
            }
        }

        /// <summary>
        /// Returns the program id for the current add-in with the version...
        /// </summary>
        internal static string VersionedProgramId
        {
            get
            {
                // Read from the ProgId attribute on WordAddIn. ProgramId derived from it is the
                // prefix passed to every CreateCommand call.
                return ((ProgIdAttribute)TypeDescriptor.GetAttributes(typeof(WordAddIn))[typeof(ProgIdAttribute)]).Value;
            }
        }

        #endregion


		#region IDTExtensibility2 Implementation

        public void OnConnection(Object application, ext_ConnectMode connectMode, 
            Object addInInst, ref Array custom)
        {
            // The host passes its application typed as Object. The cast is needed to read its
            // language and to validate it.
            MmInterop.Application mmApp = application as MmInterop.Application;

            // Set the UI culture for this thread to culture MindManager is currently using
            Thread.CurrentThread.CurrentUICulture = UiCulture = new CultureInfo(mmApp.MindManagerLanguage);

            // Validation rejects a host whose major version is above the registered type library
            // major version, which is parsed as hex. A host at 24.x against a type library "17"
            // (0x17 = 23) fails, and one at 23.x passes. The raw reference is released before
            // throwing because no wrapper owns it yet.
            if (ComUtilities.IsApplicatonValid(mmApp) == false)
            {
                ComUtilities.Release(mmApp);
                throw new Exception("Word AddIn can not be initialized. MM Application is not valid.");
            }

            // Any failure from here on is logged, anything already created is disposed, and the
            // exception is rethrown so the host sees the failed load.
            try
            {
                // Use one trace file for instrumented performance and normal trace log
                Logger = MmAddInHelper.AddInLib.CreateLogger(MmData.LogCategory.Html,
                                c_fileName);
                // The temp-file collection takes the logger, and the application wrapper below
                // takes both, so these three steps must keep this order.
                TempCollection = MmAddInHelper.AddInLib.CreateTempFileCollection(c_fileName, Logger);

                Application = MmAddInHelper.AddInLib.GetApplication(mmApp, Logger, TempCollection, true);
                // The feedback manager comes from the application wrapper, so Application must be
                // assigned first.
                FeedbackManager = Application.FeedbackManager;

                OnCreateCommands();
            }
            catch (Exception e)
            {
                Logger.LogException(e);

                // Clean copes with a partial setup because every dispose it makes is
                // null-conditional. The bare throw keeps the original stack trace.
                Clean();
                throw;
            }
        }

		public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
		{
            // When the host unloads the add-in, all commands, filters and wrapper objects are
            // released.
            Clean();
		}

		/// <summary>
		/// These remaining interface callbacks need no work for this add-in.
		/// </summary>
		public void OnAddInsUpdate(ref Array custom)
		{
		}
		
		public void OnStartupComplete(ref Array custom)
		{
		}
		
		public void OnBeginShutdown(ref Array custom)
		{
		}
		
		#endregion


        #region Private Methods

        /// <summary>
        /// Each Init method adds its buttons to m_interactiveCommands, which OnDeleteCommands
        /// disposes later.
        /// </summary>
        private void OnCreateCommands()
        {
            // Create custom commands
            InitExportToWordCommand();
			
			InitSendToWordCommand();

            InitImportCommand();
        }

        private void InitExportToWordCommand()
        {
			// Create export command used by export to Word
			MmCommands.ExportToWordCommand command = new MmCommands.ExportToWordCommand(this, false);
            // If CreateCommand returns null, no button is added, but the export filters below are
            // still created and share the same command object.
            MmCommands.InteractiveExportCommand wordBackstageExportButton = Application.CreateCommand<MmCommands.InteractiveExportCommand>(ProgramId, c_internalExportMenuCommandName);
            if (wordBackstageExportButton != null)
            {
                wordBackstageExportButton.Caption = MmProperties.Resources.WordBackstageExportCaption;
                m_interactiveCommands.Add(wordBackstageExportButton);

                // The command is attached only when the application supports dynamic menus and the
                // host accepts the item. Otherwise the button stays in the list without a command
                // and is still disposed later.
                if (Application is MmAddInHelper.IDynamicMenu menu &&
                    menu.AddMenuItem(MmAddInHelper.DynamicMenu.TBDynamicExportType, wordBackstageExportButton))
                {
                    wordBackstageExportButton.Command = command;
                }
            }

            // We only register the word document when the MAP dialog box is coming from Word export command
            m_exportFilter = Application.CreateExportFilter(MmProperties.Resources.ExportFilterDescription,
                                                            new string[] { c_exportStandardFileExtension });
            // A filter that could not be created is skipped. Both filters share the export command
            // built with false, unlike the send-to path, which passes true.
            if (m_exportFilter != null)
            {
                m_exportFilter.Command = command;
            }

            m_exportMacroEnabledFilter = Application.CreateExportFilter(MmProperties.Resources.ExportMacroEnabledFilterDescription,
                                                                        new string[] { c_exportMacroEnabledFileExtension });
            if (m_exportMacroEnabledFilter != null)
            {
                m_exportMacroEnabledFilter.Command = command;
            }
        }
		
		private void InitSendToWordCommand()
        {
			// Create export command used by export to Word
			MmCommands.ExportToWordCommand command = new MmCommands.ExportToWordCommand(this, true);
            // Follows the same pattern as the export button, but uses the send-to name and the
            // command built with true.
            MmCommands.InteractiveExportCommand wordBackstageSendToButton = Application.CreateCommand<MmCommands.InteractiveExportCommand>(ProgramId, c_internalSendToCommandName);
            if (wordBackstageSendToButton != null)
            {
                wordBackstageSendToButton.Caption = MmProperties.Resources.SendToDescription;
                m_interactiveCommands.Add(wordBackstageSendToButton);

				if (Application is MmAddInHelper.IDynamicMenu menu &&
					menu.AddMenuItem(MmAddInHelper.DynamicMenu.TBDynamicSendType, wordBackstageSendToButton))
                {
                    wordBackstageSendToButton.Command = command;
                }
            }
            // Outline buttons get their command and the logger without any dynamic menu
            // registration. Their commands have no logger until this loop runs, and only for
            // buttons that were created.
            foreach (var command2 in m_outlineCommands)
            {
                MmCommands.InteractiveExportCommand outlineButton = Application.CreateCommand<MmCommands.InteractiveExportCommand>(ProgramId, command2.Key);
                if (outlineButton != null)
                {
                    m_interactiveCommands.Add(outlineButton);
                    outlineButton.Command = command2.Value;
                    command2.Value.Logger = Logger;
                }
            }
        }

        private void InitImportCommand()
        {
            // Kept in a field, unlike the export commands, because OnDeleteCommands disposes it
            // directly.
            m_importCommand = new MmCommands.ImportDocumentCommand(this);

            MmCommands.InteractiveImportCommand wordBackstageImportButton = Application.CreateCommand<MmCommands.InteractiveImportCommand>(ProgramId, c_internalImportMenuCommandName);
            if (wordBackstageImportButton != null)
            {
                m_interactiveCommands.Add(wordBackstageImportButton);

                if (Application is MmAddInHelper.IDynamicMenu menu &&
                    menu.AddMenuItem(MmAddInHelper.DynamicMenu.TBDynamicImportType, wordBackstageImportButton))
                {
                    wordBackstageImportButton.Command = m_importCommand;
                }
            }

            // One filter covers both extensions listed in c_importFileExtensions.
            m_importFilter = Application.CreateImportFilter(MmProperties.Resources.ImportFilterDescription, c_importFileExtensions);
            if (m_importFilter != null)
            {
                m_importFilter.Command = m_importCommand;
            }
        }
		
		private void OnDeleteCommands()
        {
            // After disposing, the list is cleared and each field is set to null, so a second call
            // finds nothing left to dispose.
            m_interactiveCommands.ForEach(command => command.Dispose()); // Interface may have been disconnected by now...
            m_interactiveCommands.Clear();

            m_exportFilter?.Dispose();
            m_exportFilter = null;

            m_exportMacroEnabledFilter?.Dispose();
            m_exportMacroEnabledFilter = null;

            m_importFilter?.Dispose();
            m_importFilter = null;

            m_importCommand?.Dispose();
            m_importCommand = null;
        }
		
        private void Clean()
        {
            // Commands and filters are disposed before the application wrapper that created them.
            // The finally block clears all properties even when a dispose throws, so later calls
            // never reach disposed objects.
            try
            {
                OnDeleteCommands();
                FeedbackManager?.Dispose();
                Application?.Dispose();
                TempCollection?.Dispose();
            }
			catch (Exception e)
			{
                Logger?.LogException(e);
            }
            finally
			{
                FeedbackManager = null;
                Application = null;
                TempCollection = null;
                Logger = null;
            }
        }
		
		#endregion


		#region Fields
		
		internal const string	c_feedbackLabel = "Word";

		internal static readonly string[]	c_importFileExtensions = { "docx", "doc" };

		internal const string	c_exportStandardFileExtension = "docx";

		internal const string	c_exportMacroEnabledFileExtension = "docm";
		
		/// <summary>
		/// The same name is used for the log and for the temp-file collection.
		/// </summary>
		const string				c_fileName = "MmWordAddIn";

		const string				c_internalExportMenuCommandName = "WordExportMenuCommand";
		const string				c_internalSendToCommandName = "WordExportSendToCommand";
		const string				c_internalImportMenuCommandName = "WordImportMenuCommand";
        const string				c_internalOutlinePrintCommandName = "InteractiveOutlinePrintCommand";
        const string                c_internalOutlinePrintFastCommandName = "InteractiveOutlinePrintFastCommand";
        const string                c_internalOutlinePageSetupCommandName = "InteractiveOutlinePageSetupCommand";
        const string                c_internalCustomPropertiesPrintMapCommandName = "InteractiveCustomPropertiesPrintMapCommand";
        const string                c_internalCustomPropertiesPrintMapFastCommandName = "InteractiveCustomPropertiesPrintMapFastCommand";
        const string                c_internalCustomPropertiesPrintSelectionCommandName = "InteractiveCustomPropertiesPrintSelectionCommand";
        const string                c_internalCustomPropertiesPrintSelectionFastCommandName = "InteractiveCustomPropertiesPrintSelectionFastCommand";
        const string                c_internalNotesPrintMapCommandName = "InteractiveNotesPrintMapCommand";
        const string                c_internalNotesPrintMapFastCommandName = "InteractiveNotesPrintMapFastCommand";
        const string                c_internalNotesPrintSelectionCommandName = "InteractiveNotesPrintSelectionCommand";
        const string                c_internalNotesPrintSelectionFastCommandName = "InteractiveNotesPrintSelectionFastCommand";
        const string                c_internalOpenWordBookmarkCommandName = "InteractiveOpenWordBookmarkCommand";

        /// <summary>
        /// Both export filters point at one shared export command, and the import filter points at
        /// m_importCommand.
        /// </summary>
        MmAddInHelper.InteractiveExportFilter m_exportFilter = null;
        MmAddInHelper.InteractiveExportFilter m_exportMacroEnabledFilter = null;
        MmAddInHelper.InteractiveImportFilter m_importFilter = null;

        MmCommands.ImportDocumentCommand m_importCommand = null;
		
        /// <summary>
        /// Holds every host button created by the Init methods, so that all of them can be disposed
        /// together.
        /// </summary>
        List<MmAddInHelper.InteractiveCommand>		    m_interactiveCommands = new List<MmAddInHelper.InteractiveCommand>();
		Dictionary<string, MmAddInHelper.CommandBase>	m_outlineCommands;

        #endregion
    }
}
