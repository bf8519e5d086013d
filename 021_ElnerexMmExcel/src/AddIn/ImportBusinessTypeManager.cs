/*
 * Registers an import business type with the host mind-mapping application and runs the
 * context-menu actions for topics of that type: re-importing a spreadsheet, opening the import
 * wizard, and disconnecting a topic from its import. The constructor registers the type through
 * the raw COM registry. It sets the tooltip, flags and an error variation, then calls the
 * context-menu, variation and event setup. Dispose reverses all of this and must be called to
 * unregister. The menu handlers read the active map and its selection, act on the first selected
 * topic, and dispose the topic readers they obtained. Re-import reads the settings stored on the
 * topic, downloads the source through a file cache, opens a workbook reader and runs a grid import
 * command under a progress dialog; any failed step marks the topic with the error variation and
 * shows a message.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.UI;
using Elnerex.IO.Grid;
using Elnerex.IO.Log;
using Elnerex.MindManager.Interop;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Core.Commands;
using Elnerex.MmExcel.UI;
using Elnerex.MmExcel.UI.Wizard.ImportPages.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Elnerex.MmExcel.AddIn
{
    /// <summary>
    /// Business type implementation for Excel import.
    /// Handles business type registration and implements behavior for add-in menu commands associated with election topic business type.
    /// </summary>
    internal partial class ImportBusinessTypeManager : IDisposable
    {
        /// <summary>
        /// Creates a new ImportBusinessTypeManager object.
        /// Use Dispose to unregister when done.
        /// </summary>
        /// <param name="addIn">Reference to the add-in.</param>
        internal ImportBusinessTypeManager(ExcelAddIn addIn)
        {
            // Both application references must be set before registering, because
            // RegisterBusinessType reads the raw one and later teardown checks the wrapped one;
            // registration happens here, so the object is live as soon as it is constructed.
            this.AddIn = addIn;
            m_application = addIn.ApplicationRaw;
            Application = addIn.Application;
            RegisterBusinessType();
        }

        /// <summary>
        /// The same URI is used for registration, unregistration and the per-map topic lookup in
        /// OnNewMap, so all three stay consistent by reading it from one place.
        /// </summary>
        internal static string BusinessTopicUri
        {
            get => DataUtils.ImportBusinessTopicUri;
        }

        /// <summary>
        /// URI of the error-state variation added in PopulateBusinessTypeVariations.
        /// </summary>
        internal static string BusinessTopicErrorStateUri
        {
            get => DataUtils.ImportBusinessErrorUri;
        }

        /// <summary>
        /// Optional; every exception log call here goes through a null-conditional, so a null
        /// logger only skips logging.
        /// </summary>
        internal Elnerex.AddInLibrary.ILogger Logger { get; set; }

        protected Elnerex.AddInLibrary.IApplication Application { get; private set; }
        protected ExcelAddIn AddIn { get; private set; }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion

        #region Event subscribers

        /// <summary>
        /// Process Excel import business topic added event
        /// </summary>
        private void OnBusinessTopicAdded(Document pDocument, Topic pTopic)
        {
            try
            {
                // Both the map and the topic wrapper are disposed after the tooltip update. The
                // topic cast uses 'as', so a non-reader object reaches UpdateTopicTooltip as null
                // and any resulting exception is logged.
                using (var map = Application.RawMapToMap(pDocument))
                using (var businessTopic = Application.RawObjectToMapObject(pTopic) as ITopicReader)
                {
                    UpdateTopicTooltip(businessTopic);
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Process on-new-map event to update the topics state according to the topic state
        /// </summary>
        private void OnNewMap(MapEvents mapEvent, bool isBefore, IDisposable eventSource)
        {
            // The event source is taken over and disposed here; if it is not a map reader, map is
            // null and the call below throws into the catch, which logs it.
            using (var map = eventSource as IMapReader)
            {
                IEnumerable<ITopicReader> allBusinessTypeTopics = null;
                try
                {
                    allBusinessTypeTopics = map.AllBusinessTypeTopics(BusinessTopicUri);
                    // update
                    allBusinessTypeTopics.ForEach(topicReader => UpdateTopicTooltip(topicReader));
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                finally
                {
                    // Runs even when a tooltip update fails part way, so every topic reader
                    // returned by the lookup is disposed; it is skipped when the lookup itself
                    // threw and left the collection null.
                    allBusinessTypeTopics?.ForEach(t => t.Dispose());
                }
            }
        }

        /// <summary>
        /// ReImport button state
        /// </summary>
        /// <param name="pEnabled">Command enabled state</param>
        /// <param name="pChecked">Command checked state</param>
        private void OnReImportUpdateState(ref bool pEnabled, ref bool pChecked)
        {
            // Re-import is offered unconditionally, unlike Disconnect, which depends on the
            // selected topic's lock state.
            pEnabled = true;
            pChecked = false;
        }

        /// <summary>
        /// ReImport button
        /// </summary>
        private void OnReImport()
        {
            // Disposable map reader to avoid possible map leaks
            using (var map = Application.ActiveMap)
            {
                IEnumerable<ITopicReader> selectedTopics = map?.SelectedTopics;
                // Nothing happens without an active map or a selection; only the first selected
                // topic is re-imported.
                if (selectedTopics!=null && selectedTopics.Any())
                {
                    try
                    {
                        // The import runs only when the user confirms with OK; any other answer
                        // falls through to the finally, which still disposes the selection.
                        var msgResult = Notifications.InformationBox(Properties.Resources.RefreshConfirmation);
                        if (msgResult == System.Windows.Forms.DialogResult.OK)
                        {
                            // The import is queued on the wizard's UI thread and runs after this
                            // method has returned and its map and selection have already been
                            // disposed.
                            Wizard.BeginInvoke(new System.Action(() =>
                            {
                                // Disposable object can not push to invoked call, so create them again
                                using(var mapInvoke = Application.ActiveMap)
                                {
                                    IEnumerable<ITopicReader> selectedTopicsInvoke = mapInvoke?.SelectedTopics;
                                    if(selectedTopicsInvoke!=null && selectedTopicsInvoke.Any())
                                    {
                                        try
                                        {
                                            // Only the first topic of the fresh selection is
                                            // imported; the selection may have changed since the
                                            // confirmation box was shown.
                                            var topic = selectedTopicsInvoke.First();
                                            var mapWriter = mapInvoke as IMapWriter;
                                            PerformImport(mapWriter, topic);
                                        }
                                        finally
                                        {
                                            // Disposes every re-read topic reader, including the
                                            // one just imported, even if the import throws.
                                            selectedTopicsInvoke.ForEach(t => t.Dispose());
                                        }
                                    }
                                }
                            }));
                        }
                    }
                    finally
                    {
                        selectedTopics.ForEach(t => t.Dispose());
                    }
                }
            }
        }

        /// <summary>
        /// Wizard button state
        /// </summary>
        /// <param name="pEnabled">Command enabled state</param>
        /// <param name="pChecked">Command checked state</param>
        private void OnShowWizardUpdateState(ref bool pEnabled, ref bool pChecked)
        {
            // The wizard command is likewise always enabled.
            pEnabled = true;
            pChecked = false;
        }

        /// <summary>
        /// Import wizard button
        /// </summary>
        private void OnShowWizard()
        {
            // Disposable map reader to avoid possible map leaks
            using (var map = Application.ActiveMap)
            {
                // Disposable topic collection target to put back to the pool, to avoid the mem leak
                IEnumerable<ITopicReader> selectedTopics = map?.SelectedTopics;
                // Without a map or a selection the wizard is not shown.
                if (selectedTopics!=null && selectedTopics.Any())
                {
                    var topic = selectedTopics.First();
                    var mpaWriter = map as IMapWriter;
                    ShowImportWizard(mpaWriter, topic);
                    // The topic readers are disposed only after the wizard has been started; the
                    // wizard receives deserialized settings rather than the reader itself.
                    selectedTopics.ForEach(t => t.Dispose());
                }
            }
        }

        /// <summary>
        /// Disconnect button state
        /// </summary>
        /// <param name="pEnabled">Command enabled state</param>
        /// <param name="pChecked">Command checked state</param>
        private void OnDisconnectUpdateState(ref bool pEnabled, ref bool pChecked)
        {
            // Disabled when there is no map, no selection, or the first selected topic is locked.
            pEnabled = IsSelectedTopicEnabled();
            pChecked = false;
        }

        /// <summary>
        /// Disconnect button
        /// </summary>
        private void OnDisconnect()
        {
            // Disposable map reader to avoid possible map leaks
            using (var map = Application.ActiveMap)
            {
                // Disposable topic collection target to put back to the pool, to avoid the mem leak
                IEnumerable<ITopicReader> selectedTopics = map?.SelectedTopics;
                // Same test as IsSelectedTopicEnabled: a null selection or an empty one gives
                // null, which negates to null and defaults to false; a locked first topic gives
                // !true = false; only an unlocked first topic gives true.
                if ((!(selectedTopics?.FirstOrDefault()?.IsLocked)).GetValueOrDefault())
                {
                    var topic = selectedTopics.First();
                    var mpaWriter = map as IMapWriter;
                    DisconnectRootTopic(mpaWriter, topic);
                    selectedTopics.ForEach(t => t.Dispose());
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Import Wizard
        /// </summary>
        private ImportWizard Wizard
        {
            // Null when the add-in reference is null, which ShowImportWizard checks before
            // starting the wizard.
            get => this.AddIn?.ImportWizard;
        }

        /// <summary>
        /// Implements the actual object disposal
        /// </summary>
        /// <param name="disposing">true if explicity disposed; false if from finalizer</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path does work. Unregistering must come first, because it still
            // needs both application references, which are cleared right after. A second Dispose
            // finds Application null and does nothing.
            if (disposing)
            {
                UnregisterBusinessType();
                m_application = null;
                Application = null;
            }
        }

        /// <summary>
        /// Update the topic tooltip
        /// </summary>
        /// <param name="topicReader">Topic reader to update</param>
        private void UpdateTopicTooltip(ITopicReader topicReader)
        {
            // The wrapper decides whether the topic really carries this business type; topics
            // without it are left untouched.
            var rootBusinessTopic = new ExcelImportBussinessTopic(topicReader);
            if (rootBusinessTopic.IsBusinessType)
            {
                rootBusinessTopic.UpdateTopicTooltip();
            }
        }

        /// <summary>
        /// Register the business type
        /// </summary>
        private void RegisterBusinessType()
        {
            BusinessTypeRegistry businessTypeReg = null;

            try
            {
                // When the raw application is missing or the registry is invalid, m_businessType
                // stays null, so no menu, variation or event setup happens, and
                // UnregisterBusinessType later skips the matching teardown.
                if (m_application != null)
                {
                    businessTypeReg = m_application.BusinessTypeRegistry;
                    if (businessTypeReg != null && businessTypeReg.IsValid)
                    {
                        try
                        {
                            m_businessType = businessTypeReg.RegisterBusinessType(
                                BusinessTopicUri,
                                AddInUtilities.ImagePath(c_excelSmallImageFilename));
                        }
                        catch (Exception ex)
                        {
                            // A leftover registration under the same URI is detected by its
                            // message text, removed and registered again; any other failure is
                            // rethrown after the finally releases the registry.
                            if (ex.Message.IndexOf(
                                c_alreadyRegistered) >= 0 && businessTypeReg != null)
                            {
                                businessTypeReg.UnRegisterBusinessType(BusinessTopicUri);
                                m_businessType = businessTypeReg.RegisterBusinessType(
                                    BusinessTopicUri,
                                    AddInUtilities.ImagePath(c_excelSmallImageFilename));
                            }
                            else
                            {
                                throw;
                            }
                        }

                        if (m_businessType != null)
                        {
                            // The type is configured only after a successful registration;
                            // DisableUiMask is passed to the host unchanged.
                            m_businessType.ToolTip = Properties.Resources.ImportBusinessTopic_Tooltip;
                            m_businessType.ShowContextMenuOnClick = true;
                            m_businessType.DataContainerType = MmDataContainerType.mmDataContainerTypeNone;
                            m_businessType.DisableUiMask = 0x0112;

                            // The context menu, the variations and the event subscriptions are set
                            // up only here, after the business type exists, because they are
                            // attached to it.
                            PopulateBusinessTypeContextMenu();
                            PopulateBusinessTypeVariations();
                            SubscribeEvents();
                        }
                    }
                }
            }
            finally
            {
                // The registry COM object is released on every path, including a rethrown
                // registration error.
                ComUtilities.Release(businessTypeReg);
                businessTypeReg = null;
            }
        }

        /// <summary>
        /// Unregister the business type
        /// </summary>
        private void UnregisterBusinessType()
        {
            BusinessTypeRegistry businessTypeReg = null;
            try
            {
                // Application and m_application are set together in the constructor and cleared
                // together in Dispose, so checking one guards the use of the other.
                if (Application != null)
                {
                    if (m_businessType != null)
                    {
                        // Handlers are unsubscribed and the menu and variations are cleared before
                        // the business type object is released, because they belong to it.
                        UnsubscribeEvents();
                        ClearBusinessTypeContextMenu();
                        ClearBusinessTypeVariations();
                        ComUtilities.Release(m_businessType);
                        m_businessType = null;

                    }
                    // The URI is unregistered even when the business type object was never
                    // created, so a registration left behind by a failed attempt is also removed.
                    businessTypeReg = m_application.BusinessTypeRegistry;
                    if (businessTypeReg != null && businessTypeReg.IsValid)
                    {
                        businessTypeReg.UnRegisterBusinessType(BusinessTopicUri);
                    }
                }
            }
            finally
            {
                ComUtilities.Release(businessTypeReg);
                businessTypeReg = null;
            }
        }

        /// <summary>
        /// Clears the internal business type menu.
        /// </summary>
        private void ClearBusinessTypeContextMenu()
        {
            // Delete commands to unsubscribe events
            Enum.GetValues(typeof(BusinessMenu)).Cast<BusinessMenu>().ForEach(nm =>
            {
                // For each menu identifier the first command carrying it is removed and disposed;
                // with three commands ReImport, ShowWizard and Disconnect, this loop empties the
                // list.
                var btnGrp = m_contextMenu.Where(i => i.Id == nm);
                if (btnGrp.Any())
                {
                    var btn = btnGrp.First();
                    m_contextMenu.Remove(btn);
                    btn.Dispose();
                }
            });
            // Commands not removed by the loop, such as a second command with a repeated
            // identifier, are disposed here before the list is emptied.
            m_contextMenu.ForEach(item => item.Dispose());
            m_contextMenu.Clear();
        }

        /// <summary>
        /// Sets the business type's display variations.
        /// </summary>
        /// <returns></returns>
        private void PopulateBusinessTypeVariations()
        {
            BusinessTypeVariations businessVariations = null;
            try
            {
                // Requires m_businessType to be set, which RegisterBusinessType checks before
                // calling this.
                businessVariations = m_businessType.Variations;
                var errorTopic = businessVariations.AddVariation(
                    BusinessTopicErrorStateUri,
                    AddInUtilities.ImagePath(c_excelErrorSmallImageFilename));
                errorTopic.ToolTip = Properties.Resources.ImportBusinessTopicErrorState_Tooltip;
                // Only the error variation is created; the variation object is kept and released
                // later by BusinessVariation.Dispose, while the collection it came from is
                // released at once in the finally.
                m_variations.Add(new BusinessVariation(BusinessVariations.Error, errorTopic));
            }
            finally
            {
                ComUtilities.Release(businessVariations);
                businessVariations = null;
            }
        }

        /// <summary>
        /// Remove all variations
        /// </summary>
        private void ClearBusinessTypeVariations()
        {
            // Releases each variation's COM object before dropping the wrappers.
            m_variations.ForEach(item => item.Dispose());
            m_variations.Clear();
        }

        /// <summary>
        /// Perform excel import
        /// </summary>
        /// <param name="mapWriter">Map which contains the topic</param>
        /// <param name="rootTopic">Topic with import business type</param>
        private void PerformImport(IMapWriter mapWriter, ITopicReader rootTopic)
        {
            // Each step overwrites isSucceeded and sets a specific message when it fails; later
            // steps run only after earlier ones succeed. An empty message at the end means the
            // generic import-failed text is used.
            bool isSucceeded = false;
            bool isCancelled = false;
            string message = String.Empty;
            try
            {
                using (var serializer = new TopicSettingsSerializer(rootTopic) { Logger = Logger })
                {
                    // The map must become active before the import; if it cannot, the document is
                    // reported as invalid.
                    isSucceeded = mapWriter.Activate();
                    if (!isSucceeded)
                    {
                        message = Properties.Resources.ImportWizard_DocumentIsInvalid;
                    }
                    else
                    {
                        // A topic without stored import settings cannot be re-imported.
                        isSucceeded = serializer.HasSettings;
                        if (!isSucceeded)
                        {
                            message = Properties.Resources.ImportWizard_RootTopicWithEmptySettings;
                        }
                        else
                        {
                            // Settings
                            ImportSettings settings = serializer.Deserialize();
                            isSucceeded = settings.IsSourceExists;
                            if (!isSucceeded)
                            {
                                string path = settings.SourcePath;
                                // A missing source gives "no source file" when no path is stored,
                                // otherwise the file-not-found text with the path filled in.
                                message = String.IsNullOrEmpty(path) ?
                                    Properties.Resources.ImportWizard_NoSourceFile :
                                    string.Format(
                                        Properties.Resources.ImportWizard_FileNotExist_Format,
                                        path);
                            }
                            else
                            {
                                // Re-import from cache
                                ImportFilesCache.Clean(settings.Source);
                                // The cache entry is cleaned first so the download fetches the
                                // source anew. A successful but cancelled download skips the
                                // import and, since isSucceeded is true, shows no error.
                                var result = ImportFilesCache.Download(settings.Source);
                                isSucceeded = result.IsSucceeded;
                                isCancelled = result.IsCancelled;
                                if (isSucceeded && !isCancelled)
                                {
                                    ReadFormat? format = Elnerex.IO.Grid.ReadFactory.GetFormat(result.FilePath);
                                    if (!format.HasValue)
                                    {
                                        // An unrecognised file type is thrown as an exception; the
                                        // general catch logs it and the generic failure message is
                                        // shown.
                                        throw new Exception("Unknown format " + result.FilePath);
                                    }

                                    // Importing grid
                                    using (IWorkbookReader workbookReader = ReadFactory.BuildReader(format.Value, result.FilePath, Logger))
                                    {
                                        // The async initialization is started on the thread pool
                                        // and waited on synchronously, so its continuations do not
                                        // need the blocked calling thread; false leads to the
                                        // generic failure message.
                                        isSucceeded = Task.Run(async () => { return await workbookReader.InitializeAsync(); }).Result;
                                        if (isSucceeded)
                                        {
                                            // Source range by index
                                            var sheet = workbookReader.Sheets.ElementAtOrDefault(settings.SourceSheetIndex);
                                            // ElementAtOrDefault returns null for a stored sheet
                                            // index outside the workbook, for example index 3 in a
                                            // two-sheet file, and that is treated as a failure.
                                            isSucceeded = sheet != null;
                                            
                                            if (isSucceeded)
                                            {
                                                // Import excel data
                                                var tempCollection = rootTopic as ITopicWriter;
                                                // The root topic is passed both as the import target
                                                // and, through its writer cast, as the temporary
                                                // collection argument; the add-in's own temp
                                                // collection is set on the command separately.
                                                var importCommand = new GridImportCommand(workbookReader, sheet, tempCollection, mapWriter, settings)
                                                {
                                                    Application = Application,
                                                    Logger = Logger,
                                                    TempCollection = this.AddIn.TempCollection,
                                                    SaveSettings = false // do not override settings
                                                };
                                                // Execute import command w/ feedback
                                                using (var progress = new ProgressForm())
                                                {
                                                    progress.Command = importCommand;
                                                    progress.Format = DataUtils.GetImportFormat(format.Value);
                                                    progress.FeedbackManager = this.AddIn.FeedbackManager;
                                                    progress.Map = mapWriter as IMapReader;
                                                    progress.Operation=ProgressForm.OperationType.ReImport;
                                                    // The command runs inside the modal progress dialog,
                                                    // owned by the host main window when the application
                                                    // exposes one. isSucceeded is not changed
                                                    // afterwards, so the command's own outcome is not
                                                    // read back here.
                                                    progress.ShowDialog((Application as IApplicationWindows)?.MainWindow);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation that reaches here counts as success, so the topic keeps its state
                // and no error box appears.
                isSucceeded = true;
                isCancelled = true;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
                // Any other exception is logged and reported with whatever message was set so far,
                // or the generic one.
                isSucceeded = false;
                isCancelled = false;
            }

            if (!isSucceeded)
            {
                // On failure the root topic is switched to the error variation before the message
                // box is shown.
                GridImportCommand.SetRootTopicState(rootTopic as ITopicWriter, BusinessVariations.Error);
                if (string.IsNullOrEmpty(message))
                {
                    message = Properties.Resources.ImportWizard_ImportFailed;
                }
                Notifications.ErrorBox(message, Properties.Resources.ExcelImportDisplayName);
            }
        }

        /// <summary>
        /// Shows the import wizard
        /// </summary>
        /// <param name="mapWriter">Map which contains the topic</param>
        /// <param name="rootTopic">Topic with import business type</param>
        private bool ShowImportWizard(IMapWriter mapWriter, ITopicReader rootTopic)
        {
            // The wizard is only considered when the map can be activated; the returned value is
            // the activation result, even when no wizard is available.
            bool isSucceeded = mapWriter.Activate();
            if (isSucceeded)
            {
                using (var serializer = new TopicSettingsSerializer(rootTopic) { Logger = Logger })
                {
                    var settings = serializer.Deserialize();
                    // A missing source is reported but does not stop the wizard from starting with
                    // the loaded settings.
                    if (!settings.IsSourceExists)
                    {
                        var path = settings.SourcePath;
                        Notifications.ErrorBox(
                            String.IsNullOrEmpty(path) ?
                                Properties.Resources.ImportWizard_NoSourceFile :
                                string.Format(Properties.Resources.ImportWizard_FileNotExist_Format, path),
                            Properties.Resources.ExcelImportDisplayName);
                    }
                    var wizard = Wizard;
                    if (wizard != null)
                    {
                        // The wizard is started with the topic's settings and then brought forward
                        // by the add-in.
                        wizard.Start(settings);
                        AddIn.ActivateWizard();
                    }
                }
            }
            return isSucceeded;
        }

        /// <summary>
        /// Removes the import business type and its settings from the topic
        /// </summary>
        /// <param name="mapWriter">Map which contains the topic</param>
        /// <param name="rootTopic">Topic with import business type</param>
        private bool DisconnectRootTopic(IMapWriter mapWriter, ITopicReader rootTopic)
        {
            // A topic that is not of this business type has nothing to disconnect and returns true
            // without opening a transaction.
            var rootBusinessTopic = new ExcelImportBussinessTopic(rootTopic);
            bool res = !rootBusinessTopic.IsBusinessType;
            if (!res)
            {
                using (var transaction = mapWriter.CreateTransaction(Properties.Resources.ImportBusinessTopic_Disconnect_Title))
                {
                    // Both removals run inside one named map transaction. Settings are deleted
                    // only when the business type was removed, and res is captured by the handler,
                    // so the returned value is whatever the handler last assigned.
                    TransactionDoWorkEventHandler actionWork =
                        (object map) =>
                        {
                            res = rootBusinessTopic.RemoveBusinessType();
                            if (res)
                            {
                                using (var serializer = new TopicSettingsSerializer(rootTopic) { Logger = Logger })
                                {
                                    //Delete import settings
                                    res = serializer.DeleteSettings();
                                }
                            }
                        };

                    try
                    {
                        transaction.DoWork += actionWork;
                        transaction.Start();
                    }
                    finally
                    {
                        // The handler is detached in the finally, so it is not left attached to
                        // the transaction even if Start throws.
                        transaction.DoWork -= actionWork;
                    }
                }

            }
            return res;
        }

        /// <summary>
        /// Is the selected topic enabled
        /// </summary>
        /// <returns>
        /// True when a topic is selected and it is not locked
        /// False otherwise
        /// </returns>
        private bool IsSelectedTopicEnabled()
        {
            bool isEnabled = false;

            using (var mapReader = Application.ActiveMap)
            using (var selectedTopics = new DisposableCollection<ITopicReader>(mapReader?.SelectedTopics))
            {
                // A null or empty selection gives a null lock state, which negates to null and
                // becomes false; only an unlocked first topic enables the command. The wrapper
                // collection is disposed together with the map reader.
                isEnabled = (!(selectedTopics?.FirstOrDefault()?.IsLocked)).GetValueOrDefault();
            }

            return isEnabled;
        }
        #endregion

        #region Private available types

        /// <summary>
        /// Identifiers to assigns to each command of the context menu. The int is accesed
        /// so the enum is explicited.
        /// </summary>
        private enum BusinessMenu
        {
            /// <summary>
            /// Explicit values keep each identifier's number fixed, because the numeric value is
            /// used.
            /// </summary>
            ReImport = 0,
            ShowWizard = 1,
            Disconnect = 2,
        }

        /// <summary>
        /// Menu commands of the business type of the import excel.
        /// </summary>
        private class BusinessMenuCommand : IDisposable
        {
            /// <summary>
            /// Create the commands
            /// </summary>
            /// <param name="id"></param>
            /// <param name="command"></param>
            /// <param name="contextMenu"></param>
            internal BusinessMenuCommand(BusinessMenu id, Command command, Controls contextMenu)
            {
                Id = id;
                Command = command;
                // The button is created on the supplied menu at construction, so each command owns
                // its button from the start.
                Button = contextMenu.AddButton(command, 0);
            }

            /// <summary>
            /// Menu identifier
            /// </summary>
            internal BusinessMenu Id { get; private set; }

            /// <summary>
            /// Menu command
            /// </summary>
            internal Command Command { get; private set; }

            /// <summary>
            /// Menu button
            /// </summary>
            internal Control Button { get; private set; }

            /// <summary>
            /// Destroy menu commands
            /// </summary>
            public void Dispose()
            {
                // The button is released before its command; the identifier is reset to the first
                // enum value because the enum has no empty member.
                ComUtilities.Release(Button);
                ComUtilities.Release(Command);
                Id = BusinessMenu.ReImport;
                Button = null;
                Command = null;

            }
        }

        /// <summary>
        /// Bussiness types variations (bitmap when there is a problem with an imported file)
        /// </summary>
        private class BusinessVariation : IDisposable
        {
            /// <summary>
            /// Create the variations
            /// </summary>
            /// <param name="index">Variation id</param>
            /// <param name="variation"></param>
            internal BusinessVariation(BusinessVariations index, BusinessTypeVariation variation)
            {
                // Pairs a variation identifier with the host's variation object so the pair can be
                // released together.
                Index = index;
                Variation = variation;
            }

            /// <summary>
            /// Variation id
            /// </summary>
            internal BusinessVariations Index { get; private set; }

            /// <summary>
            /// Variation
            /// </summary>
            internal BusinessTypeVariation Variation { get; private set; }

            /// <summary>
            /// Destroy the variations
            /// </summary>
            public void Dispose()
            {
                // Releases the COM variation and resets the identifier to None so a disposed
                // wrapper no longer looks like a live variation.
                ComUtilities.Release(Variation);
                Index = BusinessVariations.None;
                Variation = null;
            }
        }

        #endregion

        #region Private Constants

        private const string c_excelSmallImageFilename = "MmExcelImport.png";
        private const string c_excelLargeImageFilename = "MmExcelImportLarge.png";
        private const string c_excelErrorSmallImageFilename = "MmExcelImportError.png";
        private const string c_excelErrorLargeImageFilename = "MmExcelImportErrorLarge.png";
        /// <summary>
        /// Substring looked for in the registration exception message to detect an existing
        /// registration of the same URI.
        /// </summary>
        private const string c_alreadyRegistered = "Business type already registered";
        private const string c_reImportCommandInternalName = "ReImportCommand";
        private const string c_showWizardCommandInternalName = "ShowExcelImportConfigurationCommand";
        private const string c_disconnectCommandInternalName = "DisconnectCommand";
        #endregion

        #region Private Members

        /// <summary>
        /// Null until registration succeeds, and null again after unregistering; teardown of the
        /// menu, variations and events depends on it.
        /// </summary>
        private BusinessType m_businessType;
        /// <summary>
        /// Raw COM application used for registry access; cleared in Dispose after unregistering.
        /// </summary>
        private Application m_application;
        private IMapEvent m_newMapTrakingEvent;
        /// <summary>
        /// Owned menu commands; each is disposed and removed by ClearBusinessTypeContextMenu.
        /// </summary>
        private List<BusinessMenuCommand> m_contextMenu = new List<BusinessMenuCommand>();
        /// <summary>
        /// Owned variation wrappers, filled by PopulateBusinessTypeVariations and emptied by
        /// ClearBusinessTypeVariations.
        /// </summary>
        private List<BusinessVariation> m_variations = new List<BusinessVariation>();

        #endregion
    }
}
