/*
 * Hosts a borderless WinForms wizard that guides the user through importing rows from an Excel or
 * CSV workbook into topics of a map document, then runs the import behind a progress dialog. All
 * four pages share one SettingsInfo object by reference. That object holds the chosen map, the
 * workbook reader, the import settings and the preset location, and each restart builds or
 * restores it and reassigns it to every page. The file and preset dialogs download through
 * ImportFilesCache, open a reader or a preset, and store the result in that shared state. Map
 * selection and map close events from the host are queued and replayed on the UI thread, and
 * per-map SettingsInfo instances are kept in a dictionary so that returning to a document resumes
 * its wizard state. The Import button runs a chain of checks before it builds a GridImportCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Elnerex.MmExcel.UI {
    /// <summary>
    /// The form owns its host event subscriptions and every SettingsInfo stored in m_mapStates, and
    /// Dispose releases them. The entry points StartOrContinue and the two Start overloads each
    /// deactivate the current page first. They then dispose the current settings, unless a saved
    /// map state still refers to them.
    /// </summary>
    internal class ImportWizard : Form {
        # region constants

        /// <summary>
        /// Logical pixel size of the navigation button images, before InitializeTheme applies
        /// ribbon scaling.
        /// </summary>
        private const int c_navigationImagesButtonSize = 20;

        /// <summary>
        /// Screen and action labels that SendApplyButtonFeedback passes to the feedback manager
        /// when Import is clicked.
        /// </summary>
        private const string c_screenView = "Pane - Excel Mapper";
        private const string c_importApplyAction = "Excel - apply selected";

        /// <summary>
        /// Cell value types whose hyperlink may make a cell count as a file link. A cell of any
        /// other type is never reclassified as File by IsPossibleFileOrFolderLinkPropertyType, even
        /// when it has a link.
        /// </summary>
        private static readonly IO.Grid.GridValueType[] c_FileOrFolderLinkTypes = new[] {
                IO.Grid.GridValueType.Object,
                IO.Grid.GridValueType.String
        };

        # endregion

        # region private members

        /// <summary>
        /// Subscription to map selection and before-close events. It stays null when the
        /// application lacks the events factory or the factory returns no event.
        /// </summary>
        private AddInLibrary.IMapEvent m_mapActivationTrakingEvent;
        private AddInLibrary.IUIEvent m_uiApplicationStateEvent;
        /// <summary>
        /// Set only while CreateNewMap creates a document. Map events that arrive during that time
        /// are queued with OwnEvent true, and BeforeMapClose processing then does not store the
        /// current settings for that map.
        /// </summary>
        private bool m_ownMapActivationEvent;
        private IContainer components;
        private Elnerex.UI.Controls.Wizard.Wizard m_wizard;
        /// <summary>
        /// Map events recorded by OnActiveMapTracking. Each enqueue is paired with one BeginInvoke,
        /// so each call of ProcessMapActivationEvent removes one entry, in arrival order.
        /// </summary>
        private Queue<MapEventInfo> m_mapActivations = new Queue<MapEventInfo>();
        /// <summary>
        /// Saved wizard states keyed by map Id, owned by this dictionary. DisposeSettings skips any
        /// SettingsInfo that is also a value here, and DisposeMembers disposes all of them when the
        /// form is disposed.
        /// </summary>
        private Dictionary<string, SettingsInfo> m_mapStates = new Dictionary<string, SettingsInfo>();

        # endregion

        # region auxiliary classes

        /// <summary>
        /// State of one import session, shared by reference between the wizard and all its pages.
        /// Replacing Settings therefore requires assigning the new object to every page, as
        /// InitializeStartState does.
        /// </summary>
        internal class SettingsInfo {
            # region private members

            internal AddInLibrary.ILogger Logger { get; set; }
            internal IO.Grid.IWorkbookReader Reader { get; set; }
            internal AddInLibrary.IFeedbackManager FeedbackManager { get; set; }
            /// <summary>
            /// Location of the last preset opened or saved. InitializePreset and SavePreset update
            /// its place, path and name only after they succeed.
            /// </summary>
            internal Core.FileSource ImportPreset { get; set; } = new Core.FileSource();
            internal AddInLibrary.IApplication Application { get; set; }
            internal AddInLibrary.IMapReader Map { get; set; }
            /// <summary>
            /// Set together with Reader in InitializeSourceReader. The Import handler uses it to
            /// rebuild a reader of the same kind from a fresh download.
            /// </summary>
            internal Core.ImportFormat Format { get; set; }
            /// <summary>
            /// Page to reopen when Start(SettingsInfo) restores this state. It is recorded when the
            /// state is stored on BeforeMapClose.
            /// </summary>
            internal Elnerex.UI.Controls.Wizard.Page LastActivePage;
            internal int ShowHeadersCount { get; set; } = 3;
            /// <summary>
            /// Decides whether Import requires a topic selection and whether the root-topic
            /// business type and lock checks run (see OnImportWizardAsync).
            /// </summary>
            internal ImportWizardMode Mode { get; set; }
            internal Core.ImportSettings ImportSettings { get; set; }
            internal bool? SelectWholeRange { get; set; }

            # endregion

            # region public methods

            /// <summary>
            /// Releases the reader and the map and clears both references, so a second call does
            /// nothing. Logger, ImportSettings and the other members are left as they are.
            /// </summary>
            internal void Dispose() {
                Reader?.Dispose();
                Reader = null;
                Map?.Dispose();
                Map = null;
            }

            # endregion
        }

        /// <summary>
        /// Summary of one source column: its grid index, header text, description and sampled
        /// cells, used to estimate a property format.
        /// </summary>
        internal class DataColumnInfo {
            # region private members
    
            internal int GridIndex { get; set; }
            internal string HeaderTitle { get; set; } = string.Empty;
            internal string Description { get; set; } = string.Empty;
            internal List<DataCellInfo> CellsInfo { get; set; } = new List<DataCellInfo>();

            # endregion

            # region public operators

            /// <summary>
            /// Returns Description rather than HeaderTitle, so anything that shows the object
            /// through its string shows the description.
            /// </summary>
            public override string ToString() { return Description; }

            # endregion
        }

        /// <summary>
        /// Value type and hyperlink of one sampled cell, which is the input to
        /// EstimatePropertyFormat.
        /// </summary>
        internal class DataCellInfo {

            # region private members

            internal int GridIndex { get; set; }
            internal IO.Grid.GridValueType ValueType { get; set; } = IO.Grid.GridValueType.Empty;
            internal string Link { get; set; } = string.Empty;

            # endregion
        }

        /// <summary>
        /// Snapshot of a host map event taken when it is raised, because the event source is
        /// disposed before the queued processing runs.
        /// </summary>
        private class MapEventInfo {

            # region private members

            internal AddInLibrary.MapEvents Event { get; set; }
            /// <summary>
            /// Copy of m_ownMapActivationEvent at the moment the event arrived.
            /// </summary>
            internal bool OwnEvent { get; set; }
            internal string MapId { get; set; } = String.Empty;

            # endregion
        }

        # endregion

        # region constructor/destructor

        /// <summary>
        /// The call order matters. InitializeComponent creates m_wizard, and InitializeTheme then
        /// creates PresetSaveButton and OptionsButton, which InitializeStartState hides.
        /// InitializePages runs after InitializeStartState, so the new pages receive the Settings
        /// built there directly.
        /// </summary>
        internal ImportWizard(MmExcel.AddIn.ExcelAddIn addIn) {
            AddIn = addIn;
            Application = addIn.Application;
            // Loads all persisted option kinds once. SaveGeneralDefaultOptions and
            // SaveLevelDefaultOptions later update this object and write back only their own kind.
            DefaultImportOptions = AddIn.Options.ImportOptionsSerializer.Deserialize(Core.ImportOptionsKind.All);
            // Provisional settings with no map and no import settings, replaced by
            // InitializeStartState a few lines below.
            Settings = new SettingsInfo {
                Application = Application,
                Logger = AddIn.Logger,
                FeedbackManager = AddIn.FeedbackManager
            };

            InitializeComponent();
            InitializeTheme();
            InitializeStartState();
            InitializePages();

            // Events are registered last, so handlers that call UpdateWizardControls or
            // StartOrContinue find the pages and buttons already built.
            RegisterApplicationEvents();
            UpdateWizardControls();
        }

        # endregion

        # region properties

        internal MmExcel.AddIn.ExcelAddIn AddIn { get; }
        internal AddInLibrary.IApplication Application { get; }
        internal Core.ImportOptions DefaultImportOptions { get; private set; }
        internal SettingsInfo Settings { get; private set; }
        /// <summary>
        /// Back, Next, Apply and Cancel come from the wizard control. PresetSaveButton and
        /// OptionsButton are created in InitializeTheme and stay null until it runs.
        /// </summary>
        internal Button BackButton { get => m_wizard.BackButton; }
        internal Button PresetSaveButton { get; private set; }
        internal Button OptionsButton { get; private set; }
        internal Button NextButton { get => m_wizard.NextButton; }
        internal Button ApplyButton { get => m_wizard.FinishButton; }
        internal Button CancelButton { get => m_wizard.CancelButton; }

        # endregion

        /// <summary>
        /// Restarts from the location page with fresh settings built from the active map,
        /// optionally prefilled with a source path. DisposeSettings runs before
        /// InitializeStartState, so the old reader and map are released unless m_mapStates still
        /// holds that settings object.
        /// </summary>
        internal void StartOrContinue(string srcPath = null) {
            m_wizard.DeactivateCurrentPage();
            DisposeSettings(disposing: true);
            InitializeStartState(srcPath);
            Elnerex.UI.Controls.Wizard.Page page = m_wizard.Pages.FirstOrDefault(p => p is Wizard.ImportPages.ImportLocationPage);
            m_wizard.SwitchToPage(page);
        }

        /// <summary>
        /// Starts from existing import settings. With an active map it tries to reopen the stored
        /// source. When the file downloads and has sheets, the user lands on field mapping.
        /// Otherwise the reader and source are cleared and the user lands on the general page.
        /// Without an active map the location page is shown and Mode and ImportSettings keep their
        /// fresh-start values.
        /// </summary>
        internal void Start(Core.ImportSettings settings) {
            m_wizard.DeactivateCurrentPage();
            DisposeSettings(disposing: true);
            InitializeStartState();

            Elnerex.UI.Controls.Wizard.Page page = m_wizard.Pages.FirstOrDefault(p => p is Wizard.ImportPages.ImportLocationPage);
            if (Settings.Map != null) {
                Settings.Mode = ImportWizardMode.SelectedTopic;
                Settings.ImportSettings = settings;
                bool isInitialised = settings.IsSourceExists;
                if (isInitialised) {
                    // Passing false keeps the Source object from the given settings and refreshes
                    // only its place id, path and name.
                    isInitialised = InitializeSourceReader(settings.SourcePlaceId, settings.SourcePath, settings.SourceName, resetImportSourceSettings: false);
                }
                if (isInitialised == false) {
                    // Reached both when the settings name no source and when reading failed. It
                    // disposes the reader and replaces Source with an empty one.
                    ResetSourceReader();
                }
                if (isInitialised) {
                    page = m_wizard.Pages.FirstOrDefault(p => p is Wizard.ImportPages.FieldMappingPage);
                } else {
                    page = m_wizard.Pages.FirstOrDefault(p => p is Wizard.ImportPages.GeneralPage);
                }
            }
            m_wizard.SwitchToPage(page);
        }

        /// <summary>
        /// Resumes a state saved in m_mapStates, returning to its last active page, or to the
        /// location page when none was recorded.
        /// </summary>
        internal void Start(SettingsInfo settings) {
            m_wizard.DeactivateCurrentPage();
            DisposeSettings(disposing: true);
            InitializeStartState(settings);

            Elnerex.UI.Controls.Wizard.Page page = Settings.LastActivePage ?? m_wizard.Pages.FirstOrDefault(p => p is Wizard.ImportPages.ImportLocationPage);
            m_wizard.SwitchToPage(page);
        }

        /// <summary>
        /// Returns true only when the user picks a file and a reader with at least one sheet is
        /// built. A dismissed dialog, a failed read or an exception gives false. Read failures show
        /// their own error box inside InitializeSourceReader, while exceptions from the dialog
        /// itself are only logged.
        /// </summary>
        internal bool ShowSelectFileDialog(string initialFolder) {
            bool result = false;
            try {
                using (var dlg = AddIn.Application.GetFileDialog(AddInLibrary.Data.FileDialogType.Open)) {
                    dlg.Reset();
                    dlg.Title = Properties.Resources.ImportTitle;
                    dlg.DeleteAllFilters();
                    // A single filter that lists the workbook, legacy workbook and CSV extensions
                    // from DataUtils, separated by semicolons.
                    dlg.AddFilter(
                            Properties.Resources.ExcelFilesFilter_Description,
                            "*." + Core.DataUtils.ExcelFileExtension + "; *." + Core.DataUtils.ExcelOldFileExtension + "; *." + Core.DataUtils.CSVFileExtension);
                    if (!string.IsNullOrEmpty(initialFolder)) {
                        dlg.InitialFileName = initialFolder;
                    }

                    // Show returns zero when the dialog is dismissed without a choice.
                    result = dlg.Show() != 0;
                    if (result) {
                        // A remote place is addressed by its URL together with its place id, and a
                        // local file by its file system path. The display name comes from the file
                        // name in both cases.
                        string sourcePath = dlg.IsRemotePlace ? dlg.SelectedItem.Url : dlg.SelectedItem.FileName;
                        string sourceName = Path.GetFileName(dlg.SelectedItem.FileName);
                        string sourcePlaceId = dlg.IsRemotePlace ? dlg.RemotePlaceId : string.Empty;
                        // Drops any cached copy of this path, so the download that follows fetches
                        // the file as it is now.
                        MmExcel.AddIn.ImportFilesCache.Clean(sourcePath);
                        result = InitializeSourceReader(sourcePlaceId, sourcePath, sourceName);
                    }
                }
            }
            catch (Exception e) {
                const string message = "Error of showing Open File Dialog.";
                AddIn.Logger?.LogException(e, $"{message} Non critical error, execution continues.");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Follows the file selection flow but for preset files. A choice with an empty file name
        /// counts as no choice. On success the preset's layout replaces the current layout.
        /// </summary>
        internal bool ShowSelectPresetDialog() {
            bool result = false;
            try {
                using (var dlg = AddIn.Application.GetFileDialog(AddInLibrary.Data.FileDialogType.Open)) {
                    dlg.Reset();
                    dlg.Title = Properties.Resources.SelectPresetFile_Title;
                    dlg.DeleteAllFilters();
                    dlg.AddFilter(Properties.Resources.PresetFilesFilter_Description, "*." + Core.DataUtils.PresetFileExtension);
                    result = dlg.Show() != 0 && !string.IsNullOrEmpty(dlg.SelectedItem.FileName);
                    if (result) {
                        string presetPath = dlg.IsRemotePlace ? dlg.SelectedItem.Url : dlg.SelectedItem.FileName;
                        string presetName = Path.GetFileName(dlg.SelectedItem.FileName);
                        string presetPlaceId = dlg.IsRemotePlace ? dlg.RemotePlaceId : string.Empty;
                        MmExcel.AddIn.ImportFilesCache.Clean(presetPath);
                        result = InitializePreset(presetPlaceId, presetPath, presetName);
                    }
                }
            }
            catch (Exception e) {
                const string message = "Error of showing Open File Dialog.";
                AddIn.Logger?.LogException(e, $"{message} Non critical error, execution continues.");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Saving needs a valid layout. With an invalid layout the method returns false without
        /// showing a dialog.
        /// </summary>
        internal bool ShowSavePresetDialog() {
            bool result = Settings.ImportSettings.IsLayoutValid;
            if (result) {
                try {
                    using (var dlg = AddIn.Application.GetFileDialog(AddInLibrary.Data.FileDialogType.Save)) {
                        dlg.Reset();
                        dlg.Title = Properties.Resources.SavePresetFile_Title;
                        dlg.DeleteAllFilters();
                        dlg.AddFilter(Properties.Resources.PresetFilesFilter_Description, "*." + Core.DataUtils.PresetFileExtension);
                        // The dialog's initial name serves as the folder, and the preset resource
                        // name with the preset extension is appended to it as the suggested file.
                        string folder = dlg.InitialFileName;
                        string file = Path.ChangeExtension(Properties.Resources.PresetInitalFileName, Core.DataUtils.PresetFileExtension);
                        dlg.InitialFileName = Path.Combine(folder, file);
                        result = dlg.Show() != 0 && !string.IsNullOrEmpty(dlg.SelectedItem.FileName);
                        if (result) {
                            string presetPath = dlg.IsRemotePlace ? dlg.SelectedItem.Url : dlg.SelectedItem.FileName;
                            string presetName = Path.GetFileName(dlg.SelectedItem.FileName);
                            string presetPlaceId = dlg.IsRemotePlace ? dlg.RemotePlaceId : string.Empty;
                            // For remote places this tells the upload form whether to create a new
                            // item or update an existing one.
                            bool createNew = !dlg.SelectedItem.Exists;
                            MmExcel.AddIn.ImportFilesCache.Clean(presetPath);
                            result = SavePreset(presetPlaceId, presetPath, presetName, createNew);
                        }
                    }
                }
                catch (Exception e) {
                    const string message = "Error of showing Open File Dialog.";
                    AddIn.Logger?.LogException(e, $"{message} Non critical error, execution continues.");
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the options form on the current session options. On OK it pushes the form's
        /// general options into both the session and the persisted defaults.
        /// </summary>
        internal bool ShowOptionsDialog() {
            bool result = false;
            using (var dlg = new Wizard.ImportPages.Controls.ImportOptionsForm { Options = Settings.ImportSettings.Options }) {
                result = Elnerex.UI.FormExtensions.ShowDialog(dlg, this, OptionsButton) == DialogResult.OK;
                if (result) { SaveGeneralDefaultOptions(dlg.Options); }
            }
            return result;
        }

        /// <summary>
        /// Creates a new document and makes it the session map, resetting the import options to a
        /// clone of the defaults. A flowchart document is rejected. Settings takes ownership of the
        /// new map only on success; otherwise the finally block disposes it. Errors show a box
        /// unless silentUI is true, and the return value reports success either way.
        /// </summary>
        internal bool CreateNewMap(bool silentUI = false) {
            bool result = true;
            AddInLibrary.IMapReader newMap = null;
            string errorMessage = string.Empty;
            try {
                // Events raised while the document is created are tagged as own events, so
                // BeforeMapClose processing does not store settings for them.
                m_ownMapActivationEvent = true;
                newMap = Settings.Application.CreateNewMap();
                result = newMap != null;
                if (result) {
                    result = !newMap.Flowchart;
                    if (result) {
                        // The previous map reader is released before the new one is stored, so
                        // only one map is held.
                        Settings.Map?.Dispose();
                        Settings.Map = newMap;
                        Settings.ImportSettings.Options = DefaultImportOptions.Clone();
                        // Clearing the local hands ownership to Settings, so the finally block
                        // disposes newMap only when it was not accepted.
                        newMap = null;
                    } else {
                        errorMessage = Properties.Resources.ImportWizard_CantUseFlowchart;
                    }
                } else {
                    errorMessage = Properties.Resources.ImportWizard_CantCreateNewDocument;
                }
            }
            catch (Exception e) {
                Settings.Logger?.LogException(e);
                errorMessage = Properties.Resources.ImportWizard_CantCreateNewDocument;
            }
            finally {
                newMap?.Dispose();
                newMap = null;
                m_ownMapActivationEvent = false;
                if (!string.IsNullOrEmpty(errorMessage) && !silentUI) {
                    Notifications.ErrorBox(errorMessage, Properties.Resources.ExcelImportDisplayName, this);
                }
            };
            return result;
        }

        /// <summary>
        /// Follows CreateNewMap but adopts the application's active map. No active map, or an
        /// exception, gives the no-documents message. This path leaves the own-event flag unset.
        /// </summary>
        internal bool SelectCurrentMap(bool silentUI = false) {
            bool result = true;
            AddInLibrary.IMapReader currentMap = null;
            string errorMessage = string.Empty;
            try {
                currentMap = Settings.Application.ActiveMap;
                result = currentMap != null;
                if (result) {
                    result = !currentMap.Flowchart;
                    if (result) {
                        Settings.Map?.Dispose();
                        Settings.Map = currentMap;
                        Settings.ImportSettings.Options = DefaultImportOptions.Clone();
                        currentMap = null;
                    } else {
                        errorMessage = Properties.Resources.ImportWizard_CantUseFlowchart;
                    }
                } else {
                    errorMessage = Properties.Resources.ImportWizard_ThereAreNoDocuments;
                }
            }
            catch (Exception e) {
                Settings.Logger?.LogException(e);
                errorMessage = Properties.Resources.ImportWizard_ThereAreNoDocuments;
            }
            finally {
                currentMap?.Dispose();
                currentMap = null;
                if (!string.IsNullOrEmpty(errorMessage) && !silentUI) {
                    Notifications.ErrorBox(errorMessage, Properties.Resources.ExcelImportDisplayName, this);
                }
            };
            return result;
        }

        /// <summary>
        /// Recomputes the navigation buttons. On the general page with a product-ready page and no
        /// reader, isSourceReady is false, so Next is disabled. When the page lacks ImportBasePage
        /// it counts as not product-ready and Back, Next and Apply are all disabled; a missing
        /// IsDataReady counts as ready. Cancel is not touched here.
        /// </summary>
        internal void UpdateWizardControls() {
            bool isProductReady = (m_wizard.ActivePage as Wizard.ImportPages.ImportBasePage)?.IsProductReady ?? false;
            // A source is ready only when the settings name one, a reader exists and the reader
            // exposes at least one sheet.
            bool isSourceReady = Settings.ImportSettings.IsSourceExists && Settings.Reader != null && Settings.Reader.Sheets.Any();
            bool isDataReady = isSourceReady && Settings.ImportSettings.IsLayoutValid && ((m_wizard.ActivePage as Wizard.ImportPages.ImportBasePage)?.IsDataReady ?? true);
            bool isGeneralPage = m_wizard.ActivePage is Wizard.ImportPages.GeneralPage;
            BackButton.Enabled = isProductReady && !m_wizard.IsActivePageFirst;
            NextButton.Enabled = isProductReady && (!isGeneralPage || isSourceReady) && !m_wizard.IsActivePageLast;
            ApplyButton.Enabled = isProductReady && isDataReady;
        }

        /// <summary>
        /// Validates the active page with the PageInit reason and, when valid, calls its UpdateData
        /// with a UI refresh. No active page, a failed validation or an exception returns false,
        /// and exceptions are logged.
        /// </summary>
        internal bool ValidateAndUpdateData() {
            bool result = false;
            try {
                result = m_wizard.ActivePage?.ValidateData(Elnerex.UI.Controls.Wizard.Wizard.ValidationReason.PageInit) ?? false;
                if (result) {
                    m_wizard.ActivePage.UpdateData(updateUI: true);
                }
            }
            catch (Exception e) {
                Settings.Logger?.LogException(e);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Copies only the general part of the options into the session options and the defaults.
        /// It then persists the defaults under the general kind, so the stored level options stay
        /// unchanged.
        /// </summary>
        internal void SaveGeneralDefaultOptions(Core.ImportOptions options) {
            Settings.ImportSettings.Options.CopyGeneralOptions(options);
            DefaultImportOptions.CopyGeneralOptions(options);
            AddIn.Options.ImportOptionsSerializer.Serialize(DefaultImportOptions, Core.ImportOptionsKind.GeneralOptions);
        }

        /// <summary>
        /// The level counterpart of SaveGeneralDefaultOptions: it copies level options into the
        /// session and the defaults and persists only the level kind.
        /// </summary>
        internal void SaveLevelDefaultOptions(Core.ImportLayout.Level options) {
            Settings.ImportSettings.Options.CopyLevelOptions(options);
            DefaultImportOptions.CopyLevelOptions(options);
            AddIn.Options.ImportOptionsSerializer.Serialize(DefaultImportOptions, Core.ImportOptionsKind.LevelOptions);
        }

        /// <summary>
        /// Downloads the source through the cache, detects its format from the local file, then
        /// builds and initialises a reader. The new reader replaces Settings.Reader only when it
        /// exposes at least one sheet; otherwise it is disposed and the old reader stays. A
        /// cancelled download returns false with no error box, while other failures, including an
        /// unknown format, show one.
        /// </summary>
        internal bool InitializeSourceReader(string sourcePlaceId, string sourcePath, string sourceName, bool resetImportSourceSettings = true) {
            bool result = false;
            bool isCancelled = false;
            try {
                var downloadResult = MmExcel.AddIn.ImportFilesCache.Download(sourcePlaceId, sourcePath, sourceName);
                result = downloadResult.IsSucceeded;
                isCancelled = downloadResult.IsCancelled;
                if (result && !isCancelled) {
                    // GetFormat returns null for a file it cannot classify. The thrown exception
                    // is caught below, logged and reported as an unreadable document.
                    IO.Grid.ReadFormat? formatKind = IO.Grid.ReadFactory.GetFormat(downloadResult.FilePath);
                    if (formatKind == null) {
                        throw new Exception("Unknown format " + downloadResult.FilePath);
                    }
                    IO.Grid.IWorkbookReader newReader = IO.Grid.ReadFactory.BuildReader(formatKind.Value, downloadResult.FilePath, Settings.Logger);
                    result = newReader != null;
                    if (result) {
                        // InitializeAsync runs on a thread-pool thread while this thread waits on
                        // Result. An initialisation that succeeds but yields no sheets still
                        // counts as failure.
                        result = Task.Run(async () => await newReader.InitializeAsync()).Result && newReader.Sheets.Any();
                        if (result) {
                            Settings.Reader?.Dispose();
                            Settings.Reader = newReader;
                            Settings.Format = Core.DataUtils.GetImportFormat(formatKind.Value);
                            if (resetImportSourceSettings) {
                                Settings.ImportSettings.Source = new Core.ImportSource();
                            }
                            // The place id comes from the download result, not from the parameter.
                            Settings.ImportSettings.Source.SourcePlaceId = downloadResult.PlaceId;
                            Settings.ImportSettings.Source.SourcePath = sourcePath;
                            Settings.ImportSettings.Source.SourceName = sourceName;
                        } else {
                            newReader?.Dispose();
                        }
                    }
                }
            }
            catch (OperationCanceledException) {
                result = true;
                isCancelled = true;
            }
            catch (Exception e) {
                Settings.Logger?.LogException(e);
                result = false;
                isCancelled = false;
            }
            if (result == false) {
                // An empty path gives the no-source message; otherwise the message names the file.
                string errorMessage = string.IsNullOrEmpty(sourcePath)
                        ? Properties.Resources.ImportWizard_NoSourceFile
                        : string.Format(Properties.Resources.ImportWizard_CantReadExcelDocument_Format, sourceName);
                Notifications.ErrorBox(errorMessage, Properties.Resources.ExcelImportDisplayName, this);
            }
            return result && !isCancelled;
        }

        /// <summary>
        /// Builds a column of the given type at the column's grid index, or 0 without column info.
        /// For a property column it estimates the format from the sampled cells when there are any.
        /// It sets AutoCalc to Sum or None only if DataUtils allows that function for the format;
        /// otherwise AutoCalc keeps the value BuildDataColumn gave it.
        /// </summary>
        internal static Core.ImportLayout.DataColumn BuildDefaultDataColumn(Core.ImportColumnType type, DataColumnInfo columnInfo = null, Core.ImportOptions options = null) {
            Core.ImportLayout.DataColumn dataColumn = Core.ImportLayout.BuildDataColumn(type);
            dataColumn.GridIndex = columnInfo?.GridIndex ?? 0;

            if (type == Core.ImportColumnType.Property) {
                var propColumn = dataColumn as Core.ImportLayout.PropertyColumn;
                if (columnInfo?.CellsInfo?.Any() == true) {
                    AddInLibrary.Data.PropertyFormat format = EstimatePropertyFormat(columnInfo.CellsInfo);
                    propColumn.Format = format;
                }
                // The ?? operator binds tighter than ?:, so null options select Sum and only an
                // explicit false selects None.
                var autoCalcFunction = options?.AutoSumOnProperties ?? true ? AddInLibrary.Data.AutoCalcFunction.Sum : AddInLibrary.Data.AutoCalcFunction.None;
                if (Core.DataUtils.AccessibleAutoCalcFunctions(propColumn.Format)?.Any(af => af == autoCalcFunction) == true) {
                    propColumn.AutoCalc = autoCalcFunction;
                }
            }
            return dataColumn;
        }

        /// <summary>
        /// Creates a level at gridIndex and copies the level part of the options when options are
        /// given. Without options the level keeps the values from its initialiser.
        /// </summary>
        internal static Core.ImportLayout.Level BuildDefaultLevel(int gridIndex, Core.ImportOptions options = null) {
            var level = new Core.ImportLayout.Level {
                GridIndex = gridIndex,
            };
            if (options != null) {
                level.CopyOptions(options.Level);
            }
            return level;
        }

        /// <summary>
        /// Produces one to three consecutive levels from startGridIndex, with the count being
        /// maxCount clamped to that range. For example, startGridIndex 2 and maxCount 5 give levels
        /// for indices 2, 3 and 4, and maxCount 0 gives one level at 2. With
        /// AutoAddNumericalProperties on and columns given, a level whose own column samples as
        /// numerical also gets a property column for that column.
        /// </summary>
        internal static List<Core.ImportLayout.Level> BuildDefaultLevels(int startGridIndex = 0, int maxCount = 3, IEnumerable<DataColumnInfo> columns = null, Core.ImportOptions options = null) {
            return Enumerable.Range(startGridIndex, Math.Min(3, Math.Max(maxCount, 1))).Select(
                gridIndex => {
                    var level = BuildDefaultLevel(gridIndex, options);

                    if (options?.AutoAddNumericalProperties == true && columns != null) {
                        var columnInfo = columns.FirstOrDefault(ci => ci.GridIndex == gridIndex);
                        if (columnInfo?.CellsInfo?.Any() == true && Core.DataUtils.IsNumericalProperty(EstimatePropertyFormat(columnInfo.CellsInfo))) {
                            var dataColumn = BuildDefaultDataColumn(Core.ImportColumnType.Property, columnInfo, options);
                            level.Data.Add(dataColumn);
                        }
                    }
                    return level;
                }
            ).ToList();
        }

        /// <summary>
        /// Maps each sampled cell to a property format and counts cells per format. Object or
        /// String cells with a file hyperlink are counted as File. For example, three cells of one
        /// format plus one String cell linking to a file give that format 3 and File 1.
        /// DataUtils.EstimatePropertyFormat then picks the result from these counts.
        /// </summary>
        internal static AddInLibrary.Data.PropertyFormat EstimatePropertyFormat(IEnumerable<DataCellInfo> cellsInfo) {
            // define priority based on the number of matches
            var valueTypes = new Dictionary<AddInLibrary.Data.PropertyFormat, int>();
            cellsInfo.ForEach(cellInfo => {
                var valueType = Core.DataUtils.ToPropertyFormat(cellInfo.ValueType);
                if (IsPossibleFileOrFolderLinkPropertyType(cellInfo)) {
                    valueType = AddInLibrary.Data.PropertyFormat.File;
                }
                // Starting from 0 begins a count for a format seen for the first time.
                valueTypes[valueType] = valueTypes.GetValueOrDefault(valueType, 0) + 1;
            });
            return Core.DataUtils.EstimatePropertyFormat(valueTypes);
        }

        # region private members: events handling

        /// <summary>
        /// Handles the wizard's finish (Import) button; as an async void handler it can hand
        /// control back to the message loop at an await. The checks run in order: a valid map, an
        /// existing source, map activation, a selection unless in NewMap mode, and in SelectedTopic
        /// mode an acceptable root topic. The first check that fails sets the message shown at the
        /// end.
        /// </summary>
        private async void OnImportWizardAsync(object sender, EventArgs e) {

            bool result = false;
            bool isCancelled = false;
            string errorMessage = string.Empty;
            try {
                // Holding Shift while clicking Import drops the cached copy of the source so that
                // it is downloaded again.
                bool clearCache = (ModifierKeys & Keys.Shift) == Keys.Shift;
                Core.ImportSettings importSettings = Settings.ImportSettings;
                Core.ImportFormat format = Settings.Format;

                // A null map, or one that does not implement IObjectValidator, counts as invalid.
                result = (Settings.Map as AddInLibrary.IObjectValidator)?.IsValid ?? false;
                if (!result) { errorMessage = Properties.Resources.ImportWizard_DocumentIsInvalid; } else {
                    result = importSettings.IsSourceExists;
                    if (!result) { errorMessage = Properties.Resources.ImportWizard_NoSourceFile; }
                }

                if (result) {
                    SendApplyButtonFeedback();
                    AddInLibrary.IMapReader map = Settings.Map;
                    var mapWriter = Settings.Map as AddInLibrary.IMapWriter;

                    result = mapWriter.Activate();
                    if (!result) { errorMessage = Properties.Resources.ImportWizard_DocumentIsInvalid; } else {

                        // Only the presence of a selection is needed, so every selected topic
                        // reader is disposed at once.
                        IEnumerable<AddInLibrary.ITopicReader> selection = map.SelectedTopics;
                        bool isAnythingSelected = selection.Any();
                        selection.ForEach(t => t.Dispose());

                        result = Settings.Mode == ImportWizardMode.NewMap || isAnythingSelected;
                        if (!result) { errorMessage = Properties.Resources.ImportWizard_EmptySelection; } else if (Settings.Mode == ImportWizardMode.SelectedTopic) {
                            // This root topic serves only the business type and lock checks, and
                            // it is disposed before the import obtains its own.
                            using (var rootTopic = Core.Commands.GridImportCommand.GetRootTopic(map, isAnythingSelected)) {
                                var excelImportRoot = new MmExcel.AddIn.ExcelImportBussinessTopic(rootTopic);
                                bool isBusinessType = excelImportRoot.IsBusinessType;
                                bool hasOtherBusinessType = !isBusinessType && excelImportRoot.HasOtherBusinessType;
                                // For example, a root of this business type passes even when
                                // locked. A root of another business type fails with the
                                // other-type message. A plain root passes when unlocked and fails
                                // with the locked message when locked.
                                result = isBusinessType || (!hasOtherBusinessType && !((AddInLibrary.IDataModelLockable)rootTopic).IsLocked);
                                if (!result) { errorMessage = hasOtherBusinessType ? Properties.Resources.ImportWizard_OtherBusinessTypeTopic : Properties.Resources.ImportWizard_LockedTopic; }
                            }
                        }
                        if (result) {
                            if (clearCache) { MmExcel.AddIn.ImportFilesCache.Clean(importSettings.Source); }

                            // The source is downloaded again rather than reusing Settings.Reader,
                            // and the reader is rebuilt from the stored Format.
                            var downloadResult = MmExcel.AddIn.ImportFilesCache.Download(importSettings.Source);
                            result = downloadResult.IsSucceeded;
                            isCancelled = downloadResult.IsCancelled;
                            if (result && !isCancelled) {
                                using (var reader = IO.Grid.ReadFactory.BuildReader(Core.DataUtils.GetReadFormat(format), downloadResult.FilePath, Settings.Logger)) {
                                    using (var rootTopic = Core.Commands.GridImportCommand.GetRootTopic(map, isAnythingSelected)) {
                                        // The await frees the UI thread while the workbook loads,
                                        // and the code after it continues on the form's context.
                                        result = await reader.InitializeAsync();
                                        // When the workbook fails to initialise or the stored
                                        // sheet index has no sheet, the root topic gets the Error
                                        // business state and the generic failure message follows.
                                        if (!result) { Core.Commands.GridImportCommand.SetRootTopicState(rootTopic, Core.BusinessVariations.Error); } else {
                                            var sheet = reader.Sheets.ElementAtOrDefault(importSettings.SourceSheetIndex);
                                            result = sheet != null;
                                            if (!result) { Core.Commands.GridImportCommand.SetRootTopicState(rootTopic, Core.BusinessVariations.Error); } else {
                                                var command = new Core.Commands.GridImportCommand(reader, sheet, rootTopic, mapWriter, importSettings) {
                                                    Application = Settings.Application,
                                                    Logger = Settings.Logger,
                                                    TempCollection = AddIn.TempCollection
                                                };
                                                // The progress form receives the command and runs
                                                // modally, owned by the host's main window when the
                                                // application exposes one.
                                                using (var dlg = new Wizard.ImportPages.Controls.ProgressForm { Command = command, Format = format, Map = Settings.Map, FeedbackManager = Settings.FeedbackManager, Operation = Wizard.ImportPages.Controls.ProgressForm.OperationType.Import }) {
                                                    dlg.ShowDialog(owner: (Application as AddInLibrary.IApplicationWindows)?.MainWindow);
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
            catch (OperationCanceledException) {
                // Cancellation leaves result true, so no error box appears.
                result = true;
                isCancelled = true;
            }
            catch (Exception ex) {
                Settings.Logger?.LogException(ex);
                result = false;
                isCancelled = false;
            }
            // handle bad scenarios here
            if (!result) {
                // A failure with no specific message, including any exception, falls back to the
                // generic import failure text.
                if (string.IsNullOrEmpty(errorMessage)) { errorMessage = Properties.Resources.ImportWizard_ImportFailed; }
                Notifications.ErrorBox(errorMessage, Properties.Resources.ExcelImportDisplayName, this);
            };
            return;
        }

        /// <summary>
        /// Any page switch can change what Back, Next and Apply allow.
        /// </summary>
        private void OnActivePageChanged(Elnerex.UI.Controls.Wizard.Page oldActivePage, Elnerex.UI.Controls.Wizard.Page newActivePage) {
            UpdateWizardControls();
        }

        /// <summary>
        /// Runs in the host's event callback and only records the event, scheduling
        /// ProcessMapActivationEvent on the form's thread through BeginInvoke. The map Id is read
        /// here because the finally block disposes the event source before the queued work runs.
        /// </summary>
        private void OnActiveMapTracking(AddInLibrary.MapEvents mapEvent, bool isBefore, IDisposable eventSource) {
            try {
                m_mapActivations.Enqueue(
                        new MapEventInfo {
                            Event = mapEvent,
                            OwnEvent = m_ownMapActivationEvent,
                            MapId = (eventSource as AddInLibrary.IMapReader)?.Id ?? String.Empty
                        });
                BeginInvoke(new Action(() => { ProcessMapActivationEvent(); }));
            }
            finally {
                eventSource?.Dispose();
            }
        }

        /// <summary>
        /// Any application property change schedules a refresh of the button states on the form's
        /// thread.
        /// </summary>
        private void OnApplicationState(AddInLibrary.UIEvents uiEvent) {
            BeginInvoke(new Action(() => { UpdateWizardControls(); }));
        }

        /// <summary>
        /// Handles one queued event per call. On a selection change nothing happens while the
        /// session map is valid and has the event's Id. Otherwise the saved state for that Id is
        /// resumed, or a fresh session starts when none exists, unless that state is already the
        /// current one. Exceptions are logged and the event is dropped.
        /// </summary>
        private void ProcessMapActivationEvent() {
            if (m_mapActivations.Any()) {
                MapEventInfo mapActivationEvent = m_mapActivations.Dequeue();
                try {
                    switch (mapActivationEvent.Event) {
                        case AddInLibrary.MapEvents.MapSelectionChanged:
                            if (Settings.Map == null || !(Settings.Map as AddInLibrary.IObjectValidator).IsValid
                                || Settings.Map.Id != mapActivationEvent.MapId) {
                                // Passing null as the default covers maps that never had a state
                                // saved.
                                SettingsInfo settings = m_mapStates.GetValueOrDefault(mapActivationEvent.MapId, null);
                                if (settings != this.Settings) {
                                    if (settings != null) {
                                        Start(settings);
                                    } else {
                                        StartOrContinue();
                                    }
                                }
                            }
                            break;
                        // On close, a saved state for the closing map is disposed unless it is the
                        // current one. If the map is still among the open documents and the event
                        // was not raised during CreateNewMap, the current settings and active page
                        // are stored under that Id; if it is gone, its entry is removed.
                        case AddInLibrary.MapEvents.BeforeMapClose: {
                                SettingsInfo settings = m_mapStates.GetValueOrDefault(mapActivationEvent.MapId, null);
                                if (settings != this.Settings) { settings?.Dispose(); }
                                IEnumerable<AddInLibrary.IMapReader> openedMaps = Application.Maps;
                                bool isDocumentOpened = openedMaps.Any(m => m.Id == mapActivationEvent.MapId);
                                if (isDocumentOpened) {
                                    if (!mapActivationEvent.OwnEvent) {
                                        Settings.LastActivePage = m_wizard.ActivePage;
                                        Settings.LastActivePage?.UpdateData(updateUI: true);
                                        // Stored by reference, so the object stays shared with the
                                        // pages. When the next start replaces Settings,
                                        // DisposeSettings finds it in m_mapStates and leaves it
                                        // alive.
                                        m_mapStates[mapActivationEvent.MapId] = Settings;
                                    }
                                } else { m_mapStates.Remove(mapActivationEvent.MapId); }
                                // need to dispose all readers consistently to avoid memory leaks or operation exceptions on closing of the documents
                                openedMaps.ForEach(m => m.Dispose());
                                // Restarting only when the queue is empty avoids rebuilding the
                                // session for every pending event, and each remaining event
                                // arrives through its own queued call.
                                if (!m_mapActivations.Any()) { StartOrContinue(); }
                            }
                            break;
                    }
                }
                catch (Exception e) {
                    Settings.Logger?.LogException(e);
                }
            }
        }

        # endregion

        # region private members: initialization

        /// <summary>
        /// Builds the wizard theme. Colours come from the application's system colours, converted
        /// with ColorTranslator.FromWin32, when the application exposes IApplicationUtilities.
        /// Fonts come from the parent form when one is given; otherwise the theme keeps its
        /// defaults. Header and selector share the text and background colours, and the pane
        /// background uses the window text colour.
        /// </summary>
        private static Elnerex.UI.Controls.Wizard.Theme BuildTheme(AddInLibrary.IApplication application, Form parentWizardForm) {
            var theme = new Elnerex.UI.Controls.Wizard.Theme();
            var appUtilities = application as AddInLibrary.IApplicationUtilities;
            if (appUtilities != null) {
                Color navigatorBackgroundColor = ColorTranslator.FromWin32(appUtilities.GetSystemColor(AddInLibrary.SystemColor.WindowTextColor));
                Color selectorTextColor = SystemColors.ControlText;
                Color selectorBackgroundColor = ColorTranslator.FromWin32(appUtilities.GetSystemColor(AddInLibrary.SystemColor.WindowColor));
                Color selectorHoverTextColor = SystemColors.ControlText;
                Color selectorHoverBackgroundColor = ColorTranslator.FromWin32(appUtilities.GetSystemColor(AddInLibrary.SystemColor.HotTrackingColor));
                theme.SelectorTextColor = selectorTextColor;
                theme.SelectorBackgroundColor = selectorBackgroundColor;
                theme.SelectorHoverTextColor = selectorHoverTextColor;
                theme.SelectorHoverBackgroundColor = selectorHoverBackgroundColor;
                theme.HeaderTextColor = selectorTextColor;
                theme.HeaderBackgroundColor = selectorBackgroundColor;
                theme.PaneBackgroundColor = navigatorBackgroundColor;
            }
            if (parentWizardForm != null) {
                // The header font is the caption font family at size 16, and the selector bold
                // font is derived from the form's font.
                theme.HeaderFont = new Font(SystemFonts.CaptionFont.FontFamily, 16F);
                theme.SelectorFont = parentWizardForm.Font;
                theme.SelectorBoldFont = new Font(parentWizardForm.Font, FontStyle.Bold);
            }
            return theme;
        }

        /// <summary>
        /// Styles the navigation bar with ribbon-scaled flat image buttons and a two-tone separator
        /// in a table of three rows and seven columns. The guard's first action suspends layout on
        /// the wizard and the navigator, and its second action, tied to the end of the using block,
        /// resumes it.
        /// </summary>
        private void InitializeTheme() {
            AssetsManager.InitRibbonScale(this.AddIn.Application);

            using (new Elnerex.UI.RAIIGuard(() => {
                m_wizard.SuspendLayout();
                m_wizard.Navigator.SuspendLayout();
            }, () => {
                m_wizard.Navigator.ResumeLayout();
                m_wizard.ResumeLayout();
            })) {

                // Image indices used below: 0 for Back, 1 for preset save and 2 for options.
                ImageList navigationCommandsImages = AssetsManager.GetNavigationCommandsImages(AssetsManager.GetRibbonScaledSize(c_navigationImagesButtonSize), true);

                m_wizard.Theme = BuildTheme(this.AddIn.Application, this);

                m_wizard.Navigator.BackColor = SystemColors.Window;

                BackButton.AutoSize = true;
                BackButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                BackButton.Text = "";
                BackButton.ImageList = navigationCommandsImages;
                BackButton.ImageIndex = 0;
                BackButton.ImageAlign = ContentAlignment.MiddleRight;
                BackButton.FlatStyle = FlatStyle.Flat;
                BackButton.FlatAppearance.BorderSize = 0;
                BackButton.FlatAppearance.BorderColor = m_wizard.Navigator.BackColor;
                BackButton.Padding = new Padding(0);
                BackButton.MinimumSize = new Size(22, 22);
                BackButton.Dock = DockStyle.Fill;
                BackButton.AccessibleName = Properties.Resources.ImportWizard_BackButtonAccName;

                // Copies Back's margin and minimum size so that the three left-hand buttons line
                // up.
                PresetSaveButton = new Button {
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    Dock = DockStyle.Fill,
                    Name = "m_presetSaveButton",
                    ImageList = navigationCommandsImages,
                    ImageIndex = 1,
                    ImageAlign = ContentAlignment.MiddleRight,
                    FlatStyle = FlatStyle.Flat,
                    Padding = new Padding(0),
                    Margin = BackButton.Margin,
                    MinimumSize = BackButton.MinimumSize,
                    AccessibleName = Properties.Resources.ImportWizard_PresetSaveButtonAccName,
                };
                PresetSaveButton.FlatAppearance.BorderSize = 0;
                PresetSaveButton.FlatAppearance.BorderColor = m_wizard.Navigator.BackColor;

                OptionsButton = new Button {
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    Dock = DockStyle.Fill,
                    Name = "m_optionsButton",
                    ImageList = navigationCommandsImages,
                    ImageIndex = 2,
                    ImageAlign = ContentAlignment.MiddleRight,
                    FlatStyle = FlatStyle.Flat,
                    Padding = new Padding(0),
                    Margin = BackButton.Margin,
                    MinimumSize = BackButton.MinimumSize,
                    AccessibleName = Properties.Resources.ImportWizard_OptionsButtonAccName,
                };
                OptionsButton.FlatAppearance.BorderSize = 0;
                OptionsButton.FlatAppearance.BorderColor = m_wizard.Navigator.BackColor;

                Elnerex.UI.Controls.Separator clSeparator = new Elnerex.UI.Controls.Separator {
                    DividerColor = SystemColors.Control,
                    DividerColor2 = SystemColors.ControlDark,
                    DividerStyle = Elnerex.UI.Controls.Separator.DividerDrawStyle.TwoTone,
                    Dock = DockStyle.Fill,
                    Thickness = 3,
                    Margin = new Padding(0),
                };

                // Row 0 holds the separator across all columns and row 1 holds the buttons. Column
                // 3 takes the remaining width, which places Back, preset save and options on the
                // left and Next, Import and Cancel on the right.
                m_wizard.Navigator.RowCount = 3;
                m_wizard.Navigator.RowStyles.Clear();
                m_wizard.Navigator.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                m_wizard.Navigator.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                m_wizard.Navigator.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                m_wizard.Navigator.ColumnCount = 7;
                m_wizard.Navigator.ColumnStyles.Clear();
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                m_wizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

                // The wizard's own buttons are moved with SetCellPosition, while the two new
                // buttons are added to the table.
                m_wizard.Navigator.SetCellPosition(BackButton, new TableLayoutPanelCellPosition(0, 1));
                m_wizard.Navigator.Controls.Add(PresetSaveButton, 1, 1);
                m_wizard.Navigator.Controls.Add(OptionsButton, 2, 1);
                m_wizard.Navigator.SetCellPosition(NextButton, new TableLayoutPanelCellPosition(4, 1));
                m_wizard.Navigator.SetCellPosition(ApplyButton, new TableLayoutPanelCellPosition(5, 1));
                m_wizard.Navigator.SetCellPosition(CancelButton, new TableLayoutPanelCellPosition(6, 1));
                m_wizard.Navigator.Controls.Add(clSeparator, 0, 0);
                m_wizard.Navigator.SetColumnSpan(clSeparator, m_wizard.Navigator.ColumnCount);
            }
        }

        /// <summary>
        /// Builds a fresh session from the active map with a clone of the default options, so edits
        /// in a session leave the defaults object unchanged. The source path is prefilled when one
        /// is given. Mode becomes SelectedTopic only for a map that is not a flowchart; otherwise
        /// it keeps the enum's default value. The pages are then pointed at the new settings and
        /// only Next is left visible.
        /// </summary>
        private void InitializeStartState(string srcPath = null) {
            Settings = new SettingsInfo {
                Application = Application,
                Logger = AddIn.Logger,
                FeedbackManager = AddIn.FeedbackManager,
                Map = Application.ActiveMap,
                ImportSettings = new Core.ImportSettings {
                    Options = DefaultImportOptions.Clone(),
                    Source = new Core.ImportSource { SourcePath = srcPath ?? string.Empty }
                }
            };
            // default mode
            if (Settings.Map != null && !Settings.Map.Flowchart) { Settings.Mode = ImportWizardMode.SelectedTopic; };
            using (new Elnerex.UI.RAIIGuard(() => {
                m_wizard.SuspendLayout();
                m_wizard.Navigator.SuspendLayout();
            }, () => {
                m_wizard.Navigator.ResumeLayout();
                m_wizard.ResumeLayout();
            })) {
                // Each page holds its own reference to the settings, so it must be reassigned
                // whenever Settings is replaced. During construction the page list is still empty
                // at this point.
                m_wizard.Pages.ForEach(p => (p as Wizard.ImportPages.ImportBasePage).Settings = Settings);
                BackButton.Visible = false;
                PresetSaveButton.Visible = false;
                OptionsButton.Visible = false;
                NextButton.Visible = true;
                CancelButton.Visible = false;
                ApplyButton.Visible = false;
            }
        }

        /// <summary>
        /// Restores a saved session object as it is, and applies the same page binding and button
        /// visibility as a fresh start.
        /// </summary>
        private void InitializeStartState(SettingsInfo settings) {
            Settings = settings;
            using (new Elnerex.UI.RAIIGuard(() => {
                m_wizard.SuspendLayout();
                m_wizard.Navigator.SuspendLayout();
            }, () => {
                m_wizard.Navigator.ResumeLayout();
                m_wizard.ResumeLayout();
            })) {
                m_wizard.Pages.ForEach(p => (p as Wizard.ImportPages.ImportBasePage).Settings = Settings);
                BackButton.Visible = false;
                PresetSaveButton.Visible = false;
                OptionsButton.Visible = false;
                NextButton.Visible = true;
                CancelButton.Visible = false;
                ApplyButton.Visible = false;
            }
        }

        /// <summary>
        /// Creates the four pages bound to the current settings and labels the finish button as
        /// Import.
        /// </summary>
        private void InitializePages() {

            using (new Elnerex.UI.RAIIGuard(() => {
                m_wizard.SuspendLayout();
                m_wizard.Navigator.SuspendLayout();
            }, () => {
                m_wizard.ResumeLayout();
                m_wizard.Navigator.ResumeLayout();
            })) {

                m_wizard.FinishButton.Text = Properties.Resources.ImportWizard_ImportButton;

                var importLocationPage = new Wizard.ImportPages.ImportLocationPage { Settings = Settings };
                var generalPage = new Wizard.ImportPages.GeneralPage { Settings = Settings };
                var headerLocationPage = new Wizard.ImportPages.HeaderLocationPage { Settings = Settings };
                var fieldMappingPage = new Wizard.ImportPages.FieldMappingPage { Settings = Settings };

                // NOTE: must be added in the order of steps
                m_wizard.AddPage(importLocationPage, false);
                m_wizard.AddPage(generalPage, false);
                m_wizard.AddPage(headerLocationPage, false);
                m_wizard.AddPage(fieldMappingPage, true);
            }
        }

        /// <summary>
        /// Subscribes to map selection change and before-close events, delivered with isIdle true,
        /// and to application property UI events. Each subscription is skipped when the application
        /// lacks that factory or the factory returns null.
        /// </summary>
        private void RegisterApplicationEvents() {
            var eventsFactory = Settings.Application as AddInLibrary.IMapEventsFactory;
            if (eventsFactory != null) {
                m_mapActivationTrakingEvent = eventsFactory.BuildMapEvent(AddInLibrary.MapEvents.MapSelectionChanged | AddInLibrary.MapEvents.BeforeMapClose, isBefore: false, isIdle: true);
                if (m_mapActivationTrakingEvent != null) {
                    m_mapActivationTrakingEvent.Event += OnActiveMapTracking;
                }
            }
            var uiEventsFactory = Settings.Application as AddInLibrary.IUIEventsFactory;
            if (uiEventsFactory != null) {
                m_uiApplicationStateEvent = uiEventsFactory.BuildUIEvent(AddInLibrary.UIEvents.ApplicationProperty);
                if (m_uiApplicationStateEvent != null) {
                    m_uiApplicationStateEvent.Event += OnApplicationState;
                }
            }
        }

        /// <summary>
        /// Detaches each handler before disposing its event and clears the field, so a second call
        /// does nothing.
        /// </summary>
        private void UnregisterApplicationEvents() {
            if (m_mapActivationTrakingEvent != null) {
                m_mapActivationTrakingEvent.Event -= OnActiveMapTracking;
                m_mapActivationTrakingEvent.Dispose();
                m_mapActivationTrakingEvent = null;
            }
            if (m_uiApplicationStateEvent != null) {
                m_uiApplicationStateEvent.Event -= OnApplicationState;
                m_uiApplicationStateEvent.Dispose();
                m_uiApplicationStateEvent = null;
            }
        }

        /// <summary>
        /// Disposes the reader and, by default, replaces the source with an empty one.
        /// UpdateWizardControls afterwards sees no reader, so the source is not ready.
        /// </summary>
        private void ResetSourceReader(bool resetImportSourceSettings = true) {
            Settings.Reader?.Dispose();
            Settings.Reader = null;
            if (resetImportSourceSettings) {
                Settings.ImportSettings.Source = new Core.ImportSource();
            }
        }

        /// <summary>
        /// Downloads a preset and deserialises it. When the preset is valid, it records where the
        /// preset came from and replaces the current layout with the preset's. An invalid preset
        /// shows an error box and returns false. A cancelled download returns false silently, and
        /// exceptions are logged without a box.
        /// </summary>
        private bool InitializePreset(string presetPlaceId, string presetPath, string presetName) {
            bool result = false;
            bool isCancelled = false;
            try {
                var downloadResult = MmExcel.AddIn.ImportFilesCache.Download(presetPlaceId, presetPath, presetName);
                result = downloadResult.IsSucceeded;
                isCancelled = downloadResult.IsCancelled;
                if (result && !isCancelled) {
                    var serializer = new Core.ImportPresetSerializer(downloadResult.FilePath) {
                        Logger = Settings.Logger,
                    };
                    Core.ImportPreset preset = serializer.Deserialize();
                    result = preset?.IsValid ?? false;
                    if (result) {
                        Settings.ImportPreset.SourcePlaceId = presetPlaceId;
                        Settings.ImportPreset.SourcePath = presetPath;
                        Settings.ImportPreset.SourceName = presetName;
                        Settings.ImportSettings.Layout = preset.Layout;
                    } else {
                        string errorMessage = string.Format(Properties.Resources.ImportWizard_CantReadPreset_Format, presetName);
                        Notifications.ErrorBox(errorMessage, Properties.Resources.ExcelImportDisplayName, this);
                    }
                }
            }
            catch (OperationCanceledException) {
                result = true;
                isCancelled = true;
            }
            catch (Exception e) {
                Settings.Logger?.LogException(e);
                result = false;
                isCancelled = false;
            }
            return result && !isCancelled;
        }

        /// <summary>
        /// Writes the current layout as a preset, directly when the target is local. For a remote
        /// place it first writes a unique file in the add-in's temp folder, registers that file
        /// with TempCollection and uploads it through UploadRemoteFileForm. The URL the form
        /// reports back becomes the stored path. Cancelling the upload returns false without an
        /// error box and leaves the stored preset location unchanged.
        /// </summary>
        private bool SavePreset(string presetPlaceId, string presetPath, string presetName, bool createNew) {
            bool result = false;
            bool isCancelled = false;
            try {
                Core.ImportPreset preset = new Core.ImportPreset { Layout = Settings.ImportSettings.Layout };

                string path = presetPath;
                bool isRemotePlace = !string.IsNullOrEmpty(presetPlaceId);
                if (isRemotePlace) {
                    string presetTempName = Path.ChangeExtension(Properties.Resources.PresetInitalFileName, Core.DataUtils.PresetFileExtension);
                    path = FileUtilities.MakeUniqueFilename(AddIn.TempCollection.TempDir, presetTempName);
                    AddIn.TempCollection.AddFile(path);
                }
                {
                    var serializer = new Core.ImportPresetSerializer(path) {
                        Logger = Settings.Logger,
                    };
                    result = serializer.Serialize(preset);
                    if (result) {
                        if (isRemotePlace) {
                            using (var dlgCopyRemote = new UploadRemoteFileForm(UploadRemoteFileForm.FormShowDelay) {
                                AddIn = AddIn,
                                RemoteId = presetPlaceId,
                                Url = presetPath,
                                SourcePath = path,
                                FileName = presetName,
                                CreateFileItem = createNew,
                                ForceUnlock = true,
                            }) {
                                DialogResult dialogResult = dlgCopyRemote.ShowDialog(owner: (AddIn.Application as AddInLibrary.IApplicationWindows)?.MainWindow);
                                // Cancel follows the cancellation rule used elsewhere: result
                                // stays true and isCancelled makes the method return false.
                                result = dialogResult == DialogResult.OK || dialogResult == DialogResult.Cancel;
                                isCancelled = dialogResult == DialogResult.Cancel;
                                if (result && !isCancelled) {
                                    presetPath = dlgCopyRemote.Url;
                                }
                            }
                        }
                        if (result && !isCancelled) {
                            Settings.ImportPreset.SourcePlaceId = presetPlaceId;
                            Settings.ImportPreset.SourcePath = presetPath;
                            Settings.ImportPreset.SourceName = presetName;
                        }
                    } else {
                        string errorMessage = string.Format(Properties.Resources.ImportWizard_CantWritePreset_Format, presetName);
                        Notifications.ErrorBox(errorMessage, Properties.Resources.ExcelImportDisplayName, this);
                    }
                }
            }
            catch (OperationCanceledException) {
                result = true;
                isCancelled = true;
            }
            catch (Exception e) {
                Settings.Logger?.LogException(e);
                result = false;
                isCancelled = false;
            }
            return result && !isCancelled;
        }

        /// <summary>
        /// Sends one UI command event tagged Ribbon and Button when a feedback manager exists, with
        /// the source labelled as the Excel format. The Import handler calls it after the map and
        /// source checks pass.
        /// </summary>
        private void SendApplyButtonFeedback() {
            const AddInLibrary.FeedbackCategories category = AddInLibrary.FeedbackCategories.Ribbon | AddInLibrary.FeedbackCategories.Button;
            string actionLabel = c_importApplyAction;
            string sourceFormat = Core.DataUtils.GetFeedbackLabel(Core.ImportFormat.Excel);
            string label = sourceFormat;
            string screenView = c_screenView;
            AddInLibrary.IFeedbackManager feedbackManager = Settings.FeedbackManager;
            if (feedbackManager != null) {
                AddInLibrary.IFeedbackManagerExtensions.SendUICommandEvent(feedbackManager, Settings.Map, category, actionLabel, label, screenView);
            }
        }

        /// <summary>
        /// Disposes the current settings unless the same object is stored in m_mapStates, whose
        /// entries DisposeMembers disposes instead. It runs before every restart and from Dispose.
        /// </summary>
        private void DisposeSettings(bool disposing) {
            if (disposing && !m_mapStates.ContainsValue(Settings)) {
                Settings?.Dispose();
            }
        }

        private void DisposeEvents(bool disposing) {
            if (disposing) {
                UnregisterApplicationEvents();
            }
        }

        private void DisposeMembers(bool disposing) {
            if (disposing) {
                foreach (var state in m_mapStates) {
                    state.Value?.Dispose();
                }
                m_mapStates.Clear();
            }
        }

        /// <summary>
        /// True for an Object or String cell whose non-empty hyperlink ExcelUtils classifies as a
        /// file link.
        /// </summary>
        private static bool IsPossibleFileOrFolderLinkPropertyType(DataCellInfo cellInfo) {
            return c_FileOrFolderLinkTypes.Any(vt => vt == cellInfo.ValueType) &&
                !string.IsNullOrEmpty(cellInfo.Link) &&
                IO.Grid.Excel.ExcelUtils.GetHyperLinkType(cellInfo.Link) == IO.Grid.Excel.HyperLinkType.File;
        }

        /// <summary>
        /// Disposal order is designer components, then the host event subscriptions, then the
        /// current settings, then the saved map states, and finally the base form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) { components.Dispose(); }
            DisposeEvents(disposing);
            DisposeSettings(disposing);
            DisposeMembers(disposing);
            base.Dispose(disposing);
        }

        # endregion

        /// <summary>
        /// Designer setup: a borderless form filled by the wizard control, with its header and
        /// selector hidden. Page changes refresh the buttons through OnActivePageChanged, and the
        /// finish button starts the import through OnImportWizardAsync.
        /// </summary>
        private void InitializeComponent() {
            this.m_wizard = new Elnerex.UI.Controls.Wizard.Wizard();
            this.SuspendLayout();
            // 
            // m_wizard
            // 
            this.m_wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wizard.HeaderVisibility = false;
            this.m_wizard.Location = new System.Drawing.Point(0, 0);
            this.m_wizard.Name = "m_wizard";
            this.m_wizard.SelectorVisibility = false;
            this.m_wizard.Size = new System.Drawing.Size(358, 479);
            this.m_wizard.TabIndex = 0;
            this.m_wizard.Theme = new Elnerex.UI.Controls.Wizard.Theme() { HeaderBackgroundColor = null, HeaderFont = null, HeaderTextColor = null, PaneBackgroundColor = null, SelectorBackgroundColor = null, SelectorBoldFont = null, SelectorFont = null, SelectorHoverBackgroundColor = null, SelectorHoverTextColor = null, SelectorTextColor = null };
            this.m_wizard.ActivePageChanged += new Elnerex.UI.Controls.Wizard.Wizard.ActivePageChangedHandler(this.OnActivePageChanged);
            this.m_wizard.FinishWizard += new System.EventHandler(this.OnImportWizardAsync);
            // 
            // ImportWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(358, 479);
            this.Controls.Add(this.m_wizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ImportWizard";
            this.Text = "ImportWizard";
            this.ResumeLayout(false);

        }
    }
}
