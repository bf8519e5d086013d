/*
 * Hosts a themed wizard form that collects settings for exporting a map to a .docx or .docm file.
 * The constructor builds a single SettingsInfo that every page shares, then creates the wizard
 * control, applies the theme and registers the pages. When the form is shown, it jumps to the
 * template style page if the chosen template file is gone. Finishing asks for an output path
 * through the host application's save dialog if none is set, then switches to the progress page or
 * closes with OK. Disposal releases the map reader, the save dialog and the settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.UI.Controls;
using Elnerex.UI.Controls.Wizard;
using UiTheme=Elnerex.UI.Controls.Wizard.Theme;
using FileDialog=Elnerex.AddInLibrary.Data.FileDialog;

namespace Elnerex.MmWordAddIn.UI
{
    internal class ExportWizard : ThinForm
    {
        internal EventHandler TemplateChanged;

        /// <summary>
        /// Base name for the suggested output file when there is no map reader;
        /// Path.ChangeExtension turns it into "Map1.docx" or "Map1.docm".
        /// </summary>
        private const string c_defaultMapName = "Map1";
        /// <summary>
        /// The same reader instance is also stored in Settings.Reader, so the pages read the map
        /// through it.
        /// </summary>
        private IMapReader m_mapReader;
        private IContainer components = null;

        private Elnerex.UI.Controls.Wizard.Wizard m_wizard;

        internal WordAddIn AddIn { get; }

        /// <summary>
        /// One instance is handed to every page, and the pages and this form exchange all state
        /// through it; it is set to null when the form is disposed.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings { get; private set; }

        /// <summary>
        /// Created on the first call to ShowSelectFileDialog and reused after that; it is disposed
        /// and cleared after an error so the next call builds a new one.
        /// </summary>
        internal FileDialog FileSaveDialog { get; private set; }

        /// <summary>
        /// Folder of the last local save; when non-empty, it replaces the map's own folder in the
        /// suggested file name.
        /// </summary>
        internal string InitFolder { get; set; } = string.Empty;

        internal ExportWizard(WordAddIn addIn, IMapReader mapReader, ExportSettings settings, bool selectedBranches, string path = null)
        {
            AddIn = addIn;
            m_mapReader = mapReader;
            Settings = new ExportWizard.SettingsInfo()
            {
              Logger = AddIn.Logger,
              Reader = m_mapReader,
              FeedbackManager = AddIn.FeedbackManager,
              ExportSettings = settings,
              SelectedBranchesOnly = selectedBranches
            };
            // A null path is stored as empty, and an empty OutputPath makes OnExportWizard ask for
            // a file before exporting.
            if (string.IsNullOrEmpty(path))
              Settings.OutputPath = string.Empty;
            else
              Settings.OutputPath = path;
            // The order matters: Settings must exist before the pages are built, and
            // InitializeComponent creates m_wizard, which the theme and page setup both use.
            InitializeComponent();
            InitializeTheme();
            InitializePages();
        }

        /// <summary>
        /// Closes with OK or Cancel without the confirmation question that OnCancelWizard asks.
        /// </summary>
        internal void CloseWizard(bool isSucceeded = true)
        {
            DialogResult = isSucceeded ? DialogResult.OK : DialogResult.Cancel;
            this.Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Runs once the form is visible, so a missing template file takes the user straight to
            // the page where it can be replaced.
            CheckSettings();
        }

        private void OnCancelWizard(object sender, EventArgs e)
        {
            // Closes only on a Yes answer; resetting DialogResult to None keeps a modally shown
            // form open.
            if (Notifications.QuestionBox(string.Format(Resources.ExportWizard_CancelConfirmation_Format, GetWizardTitle()), Resources.DisplayName, this) == DialogResult.Yes)
            {
                DialogResult = DialogResult.Cancel;
                this.Close();
            }
            else
                DialogResult = DialogResult.None;
        }

        private void OnExportWizard(object sender, EventArgs e)
        {
            // With no output path, a cancelled save dialog or one that failed returns here, and
            // the wizard stays on its current page.
            if (string.IsNullOrEmpty(Settings.OutputPath) && !ShowSelectFileDialog())
                return;
            Elnerex.UI.Controls.Wizard.Page page = Enumerable.FirstOrDefault<Elnerex.UI.Controls.Wizard.Page>(m_wizard.FlatListPages, (p => p is Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ProgressPage));
            if (page != null)
                m_wizard.SwitchToPage(page);
            else
            {
                // Without a progress page, nothing in this method starts the export, and the form
                // just closes with OK.
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private static UiTheme BuildTheme(System.Windows.Forms.Form parentWizardForm)
        {
            UiTheme theme = new UiTheme();
            Color color1 = Color.White;
            // The selector and the header both use white text (color1) on this blue (color2).
            Color color2 = Color.FromArgb(2, 87, 172);
            Color color3 = Color.White;
            // The hover background is black with alpha 102 of 255, a translucent shade over the
            // blue selector.
            Color color4 = Color.FromArgb(102, 0, 0, 0);
            Color color5 = Color.White;
            theme.SelectorTextColor = new Color?(color1);
            theme.SelectorBackgroundColor = new Color?(color2);
            theme.SelectorHoverTextColor = new Color?(color3);
            theme.SelectorHoverBackgroundColor = new Color?(color4);
            theme.HeaderTextColor = new Color?(color1);
            theme.HeaderBackgroundColor = new Color?(color2);
            theme.PaneBackgroundColor = new Color?(color5);
            // Fonts are set only when a form is given; the selector fonts follow that form's font,
            // with a bold variant for emphasis.
            if (parentWizardForm != null)
            {
                // Header uses the system caption font family at 16 points, independent of the
                // form's font.
                theme.HeaderFont = new Font(SystemFonts.CaptionFont.FontFamily, 16f);
                theme.SelectorFont = parentWizardForm.Font;
                theme.SelectorBoldFont = new Font(parentWizardForm.Font, FontStyle.Bold);
            }
            return theme;
        }

        private void InitializeTheme()
        {
            m_wizard.Theme = BuildTheme(this);
        }

        private void InitializePages()
        {
            AssetsManager.InitRibbonScale(this.AddIn.Application);
            // The first action suspends layout of the wizard and its navigator now, and the second
            // resumes both when the using block ends, so adding pages does not re-layout each
            // time.
            using (new RAIIGuard(new Action(() =>
            {
              m_wizard.SuspendLayout();
              m_wizard.Navigator.SuspendLayout();
            }), new Action(() =>
            {
              m_wizard.ResumeLayout();
              m_wizard.Navigator.ResumeLayout();
            })))
            {
              m_wizard.Selector.ItemsPadding = new Padding(1, 5, 1, 5);
              // Makes Esc press the wizard's own cancel button.
              base.CancelButton = m_wizard.CancelButton;
              m_wizard.Title = this.GetWizardTitle();
              m_wizard.FinishButton.Text = Resources.ExportWizard_FinishButton;
              // Every page gets the same Settings; DocumentFormattingPage takes it with this form
              // through its constructor, and TemplateStylePage also receives the add-in.
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ExportTypePage exportTypePage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ExportTypePage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TopicsPage topicsPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TopicsPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.IconsPage iconsPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.IconsPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TagsPage tagsPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TagsPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TaskInfoPage taskInfoPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TaskInfoPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.PropertiesPage propertiesPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.PropertiesPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.MapElementsPage mapElementsPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.MapElementsPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.AdditionalContentPage additionalContentPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.AdditionalContentPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ContentOrderPage contentOrderPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ContentOrderPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TopicLayoutPage topicLayoutPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TopicLayoutPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.IconsStylePage iconsStylePage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.IconsStylePage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.DocumentFormattingPage formattingPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.DocumentFormattingPage(this, Settings);
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TemplateStylePage templateStylePage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TemplateStylePage(this.AddIn) { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ProgressPage progressPage = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ProgressPage() { Settings = Settings };
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ContentSection contentSection = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.ContentSection();
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.OrderSection orderSection = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.OrderSection();
              Elnerex.MmWordAddIn.UI.Wizard.ExportPages.StyleSection styleSection = new Elnerex.MmWordAddIn.UI.Wizard.ExportPages.StyleSection();
              // Only the export type page gets a selector indent here.
              exportTypePage.SelectorIndent = 1;
              contentSection.AddPage(topicsPage);
              contentSection.AddPage(iconsPage);
              contentSection.AddPage(tagsPage);
              contentSection.AddPage(taskInfoPage);
              contentSection.AddPage(propertiesPage);
              contentSection.AddPage(mapElementsPage);
              contentSection.AddPage(additionalContentPage);
              orderSection.AddPage(contentOrderPage);
              styleSection.AddPage(topicLayoutPage);
              styleSection.AddPage(iconsStylePage);
              styleSection.AddPage(formattingPage);
              styleSection.AddPage(templateStylePage);
              // Top-level order is export type, content, order, style, then progress; only the
              // progress page is added with true.
              m_wizard.AddPage(exportTypePage, false);
              m_wizard.AddPage(contentSection, false);
              m_wizard.AddPage(orderSection, false);
              m_wizard.AddPage(styleSection, false);
              m_wizard.AddPage(progressPage, true);
            }
        }

        private string GetWizardTitle()
        {
            return Resources.ExportWizard_Title;
        }

        /// <summary>
        /// Returns true only when the user confirms a file, which is then stored in
        /// Settings.OutputPath; cancel or any exception returns false.
        /// </summary>
        private bool ShowSelectFileDialog()
        {
            bool flag = true;
            try
            {
                ExportSettings.TemplateStyleInfo templateStyle = Settings.ExportSettings.TemplateStyle;
                // .docm is offered only when a template file is used instead of the map style and
                // that file contains macros.
                bool withMacros = !templateStyle.UseMapStyle && !string.IsNullOrEmpty(templateStyle.TemplateFilePath) && MmWordAddIn.Core.AsposeUtils.HasMacros(templateStyle.TemplateFilePath);
                string extension = withMacros ? "docm" : "docx";
                if (FileSaveDialog == null)
                    FileSaveDialog = AddIn.Application.GetFileDialog(FileDialogType.FileSave);
                // Reset clears whatever the shared dialog kept from an earlier call before it is
                // set up again.
                FileSaveDialog.Reset();
                FileSaveDialog.Title = Resources.ExportTitle;
                List<string> list = new List<string>() { "docx" };
                if (withMacros)
                    list.Add("docm");
                // Leaves only the docx filter, plus docm for a macro template.
                FileSaveDialog.DeleteFiltersExcept(list);
                string str = m_mapReader?.FullName ?? c_defaultMapName;
                string fileName = Path.ChangeExtension(str, extension);
                // Example: a local map "C:\Maps\Plan.mmap" with no InitFolder suggests
                // "C:\Maps\Plan.docx"; with InitFolder "D:\Out" it suggests "D:\Out\Plan.docx".
                if (string.IsNullOrEmpty(InitFolder))
                {
                    string directoryName = string.Empty;
                    // A remote map keeps only its file name, and so does a missing reader's
                    // "Map1.docx"; both then take their folder from the dialog's default
                    // InitialFileName.
                    if (m_mapReader?.RemoteDocument ?? false)
                        fileName = Path.GetFileName(fileName);
                    else
                        directoryName = Path.GetDirectoryName(fileName);
                    if (string.IsNullOrEmpty(directoryName))
                    {
                        directoryName = Path.GetDirectoryName(FileSaveDialog.InitialFileName);
                        fileName = Path.Combine(directoryName, fileName);
                    }
                }
                else
                {
                    string filename = Path.GetFileName(fileName);
                    fileName = Path.Combine(InitFolder, filename);
                }
                FileSaveDialog.InitialFileName = fileName;
                // A non-zero result from Show means the user confirmed a file.
                flag = FileSaveDialog.Show() != 0;
                if (flag)
                {
                    Settings.OutputPath = FileSaveDialog.SelectedItem.FileName;
                    // Remote places are not remembered, so the next suggestion falls back to the
                    // map's folder or the dialog default.
                    if (!FileSaveDialog.IsRemotePlace)
                        InitFolder = Path.GetDirectoryName(FileSaveDialog.SelectedItem.FileName);
                }
            }
            catch (Exception ex)
            {
                // The error is logged as non-critical, and the dialog is thrown away so a later
                // attempt starts with a fresh one.
                string message = "Error of showing Save As File Dialog.";
                AddIn.Logger?.LogException(ex, message + " Non critical error, execution continues.");
                FileSaveDialog?.Dispose();
                FileSaveDialog = null;
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Disposes the reader held by Settings and drops Settings; it does nothing unless called
        /// with disposing set to true.
        /// </summary>
        private void DisposeSettings(bool disposing)
        {
            if (!disposing)
                return;
            ExportWizard.SettingsInfo settings = Settings;
            if (settings != null)
            {
                IDisposable reader = (IDisposable)settings.Reader;
                reader?.Dispose();
            }
            Settings = (ExportWizard.SettingsInfo)null;
        }

        /// <summary>
        /// Returns early when the map style is used, no template is set, or the template file
        /// exists, so only a set but missing template file leads to a page switch.
        /// </summary>
        private void CheckSettings()
        {
            ExportSettings.TemplateStyleInfo templateStyle = Settings.ExportSettings.TemplateStyle;
            // Example: TemplateFilePath "C:\T\report.dotx" with UseMapStyle false and no such file
            // opens the template style page.
            if (templateStyle.UseMapStyle || string.IsNullOrEmpty(templateStyle.TemplateFilePath) || File.Exists(templateStyle.TemplateFilePath))
              return;
            Elnerex.UI.Controls.Wizard.Page page = Enumerable.FirstOrDefault<Elnerex.UI.Controls.Wizard.Page>(m_wizard.FlatListPages, (p => p is Elnerex.MmWordAddIn.UI.Wizard.ExportPages.TemplateStylePage));
            if (page != null)
              m_wizard.SwitchToPage(page);
        }

        /// <summary>
        /// Releases the designer components, the map reader and the save dialog first, then
        /// Settings and its reader, and calls the base Dispose last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                ((IDisposable)m_mapReader)?.Dispose();
                m_mapReader = (IMapReader)null;
                FileSaveDialog?.Dispose();
                FileSaveDialog = null;
            }
            DisposeSettings(disposing);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the wizard control and wires Finish to OnExportWizard and Cancel to
        /// OnCancelWizard; the all-null theme set here is replaced by BuildTheme in
        /// InitializeTheme.
        /// </summary>
        private void InitializeComponent()
        {
            UiTheme uiTheme = new UiTheme();
            this.m_wizard = new Elnerex.UI.Controls.Wizard.Wizard();
            this.SuspendLayout();
            // 
            // m_wizard
            // 
            this.m_wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_wizard.DragParentForm = true;
            this.m_wizard.Location = new System.Drawing.Point(0, 0);
            this.m_wizard.Name = "m_wizard";
            this.m_wizard.Size = new System.Drawing.Size(768, 605);
            this.m_wizard.TabIndex = 0;
            uiTheme.HeaderBackgroundColor = null;
            uiTheme.HeaderFont = null;
            uiTheme.HeaderTextColor = null;
            uiTheme.PaneBackgroundColor = null;
            uiTheme.SelectorBackgroundColor = null;
            uiTheme.SelectorBoldFont = null;
            uiTheme.SelectorFont = null;
            uiTheme.SelectorHoverBackgroundColor = null;
            uiTheme.SelectorHoverTextColor = null;
            uiTheme.SelectorTextColor = null;
            this.m_wizard.Theme = uiTheme;
            this.m_wizard.FinishWizard += new System.EventHandler(this.OnExportWizard);
            this.m_wizard.CancelWizard += new System.EventHandler(this.OnCancelWizard);
            // 
            // ExportWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(768, 605);
            this.Controls.Add(this.m_wizard);
            this.MinimumSize = new System.Drawing.Size(740, 560);
            this.Name = "ExportWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shared state for the wizard pages: services, the map reader, export options, the output
        /// path and result flags.
        /// </summary>
        internal class SettingsInfo
        {
            private MmWordAddIn.Core.MapInfo m_mapInfo;

            internal ILogger Logger { get; set; }

            internal IMapReader Reader { get; set; }

            internal IFeedbackManager FeedbackManager { get; set; }

            /// <summary>
            /// Built on first read from Reader, ExportSettings and SelectedBranchesOnly, then
            /// cached, so later changes to those inputs are not reflected.
            /// </summary>
            internal MmWordAddIn.Core.MapInfo MapInfo
            {
              get
              {
                return GetMapInfo();
              }
            }

            internal bool SelectedBranchesOnly { get; set; }

            internal ExportWizardMode Mode { get; set; }

            internal bool IsCanceled { get; set; }

            internal bool IsSucceeded { get; set; }

            /// <summary>
            /// Empty means no output file has been chosen yet.
            /// </summary>
            internal string OutputPath { get; set; } = string.Empty;

            internal ExportSettings ExportSettings { get; set; }

            private MmWordAddIn.Core.MapInfo GetMapInfo()
            {
              // Reader and ExportSettings must be set before the first read; a null Reader fails
              // at Reader.TasksCostsVisible.
              if (m_mapInfo == null)
                m_mapInfo = new MmWordAddIn.Core.MapInfo()
                {
                  Properties = MmWordAddIn.Core.DataUtils.GetProperties(Reader, ExportSettings, SelectedBranchesOnly),
                  IconsGroups = MmWordAddIn.Core.DataUtils.GetIconsGroups(Reader, ExportSettings, SelectedBranchesOnly),
                  TagsGroups = MmWordAddIn.Core.DataUtils.GetTagsGroups(Reader, ExportSettings, SelectedBranchesOnly),
                  TasksCostsVisible = Reader.TasksCostsVisible 
                };
              return m_mapInfo;
            }
        }
    }
}
