/*
 * Shows a modal, themed wizard that collects export options for a map and picks an output file.
 * The constructor builds one SettingsInfo from the add-in, map reader, export settings and format,
 * and every page gets that same instance, so choices made on one page are visible to the others
 * and to the caller. Finishing the wizard uses the preset Path, or asks for one through a reusable
 * save dialog. It then moves to the progress page if one exists, or else closes with OK.
 * Cancelling asks for confirmation first, and disposing the form releases the reader, the dialog
 * and the settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.AddIn;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.UI.Wizard.ExportPages;
using Elnerex.UI.Controls;
using Elnerex.UI.Controls.Wizard;



namespace Elnerex.MmExcel.UI
{
    /// <summary>
    /// DalnoRix Excel export wizard
    /// </summary>
    internal class ExportWizard : Elnerex.UI.Controls.ThinForm
    {
        /// <summary>
        /// Holds per-element on/off flags, all true by default, plus property, icon-group and
        /// tag-group lists that start empty; GetMapInfo fills only the three lists and
        /// TasksCostsVisible, so the other flags keep their defaults unless someone sets them.
        /// </summary>
        internal class MapInfo
        {
            internal bool FloatingTopics { get; set; } = true;
            internal bool Callouts { get; set; } = true;
            internal bool Relationships { get; set; } = true;
            internal bool Notes { get; set; } = true;
            internal bool Hyperlinks { get; set; } = true;
            internal bool Comments { get; set; } = true;
            internal bool Numbering { get; set; } = true;
            internal bool TaskPriority { get; set; } = true;
            internal bool TaskProrgess { get; set; } = true;
            internal bool TaskMilestone { get; set; } = true;
            internal bool TaskResources { get; set; } = true;
            internal bool TaskStartDate { get; set; } = true;
            internal bool TaskDueDate { get; set; } = true;
            internal bool TaskDuration { get; set; } = true;
            internal bool TaskEffort { get; set; } = true;
            internal bool TaskDependency { get; set; } = true;
            internal bool TaskCosts { get; set; } = true;
            internal IEnumerable<TopicData.Property> Properties { get; set; } = new List<TopicData.Property>();
            internal IEnumerable<MarkersGroup> IconsGroups { get; set; } = new List<MarkersGroup>();
            internal IEnumerable<MarkersGroup> TagsGroups { get; set; } = new List<MarkersGroup>();

            internal bool TasksCostsVisible { get; set; } = true;
        }
        /// <summary>
        /// One shared instance is handed to every page, so it acts as the common state between
        /// pages and the caller.
        /// </summary>
        internal class SettingsInfo
        {
            private MapInfo m_mapInfo = null;
            internal ILogger Logger { get; set; }
            internal IMapReader Reader { get; set; }
            internal IFeedbackManager FeedbackManager { get; set; }
            internal MapInfo MapInfo => GetMapInfo();
            internal bool SelectedBranchesOnly { get; set; } = false;
            internal ExportFormat Format { get; set; }
            internal ExportWizardMode Mode { get; set; }
            /// <summary>
            /// An empty Path means no destination yet, which makes OnExportWizard show the save
            /// dialog.
            /// </summary>
            internal string Path { get; set; } = string.Empty;
            internal bool IsCanceled { get; set; } = false;
            internal bool IsSucceeded { get; set; } = false;
            internal ExportSettings ExportSettings { get; set; } = null;

            /// <summary>
            /// Builds MapInfo on first access only and caches it; Reader and ExportSettings must
            /// already be set, and later changes to them or to SelectedBranchesOnly are not
            /// reflected because ToList materializes each query once.
            /// </summary>
            private MapInfo GetMapInfo()
            {
                if (m_mapInfo == null)
                {
                    m_mapInfo = new MapInfo
                    {
                        Properties = DataUtils.GetRequestedProperties(Reader, ExportSettings, SelectedBranchesOnly).ToList(),
                        IconsGroups = DataUtils.GetRequestedIconsGroups(Reader, ExportSettings, SelectedBranchesOnly).ToList(),
                        TagsGroups = DataUtils.GetRequestedTagsGroups(Reader, ExportSettings, SelectedBranchesOnly).ToList(),
                        TasksCostsVisible = Reader.TasksCostsVisible,
                    };
                }
                return m_mapInfo;
            }
        }

        /// <summary>
        /// Refers to the same reader as Settings.Reader; both references are disposed with the
        /// form.
        /// </summary>
        private IMapReader m_mapReader;
        private System.ComponentModel.IContainer components;
        private Elnerex.UI.Controls.Wizard.Wizard m_wizard;

        internal string InitFolder { get; set; } = string.Empty;

        /// <summary>
        /// A null or empty path is stored as an empty string, so the user is asked for a file when
        /// finishing.
        /// </summary>
        internal ExportWizard(
            ExcelAddIn addIn,
            IMapReader mapReader,
            ExportSettings settings,
            ExportFormat format,
            bool selectedBranchesOnly = false,
            string path = null)
        {
            AddIn = addIn;
            m_mapReader = mapReader;

            Settings = new SettingsInfo
            {
                Logger = AddIn.Logger,
                Reader = m_mapReader,
                FeedbackManager = AddIn.FeedbackManager,
                SelectedBranchesOnly = selectedBranchesOnly,
                Format = format,
                Path = string.IsNullOrEmpty(path) ? string.Empty : path,
                ExportSettings = settings
            };

            // Order matters: InitializeComponent creates m_wizard, which the theme and the pages
            // then configure, and Settings must exist before the pages are created because each
            // page receives it.
            InitializeComponent();
            InitializeTheme();
            InitializePages();
        }

        internal ExcelAddIn AddIn { get; }
        internal SettingsInfo Settings
        {
            get; private set;
        }

        /// <summary>
        /// Created lazily by ShowSelectFileDialog and reused, so filters and title are set once; it
        /// is discarded after a failure.
        /// </summary>
        internal Elnerex.AddInLibrary.Data.FileDialog FileSaveDialog
        {
            get; private set;
        }
        internal Elnerex.AddInLibrary.InteractiveExportFilter ExportFilter { get; set; }

        /// <summary>
        /// Sets DialogResult before Close so a ShowDialog caller sees OK on success and Cancel
        /// otherwise.
        /// </summary>
        internal void CloseWizard(bool isSucceeded = true)
        {
            DialogResult = isSucceeded ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        #region private
        private void OnCancelWizard(object sender, EventArgs e)
        {
            // Uses the same format-based title as the wizard header; an answer of Yes closes with
            // Cancel.
            if (Notifications.QuestionBox(string.Format(Properties.Resources.ExportWizard_CancelConfirmation_Format, GetWizardTitle()), Properties.Resources.ExcelExportDisplayName, this) == DialogResult.Yes)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                // Resetting to None keeps the modal form open after the user answers No.
                DialogResult = DialogResult.None;
            }
        }

        private void OnExportWizard(object sender, EventArgs e)
        {
            // Short-circuits: a preset Path skips the dialog; a declined or failed dialog leaves
            // the wizard on its current page.
            if ((!string.IsNullOrEmpty(Settings.Path) || ShowSelectFileDialog()) == true)
            {
                // When a progress page exists, the form stays open and switches to it instead of
                // closing.
                var progressPage = m_wizard.FlatListPages
                    .FirstOrDefault(p => p is Elnerex.MmExcel.UI.Wizard.ExportPages.ProgressPage);
                if (progressPage != null)
                {
                    m_wizard.SwitchToPage(progressPage);
                    return;
                }
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        /// <summary>
        /// Header colours reuse the selector colours; fonts are set only when a form is given, from
        /// the system caption family at 16 points and the form's own font.
        /// </summary>
        private static Theme BuildTheme(Form parentWizardForm)
        {
            var theme = new Theme();
            var selectorTextColor = Color.White;
            var selectorBackgroundColor = Color.FromArgb(33,115,70);
            var selectorHoverTextColor = Color.White;
            var selectorHoverBackgroundColor = Color.FromArgb(14,92,47);
            var paneBackgroundColor = Color.White;

            theme.SelectorTextColor = selectorTextColor;
            theme.SelectorBackgroundColor = selectorBackgroundColor;
            theme.SelectorHoverTextColor = selectorHoverTextColor;
            theme.SelectorHoverBackgroundColor = selectorHoverBackgroundColor;
            theme.HeaderTextColor = selectorTextColor;
            theme.HeaderBackgroundColor = selectorBackgroundColor;
            theme.PaneBackgroundColor = paneBackgroundColor;

            if (parentWizardForm != null)
            {
                theme.HeaderFont = new Font(SystemFonts.CaptionFont.FontFamily, 16);
                theme.SelectorFont = parentWizardForm.Font;
                theme.SelectorBoldFont = new Font(parentWizardForm.Font, FontStyle.Bold);
            }

            return theme;
        }

        private void InitializeTheme()
        {
            // Replaces the placeholder theme from InitializeComponent, whose values are all null.
            m_wizard.Theme = BuildTheme(this);
        }

        /// <summary>
        /// Налаштування сторінок візарда
        /// </summary>
        private void InitializePages()
        {
            AssetsManager.InitRibbonScale(AddIn.Application);

            // Layout of the wizard and its navigator is suspended while all pages are added and
            // resumed when the using block ends.
            using (new Elnerex.UI.RAIIGuard(
                beforeAct: () =>
                {
                    m_wizard.SuspendLayout();
                    m_wizard.Navigator.SuspendLayout();
                },
                afterAct: () =>
                {
                    m_wizard.ResumeLayout();
                    m_wizard.Navigator.ResumeLayout();
                }))
            {
                // Makes the wizard's cancel button the form's cancel button, so the Esc key
                // reaches it.
                CancelButton = m_wizard.CancelButton;
                m_wizard.Title = GetWizardTitle();
                m_wizard.FinishButton.Text = Properties.Resources.ExportWizard_ExportButton;

                // Every page gets the same Settings object, not a copy.
                var exportTypePage = new ExportTypePage { Settings = Settings };

                var layoutPage = new LayoutPage { Settings = Settings };
                var headerPage = new HeaderPage { Settings = Settings };
                var taskInfoPage = new TaskInfoPage { Settings = Settings };
                var formattingPage = new FormattingPage { Settings = Settings };
                var propertiesPage = new PropertiesPage { Settings = Settings };
                var iconsPage = new IconsPage { Settings = Settings };
                var tagsPage = new TagsPage { Settings = Settings };
                var mapElementsPage = new MapElementsPage { Settings = Settings };
                var contentOrderPage = new ContentOrderPage { Settings = Settings };

                var progressPage = new ProgressPage { Settings = Settings };

                var contentSection = new ContentSection();
                var styleSection = new StyleSection();

                exportTypePage.SelectorIndent = 1;

                contentSection.AddPage(iconsPage);
                contentSection.AddPage(tagsPage);
                contentSection.AddPage(taskInfoPage);
                contentSection.AddPage(propertiesPage);
                contentSection.AddPage(mapElementsPage);
                contentSection.AddPage(contentOrderPage);

                styleSection.AddPage(layoutPage);
                // The formatting page is added only when it reports support, so the style section
                // may hold just the layout and header pages.
                if (formattingPage.IsSupported)
                    styleSection.AddPage(formattingPage);
                styleSection.AddPage(headerPage);



                m_wizard.AddPage(exportTypePage, false);
                m_wizard.AddPage(contentSection, false);
                m_wizard.AddPage(styleSection, false);
                // Only the progress page is added with true; OnExportWizard later finds it through
                // FlatListPages.
                m_wizard.AddPage(progressPage, true);
            }
        }

        /// <summary>
        /// Formats other than Excel and CSV get an empty title, which also appears in the cancel
        /// confirmation text.
        /// </summary>
        private string GetWizardTitle()
        {
            string title = string.Empty;
            switch (Settings.Format)
            {
                case ExportFormat.Excel:
                    title = Properties.Resources.ExportWizard_ExcelExportTitle;
                    break;
                case ExportFormat.CSV:
                    title = Properties.Resources.ExportWizard_CSVExportTitle;
                    break;
                default:
                    break;
            }
            return title;
        }
        /// <summary>
        /// Returns true only after the user confirms and Settings.Path is stored; dismissal or any
        /// exception returns false.
        /// </summary>
        private bool ShowSelectFileDialog()
        {
            bool result = true;
            try
            {
                string exportFormatExtension = DataUtils.GetExportFormatFileExtension(Settings.Format);
                if (FileSaveDialog == null)
                {
                    FileSaveDialog = AddIn.Application.GetFileDialog(Elnerex.AddInLibrary.Data.FileDialogType.Save);
                    FileSaveDialog.Reset();
                    FileSaveDialog.DeleteAllFilters();
                    // The filter pattern is normalized, so "xlsx" becomes "*.xlsx" while "*.csv"
                    // stays as it is.
                    FileSaveDialog.AddFilter(Properties.Resources.ExcelExportFilterCaption, exportFormatExtension.StartsWith("*.") ? exportFormatExtension : ("*." + exportFormatExtension));
                    FileSaveDialog.Title = Properties.Resources.ExportTitle;
                }

                // set default export file name
                string defaultMapName = $"{System.IO.Path.ChangeExtension(GetMapName(), exportFormatExtension)}";
                // Folder priority: the folder remembered from the last local save, then the map's
                // Path, then its hyperlink base; remote maps with nothing remembered get no
                // folder, so only the file name is proposed.
                string initFolder = string.Empty;
                if (string.IsNullOrEmpty(InitFolder))
                {
                    if (m_mapReader?.RemoteDocument != true)
                    {
                        initFolder = m_mapReader?.Path ?? string.Empty;
                        if (string.IsNullOrEmpty(initFolder))
                        {
                            initFolder = m_mapReader?.CurrentHyperlinkBase ?? string.Empty;
                        }
                    }
                }
                else
                {
                    initFolder = InitFolder;
                }

                // Combine with an empty folder yields just the name; with folder Maps and map name
                // Plan and extension xlsx the proposal is Maps\Plan.xlsx, and a map named v1.2
                // becomes v1.xlsx because ChangeExtension replaces the text after the last dot.
                FileSaveDialog.InitialFileName = System.IO.Path.Combine(initFolder, defaultMapName);

                // A nonzero result from Show means the user confirmed a file.
                result = FileSaveDialog.Show() != 0;
                if (result == true)
                {
                    Settings.Path = FileSaveDialog.SelectedItem.FileName;

                    // NOTE: для випадку, коли зберігання карти виконується на remote-місце, initFolder не заповнюється для наступних діалогів збереження
                    // для такої карти, через відсутність у неї iLocalFileName
                    // тому визначаємо й зберігаємо останню теку, в якій був збережений тільки локальний файл
                    if (!FileSaveDialog.IsRemotePlace)
                    {
                        InitFolder = System.IO.Path.GetDirectoryName(FileSaveDialog.SelectedItem.FileName);
                    }
                }
            }
            catch (Exception e)
            {
                string msg = "Error of showing Save As File Dialog.";
                AddIn.Logger?.LogException(e, msg + " Non critical error, execution continues.");

                // The dialog is dropped after an error so the next call builds a fresh one, and
                // false keeps the export from proceeding.
                FileSaveDialog?.Dispose();
                FileSaveDialog = null;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// With selected branches only, the name is the text of the first selected root topic,
        /// otherwise the map name; invalid path characters are then removed, and an empty string
        /// results when neither is available.
        /// </summary>
        private string GetMapName()
        {
            string fileName = string.Empty;
            if (Settings.SelectedBranchesOnly && m_mapReader != null)
            {
                // The collection disposes the requested topic readers when the block ends.
                using (var roots = new DisposableCollection<ITopicReader>(DataUtils.RequestSelectedTopicBranches(m_mapReader)))
                {
                    fileName = roots.FirstOrDefault()?.Text ?? string.Empty;
                }
            }
            else
            {
                fileName = m_mapReader?.Name ?? string.Empty;
            }
            fileName = FileUtilities.RemoveInvalidPathSymbols(fileName);
            return fileName;
        }

        /// <summary>
        /// Disposes the reader reached through Settings and clears Settings, only on an explicit
        /// dispose.
        /// </summary>
        private void DisposeSettings(bool disposing)
        {
            if (disposing)
            {
                Settings?.Reader?.Dispose();
                Settings = null;
            }
        }
        #endregion

        #region Form overrides

        /// <summary>
        /// After disposal Settings is null, so callers must read Path and the other results before
        /// disposing the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();

                m_mapReader?.Dispose();
                m_mapReader = null;

                FileSaveDialog?.Dispose();
                FileSaveDialog = null;
            }

            DisposeSettings(disposing);
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Wires FinishWizard to OnExportWizard and CancelWizard to OnCancelWizard; the null theme
        /// built here is replaced in InitializeTheme.
        /// </summary>
        private void InitializeComponent()
        {
            Elnerex.UI.Controls.Wizard.Theme theme1 = new Elnerex.UI.Controls.Wizard.Theme();
            this.m_wizard = new Elnerex.UI.Controls.Wizard.Wizard();
            this.SuspendLayout();
            // 
            // m_wizard
            // 
            this.m_wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wizard.DragParentForm = true;
            this.m_wizard.Location = new System.Drawing.Point(0, 0);
            this.m_wizard.Name = "m_wizard";
            this.m_wizard.Size = new System.Drawing.Size(770, 607);
            this.m_wizard.TabIndex = 0;
            theme1.HeaderBackgroundColor = null;
            theme1.HeaderFont = null;
            theme1.HeaderTextColor = null;
            theme1.PaneBackgroundColor = null;
            theme1.SelectorBackgroundColor = null;
            theme1.SelectorBoldFont = null;
            theme1.SelectorFont = null;
            theme1.SelectorHoverBackgroundColor = null;
            theme1.SelectorHoverTextColor = null;
            theme1.SelectorTextColor = null;
            this.m_wizard.Theme = theme1;
            this.m_wizard.FinishWizard += new System.EventHandler(this.OnExportWizard);
            this.m_wizard.CancelWizard += new System.EventHandler(this.OnCancelWizard);
            // 
            // ExportWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(770, 607);
            this.Controls.Add(this.m_wizard);
            this.MinimumSize = new System.Drawing.Size(740, 560);
            this.Name = "ExportWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
