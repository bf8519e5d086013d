/*
 * Wizard page that edits the document formatting part of the export settings: numbering scheme,
 * list levels for numbering, bullets and indenting, four optional text prefixes, table of contents
 * depth and start page. UpdateData(false) copies the shared ExportWizard.SettingsInfo into the
 * controls, and UpdateData(true) copies them back and switches the wizard to Custom mode. Two
 * flags stop handlers from reacting to changes the page makes itself: one while loading, one while
 * the start page list is rebound. The start page list follows the parent wizard's TemplateChanged
 * event and is written to the settings as soon as the user picks a value.
 */
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.UI.Controls.Wizard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    public class DocumentFormattingPage : Page
    {
        /// <summary>
        /// Order matters: InitializeComponent creates the controls and wires their handlers, and
        /// InitializeResources then fills the combo boxes and hooks the wizard's template event. A
        /// null parentWizard is accepted; the start page combo box is then filled once and never
        /// refreshed.
        /// </summary>
        internal DocumentFormattingPage(ExportWizard parentWizard, ExportWizard.SettingsInfo settingsInfo)
        {
            Settings = settingsInfo;
            m_parentWizard = parentWizard;

            InitializeComponent();
            InitializeResources();

            // AutoScroll is turned off while the bullet row is hidden and then set back to its
            // earlier value. This keeps the panel from reacting to layout changes in between.
            bool autoscroll = m_contentPanel.AutoScroll;
            using (RAIIGuard contentPanelLayout =
                new RAIIGuard(() => m_contentPanel.AutoScroll = false, () => m_contentPanel.AutoScroll = autoscroll))
            {
                // The bullet level row is hidden and disabled for good, yet it is still filled and
                // its value is still saved. Its Visible flag also steers the cascade in
                // OnNumberUntilComboBoxSelectedValueChanged.
                m_bulletUntilComboBox.Enabled = false;
                m_bulletUntilLabel.Enabled = false;
                m_bulletUntilComboBox.Visible = false;
                m_bulletUntilLabel.Visible = false;
            }
        }

        public override string Title
        {
            get { return Resources.PageDocumentFormatting_Title; }
        }

        internal ExportWizard.SettingsInfo Settings { get; }

        #region Page

        /// <summary>
        /// With save true, controls are copied into the settings; with save false, settings are
        /// copied into the controls.
        /// </summary>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);
            ExportSettings exportSettings = Settings.ExportSettings;

            if (save)
            {
                // Any save from this page marks the whole export as a custom setup, even when
                // nothing was changed.
                Settings.Mode = ExportWizardMode.Custom;

                // The first checked radio button wins, tested in the order template, map, custom.
                // If none is checked, the scheme is None.
                exportSettings.DocumentFormatting.NumberingScheme = m_useTemplateNumberingBox.Checked
                    ? DocumentNumbering.TemplateNumbering
                    : (m_useMapNumberingBox.Checked
                        ? DocumentNumbering.MapNumbering
                        : (m_useCustomNumberingBox.Checked
                            ? DocumentNumbering.CustomNumbering
                            : DocumentNumbering.None));
                // These casts assume each list combo box has a selection. That holds once
                // PopulateListLevelsComboBox has bound it.
                exportSettings.DocumentFormatting.NumberingLevel = (ListLevel) m_numberUntilComboBox.SelectedValue;
                exportSettings.DocumentFormatting.BullettLevel = (ListLevel) m_bulletUntilComboBox.SelectedValue;
                exportSettings.DocumentFormatting.IndentLevel = (ListLevel) m_indentUntilComboBox.SelectedValue;
                // A prefix counts as included only if its box is checked and its text is not
                // empty. A checked box with a cleared edit saves as not included.
                exportSettings.DocumentFormatting.IncludeRelationshipPrefix =
                    GetIncludeState(m_prefixRelationshipBox, m_prefixRelationshipEdit);
                // If the text still equals the resource default, an empty string is stored. On
                // load, an empty stored prefix is shown as the current resource default again.
                exportSettings.DocumentFormatting.RelationshipPrefix = GetCustomPrefix(m_prefixRelationshipEdit,
                    Resources.RelationshipPrefix);
                exportSettings.DocumentFormatting.IncludeDependecyPrefix =
                    GetIncludeState(m_prefixDepsBox, m_prefixDepsEdit);
                exportSettings.DocumentFormatting.DependecyPrefix = GetCustomPrefix(m_prefixDepsEdit,
                    Resources.DependencyPrefix);
                exportSettings.DocumentFormatting.IncludeLinkPrefix =
                    GetIncludeState(m_prefixLinksBox, m_prefixLinksEdit);
                exportSettings.DocumentFormatting.LinkPrefix = GetCustomPrefix(m_prefixLinksEdit, Resources.LinkPrefix);
                exportSettings.DocumentFormatting.IncludeCalloutPrefix =
                    GetIncludeState(m_prefixCalloutsBox, m_prefixCalloutsEdit);
                exportSettings.DocumentFormatting.CalloutPrefix =
                    GetCustomPrefix(m_prefixCalloutsEdit, Resources.CalloutPrefix);
                exportSettings.DocumentFormatting.TocLevel = (ListLevel) m_tocComboBox.SelectedValue;
exportSettings.DocumentFormatting.StartPage = (StartPage) m_startPageComboBox.SelectedValue;
            }
            else
            {
                // While m_updatingData is set, CheckedChanged events caused by the assignments
                // below skip UpdatePrefixControls and UpdateNumberingControls. Both are called
                // once after the guard ends, so the enabled states are worked out from the final
                // values.
                using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);
                    // Each radio button is set from its own comparison. A scheme value matching
                    // none of the four leaves all of them unchecked.
                    m_useTemplateNumberingBox.Checked = exportSettings.DocumentFormatting.NumberingScheme ==
                                                        DocumentNumbering.TemplateNumbering;
                    m_useMapNumberingBox.Checked = exportSettings.DocumentFormatting.NumberingScheme ==
                                                   DocumentNumbering.MapNumbering;
                    m_dontUseNumberingBox.Checked = exportSettings.DocumentFormatting.NumberingScheme ==
                                                    DocumentNumbering.None;
                    m_useCustomNumberingBox.Checked = exportSettings.DocumentFormatting.NumberingScheme ==
                                                      DocumentNumbering.CustomNumbering;
                    m_numberUntilComboBox.SelectedValue = exportSettings.DocumentFormatting.NumberingLevel;
                    m_bulletUntilComboBox.SelectedValue = exportSettings.DocumentFormatting.BullettLevel;
                    m_indentUntilComboBox.SelectedValue = exportSettings.DocumentFormatting.IndentLevel;
                    m_prefixRelationshipBox.Checked = exportSettings.DocumentFormatting.IncludeRelationshipPrefix;

                    m_prefixRelationshipEdit.Text = string.IsNullOrEmpty(exportSettings.DocumentFormatting.RelationshipPrefix)
                        ? Resources.RelationshipPrefix
                        : exportSettings.DocumentFormatting.RelationshipPrefix;
                    m_prefixDepsBox.Checked = exportSettings.DocumentFormatting.IncludeDependecyPrefix;

                    m_prefixDepsEdit.Text = string.IsNullOrEmpty(exportSettings.DocumentFormatting.DependecyPrefix)
                        ? Resources.DependencyPrefix
                        : exportSettings.DocumentFormatting.DependecyPrefix;
                    m_prefixLinksBox.Checked = exportSettings.DocumentFormatting.IncludeLinkPrefix;
                    m_prefixLinksEdit.Text = string.IsNullOrEmpty(exportSettings.DocumentFormatting.LinkPrefix)
                        ? Resources.LinkPrefix
                        : exportSettings.DocumentFormatting.LinkPrefix;

                    m_prefixCalloutsBox.Checked = exportSettings.DocumentFormatting.IncludeCalloutPrefix;

                    m_prefixCalloutsEdit.Text = string.IsNullOrEmpty(exportSettings.DocumentFormatting.CalloutPrefix)
                        ? Resources.CalloutPrefix
                        : exportSettings.DocumentFormatting.CalloutPrefix;

                    m_tocComboBox.SelectedValue = exportSettings.DocumentFormatting.TocLevel;
m_startPageComboBox.SelectedValue = exportSettings.DocumentFormatting.StartPage;
                }

                // These must run after the guard has cleared m_updatingData, or they would do
                // nothing.
                UpdatePrefixControls();
                UpdateNumberingControls();
            }
        }

        private void OnPrefixClicked(object sender, EventArgs e)
        {
            UpdatePrefixControls();
        }

        private void OnNumberingChanged(object sender, EventArgs e)
        {
            UpdateNumberingControls();
        }

        /// <summary>
        /// Each prefix edit is enabled only while its checkbox is checked. The text is kept when
        /// the edit is disabled.
        /// </summary>
        private void UpdatePrefixControls()
        {
            if (!m_updatingData)
            {
                m_prefixRelationshipEdit.Enabled = m_prefixRelationshipBox.Checked;
                m_prefixDepsEdit.Enabled = m_prefixDepsBox.Checked;
                m_prefixLinksEdit.Enabled = m_prefixLinksBox.Checked;
                m_prefixCalloutsEdit.Enabled = m_prefixCalloutsBox.Checked;
            }
        }

        /// <summary>
        /// The number and indent level controls are enabled only for custom numbering. The hidden
        /// bullet row is left alone.
        /// </summary>
        private void UpdateNumberingControls()
        {
            if (!m_updatingData)
            {
                bool visible = m_useCustomNumberingBox.Checked;
                m_numberUntilComboBox.Enabled = visible;
                m_indentUntilComboBox.Enabled = visible;
                m_numberUntilLabel.Enabled = visible;
                m_indentUntilLabel.Enabled = visible;
            }
        }

        /// <summary>
        /// Keeps the bullet list starting one level below the chosen numbering level. It does
        /// nothing until the bullet combo box has a selection, which is the case while
        /// InitializeResources fills the number combo box first.
        /// </summary>
        private void OnNumberUntilComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            ListLevel? selectedBulletLevel = (ListLevel?) m_bulletUntilComboBox.SelectedValue;

            if (selectedBulletLevel != null)
            {
                ListLevel time = (ListLevel) m_numberUntilComboBox.SelectedValue;
                ListLevel value = (ListLevel) selectedBulletLevel;

                // Example: numbering Level3 gives a first bullet level of Level4, and a bullet
                // choice of Level2 is raised to Level4. A NoLevel choice stays NoLevel. At Level9
                // there is no deeper level, so the list shrinks to NoLevel (if the combo box is
                // visible) or to NoLevel plus Level9.
                if (time < ListLevel.Level9)
                {
                    time += 1;
                    value = (value < time) && (value != ListLevel.NoLevel) ? time : value;
                }
                else
                {
                    time = m_bulletUntilComboBox.Visible ? ListLevel.NoLevel : ListLevel.Level9;
                    value = m_bulletUntilComboBox.Visible ? ListLevel.NoLevel : ListLevel.Level9;
                }

                PopulateListLevelsComboBox(m_bulletUntilComboBox, Resources.NoBullets, value, time);
            }
        }

        /// <summary>
        /// Writes straight into the settings, without waiting for UpdateData(true). Changes made
        /// while PopulateStartPageComboBox rebinds the list are skipped, because that method sets
        /// the value itself.
        /// </summary>
        private void OnStartPageComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            if (!m_innerTemplateChanges)
            {
                Settings.ExportSettings.DocumentFormatting.StartPage = (StartPage) m_startPageComboBox.SelectedValue;
            }
        }

        /// <summary>
        /// Decides whether a prefix is included; also see the note above the prefix assignments in
        /// UpdateData.
        /// </summary>
        private bool GetIncludeState(CheckBox checkBox, TextBox textBox)
        {
            return checkBox.Checked && !string.IsNullOrEmpty(textBox.Text);
        }

        /// <summary>
        /// Returns empty when the text matches the default, so a prefix left at its default follows
        /// the resource text.
        /// </summary>
        private string GetCustomPrefix(TextBox textBox, string defaultPrefix)
        {
            return textBox.Text == defaultPrefix ? string.Empty : textBox.Text;
        }

        #endregion

        #region Common

        private void InitializeResources()
        {
            // Keeps the designer font size but takes the caption font family from the system.
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
            PopulateTocComboBox();
            // Defaults: numbering to Level3, indenting to Level5. The bullet list starts at Level4
            // with Level9 selected.
            PopulateListLevelsComboBox(m_numberUntilComboBox, Resources.NoNumbering, ListLevel.Level3);
            PopulateListLevelsComboBox(m_bulletUntilComboBox, Resources.NoBullets, ListLevel.Level9, ListLevel.Level4);
            PopulateListLevelsComboBox(m_indentUntilComboBox, Resources.NoIndenting, ListLevel.Level5);
            InitializeStartPageComboBox();
        }

        /// <summary>
        /// The first fill uses the settings' template path as sender, so the extra template entry
        /// shows only if that file exists. The selection handler is attached only after this first
        /// fill, and only when there is a parent wizard to send template changes.
        /// </summary>
        private void InitializeStartPageComboBox()
        {
            OnTemplateChanged(Settings.ExportSettings.TemplateStyle.TemplateFilePath, null);

            if (m_parentWizard != null)
            {
                m_startPageComboBox.Enabled = true;
                m_parentWizard.TemplateChanged += OnTemplateChanged;
                m_startPageComboBox.SelectedValueChanged += OnStartPageComboBoxSelectedValueChanged;
            }
        }
        /// <summary>
        /// The sender is expected to be the template file path. Any other sender, or a path with no
        /// file behind it, gives only the four fixed page entries.
        /// </summary>
        private void OnTemplateChanged(object sender, EventArgs e)
        {
            List<Tuple<StartPage, string>> pageNumbers = new List<Tuple<StartPage, string>>()
            {
                Tuple.Create(StartPage.Page1, string.Format(Resources.PageXFormat, 1)),
                Tuple.Create(StartPage.Page2, string.Format(Resources.PageXFormat, 2)),
                Tuple.Create(StartPage.Page3, string.Format(Resources.PageXFormat, 3)),
                Tuple.Create(StartPage.Page4, string.Format(Resources.PageXFormat, 4))
            };

            if (sender is string templatePath && !string.IsNullOrEmpty(templatePath) && File.Exists(templatePath))
            {
                pageNumbers.Add(Tuple.Create(StartPage.AfterTemplateContent, Resources.StartPageAfterTemplateContent));
            }

            // The event may arrive on another thread. The combo box is then filled through Invoke
            // on the thread that owns this control.
            if (InvokeRequired)
            {
                this.Invoke(new Action(() => PopulateStartPageComboBox(pageNumbers)));
            }
            else
            {
                PopulateStartPageComboBox(pageNumbers);
            }
        }
        private void PopulateTocComboBox()
        {
            // The "all levels" entry is stored as Level9, and it is also the default selection.
            var writeLevels = new[]
            {
                Tuple.Create(ListLevel.Level9, Resources.LevelsAll),
                Tuple.Create(ListLevel.Level1, string.Format(Resources.LevelXFormat, 1)),
                Tuple.Create(ListLevel.Level2, string.Format(Resources.LevelXFormat, 2)),
                Tuple.Create(ListLevel.Level3, string.Format(Resources.LevelXFormat, 3))
            };
            m_tocComboBox.DataSource = writeLevels;
            m_tocComboBox.DisplayMember = "Item2";
            m_tocComboBox.ValueMember = "Item1";
            m_tocComboBox.SelectedValue = ListLevel.Level9;
            ControlsUtils.FitComboBoxContentWidth(m_tocComboBox, ClientSize.Width);
        }

        /// <summary>
        /// Enum.GetValues returns the members in ascending numeric order. NoLevel is always added
        /// with the given text, and the loop stops right after it when firstLevel is NoLevel. Any
        /// other member is added only if it is at least firstLevel, labelled with its numeric
        /// value.
        /// </summary>
        private void PopulateListLevelsComboBox(ComboBox comboBox, string noLevelsDescription,
            ListLevel selectedLevel, ListLevel firstLevel = ListLevel.Level1)
        {
            List<Tuple<ListLevel, string>> itemList = new List<Tuple<ListLevel, string>>();

            var currentLevels = Enum.GetValues(typeof(ListLevel)).Cast<ListLevel>();

            foreach (var value in currentLevels)
            {
                if (value == ListLevel.NoLevel)
                {
                    itemList.Add(Tuple.Create(value, noLevelsDescription));

                    if (firstLevel == ListLevel.NoLevel) break;

                    continue;
                }

                if (value >= firstLevel)
                {
                    itemList.Add(Tuple.Create(value, string.Format(Resources.LevelXFormat, (int) value)));
                }
            }

            comboBox.DataSource = itemList;
            comboBox.DisplayMember = "Item2";
            comboBox.ValueMember = "Item1";
            comboBox.SelectedValue = selectedLevel;
            ControlsUtils.FitComboBoxContentWidth(comboBox, ClientSize.Width);
        }

        /// <summary>
        /// Rebinds only when the entry count changes, which here means the template entry was added
        /// or removed. A null DataSource counts as zero. Switching between two existing templates
        /// leaves the list as it is.
        /// </summary>
        private void PopulateStartPageComboBox(List<Tuple<StartPage, string>> pages)
        {
            var currentpages = m_startPageComboBox.DataSource as List<Tuple<StartPage, string>>;

            var currentPagesCount = currentpages?.Count ?? 0;
            if (currentPagesCount != pages.Count)
            {
                // m_innerTemplateChanges stops OnStartPageComboBoxSelectedValueChanged from
                // writing the passing values that appear while DataSource is replaced.
                using (new RAIIGuard(() => m_innerTemplateChanges = true, () => m_innerTemplateChanges = false))
                {
                    var currentValue = Settings.ExportSettings.DocumentFormatting.StartPage;

                    m_startPageComboBox.DataSource = pages;
                    m_startPageComboBox.DisplayMember = "Item2";
                    m_startPageComboBox.ValueMember = "Item1";

                    // A stored start page missing from the new list falls back to Page1, and that
                    // fallback is written into the settings. Example: AfterTemplateContent was
                    // chosen and the template file is gone, so the four-entry list leaves Page1
                    // selected and saved.
                    if (!pages.Any(item => item.Item1 == currentValue))
                    {
                        currentValue = StartPage.Page1;
                        Settings.ExportSettings.DocumentFormatting.StartPage = currentValue;
                    }

                    m_startPageComboBox.SelectedValue = currentValue;
                }

                ControlsUtils.FitComboBoxContentWidth(m_startPageComboBox, ClientSize.Width);
            }
        }
        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // Removing the handler stops the wizard from calling into this page after it is
                // disposed. It also means the wizard's event no longer holds a reference to it.
                if (m_parentWizard != null)
                {
                    m_parentWizard.TemplateChanged -= OnTemplateChanged;
                    m_parentWizard = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: places the controls in the table grid and applies the localized
        /// resources. It wires the prefix checkboxes to OnPrefixClicked, the numbering radios to
        /// OnNumberingChanged, and the number level combo box to the bullet cascade. The start page
        /// handler is wired in InitializeStartPageComboBox instead.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resourceManager = new ComponentResourceManager(typeof(DocumentFormattingPage));
            m_headerPanel = new FlowLayoutPanel();
            m_headerLabel = new Label();
            m_descriptionLabel = new Label();
            m_contentPanel = new TableLayoutPanel();
            m_prefixCalloutsEdit = new Elnerex.UI.Controls.TextBox();
            m_prefixLinksEdit = new Elnerex.UI.Controls.TextBox();
            m_prefixDepsEdit = new Elnerex.UI.Controls.TextBox();
            m_prefixCalloutsBox = new Elnerex.UI.Controls.CheckBox();
            label1 = new Label();
            label3 = new Label();
            m_useMapNumberingBox = new RadioButton();
            m_useTemplateNumberingBox = new RadioButton();
            m_prefixRelationshipBox = new Elnerex.UI.Controls.CheckBox();
            m_prefixDepsBox = new Elnerex.UI.Controls.CheckBox();
            m_prefixLinksBox = new Elnerex.UI.Controls.CheckBox();
            m_prefixRelationshipEdit = new Elnerex.UI.Controls.TextBox();
            m_dontUseNumberingBox = new RadioButton();
            m_tocLabel = new Label();
            m_tocComboBox = new ComboBox();
            m_useCustomNumberingBox = new RadioButton();
            m_customNumberingTableLayoutPanel = new TableLayoutPanel();
            m_bulletUntilComboBox = new ComboBox();
            m_bulletUntilLabel = new Label();
            m_numberUntilLabel = new Label();
            m_indentUntilLabel = new Label();
            m_numberUntilComboBox = new ComboBox();
            m_indentUntilComboBox = new ComboBox();
            m_startPageLabel = new Label();
            m_startPageComboBox = new ComboBox();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_customNumberingTableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_headerPanel
            // 
            resourceManager.ApplyResources(m_headerPanel, "m_headerPanel");
            m_headerPanel.Controls.Add(m_headerLabel);
            m_headerPanel.Controls.Add(m_descriptionLabel);
            m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resourceManager.ApplyResources(m_headerLabel, "m_headerLabel");
            m_headerLabel.Name = "m_headerLabel";
            // 
            // m_descriptionLabel
            // 
            resourceManager.ApplyResources(m_descriptionLabel, "m_descriptionLabel");
            m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_contentPanel
            // 
            resourceManager.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_prefixCalloutsEdit, 1, 18);
            m_contentPanel.Controls.Add(m_prefixLinksEdit, 1, 16);
            m_contentPanel.Controls.Add(m_prefixDepsEdit, 1, 15);
            m_contentPanel.Controls.Add(m_prefixCalloutsBox, 0, 18);
            m_contentPanel.Controls.Add(label1, 0, 6);
            m_contentPanel.Controls.Add(label3, 0, 13);
            m_contentPanel.Controls.Add(m_useMapNumberingBox, 0, 10);
            m_contentPanel.Controls.Add(m_useTemplateNumberingBox, 0, 7);
            m_contentPanel.Controls.Add(m_prefixRelationshipBox, 0, 14);
            m_contentPanel.Controls.Add(m_prefixDepsBox, 0, 15);
            m_contentPanel.Controls.Add(m_prefixLinksBox, 0, 16);
            m_contentPanel.Controls.Add(m_prefixRelationshipEdit, 1, 14);
            m_contentPanel.Controls.Add(m_dontUseNumberingBox, 0, 11);
            m_contentPanel.Controls.Add(m_tocLabel, 0, 3);
            m_contentPanel.Controls.Add(m_tocComboBox, 0, 4);
            m_contentPanel.Controls.Add(m_useCustomNumberingBox, 0, 8);
            m_contentPanel.Controls.Add(m_customNumberingTableLayoutPanel, 0, 9);
            m_contentPanel.Controls.Add(m_startPageLabel, 0, 0);
            m_contentPanel.Controls.Add(m_startPageComboBox, 0, 1);
            m_contentPanel.Name = "m_contentPanel";
            // 
            // m_prefixCalloutsEdit
            // 
            resourceManager.ApplyResources(m_prefixCalloutsEdit, "m_prefixCalloutsEdit");
            m_prefixCalloutsEdit.Name = "m_prefixCalloutsEdit";
            // 
            // m_prefixLinksEdit
            // 
            resourceManager.ApplyResources(m_prefixLinksEdit, "m_prefixLinksEdit");
            m_prefixLinksEdit.Name = "m_prefixLinksEdit";
            // 
            // m_prefixDepsEdit
            // 
            resourceManager.ApplyResources(m_prefixDepsEdit, "m_prefixDepsEdit");
            m_prefixDepsEdit.Name = "m_prefixDepsEdit";
            // 
            // m_prefixCalloutsBox
            // 
            resourceManager.ApplyResources(m_prefixCalloutsBox, "m_prefixCalloutsBox");
            m_prefixCalloutsBox.Name = "m_prefixCalloutsBox";
            m_prefixCalloutsBox.UseVisualStyleBackColor = true;
            m_prefixCalloutsBox.CheckedChanged += OnPrefixClicked;
            // 
            // label1
            // 
            resourceManager.ApplyResources(label1, "label1");
            m_contentPanel.SetColumnSpan(label1, 2);
            label1.Name = "label1";
            // 
            // label3
            // 
            resourceManager.ApplyResources(label3, "label3");
            m_contentPanel.SetColumnSpan(label3, 2);
            label3.Name = "label3";
            // 
            // m_useMapNumberingBox
            // 
            resourceManager.ApplyResources(m_useMapNumberingBox, "m_useMapNumberingBox");
            m_useMapNumberingBox.Name = "m_useMapNumberingBox";
            m_useMapNumberingBox.TabStop = true;
            m_useMapNumberingBox.UseVisualStyleBackColor = true;
            m_useMapNumberingBox.CheckedChanged += OnNumberingChanged;
            // 
            // m_useTemplateNumberingBox
            // 
            resourceManager.ApplyResources(m_useTemplateNumberingBox, "m_useTemplateNumberingBox");
            m_useTemplateNumberingBox.Name = "m_useTemplateNumberingBox";
            m_useTemplateNumberingBox.TabStop = true;
            m_useTemplateNumberingBox.UseVisualStyleBackColor = true;
            m_useTemplateNumberingBox.CheckedChanged += OnNumberingChanged;
            // 
            // m_prefixRelationshipBox
            // 
            resourceManager.ApplyResources(m_prefixRelationshipBox, "m_prefixRelationshipBox");
            m_prefixRelationshipBox.Name = "m_prefixRelationshipBox";
            m_prefixRelationshipBox.UseVisualStyleBackColor = true;
            m_prefixRelationshipBox.CheckedChanged += OnPrefixClicked;
            // 
            // m_prefixDepsBox
            // 
            resourceManager.ApplyResources(m_prefixDepsBox, "m_prefixDepsBox");
            m_prefixDepsBox.Name = "m_prefixDepsBox";
            m_prefixDepsBox.UseVisualStyleBackColor = true;
            m_prefixDepsBox.CheckedChanged += OnPrefixClicked;
            // 
            // m_prefixLinksBox
            // 
            resourceManager.ApplyResources(m_prefixLinksBox, "m_prefixLinksBox");
            m_prefixLinksBox.Name = "m_prefixLinksBox";
            m_prefixLinksBox.UseVisualStyleBackColor = true;
            m_prefixLinksBox.CheckedChanged += OnPrefixClicked;
            // 
            // m_prefixRelationshipEdit
            // 
            resourceManager.ApplyResources(m_prefixRelationshipEdit, "m_prefixRelationshipEdit");
            m_prefixRelationshipEdit.Name = "m_prefixRelationshipEdit";
            // 
            // m_dontUseNumberingBox
            // 
            resourceManager.ApplyResources(m_dontUseNumberingBox, "m_dontUseNumberingBox");
            m_dontUseNumberingBox.Name = "m_dontUseNumberingBox";
            m_dontUseNumberingBox.TabStop = true;
            m_dontUseNumberingBox.UseVisualStyleBackColor = true;
            m_dontUseNumberingBox.CheckedChanged += OnNumberingChanged;
            // 
            // m_tocLabel
            // 
            resourceManager.ApplyResources(m_tocLabel, "m_tocLabel");
            m_tocLabel.Name = "m_tocLabel";
            // 
            // m_tocComboBox
            // 
            resourceManager.ApplyResources(m_tocComboBox, "m_tocComboBox");
            m_tocComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_tocComboBox.FormattingEnabled = true;
            m_tocComboBox.Name = "m_tocComboBox";
            // 
            // m_useCustomNumberingBox
            // 
            resourceManager.ApplyResources(m_useCustomNumberingBox, "m_useCustomNumberingBox");
            m_useCustomNumberingBox.Name = "m_useCustomNumberingBox";
            m_useCustomNumberingBox.TabStop = true;
            m_useCustomNumberingBox.UseVisualStyleBackColor = true;
            m_useCustomNumberingBox.CheckedChanged += OnNumberingChanged;
            // 
            // m_customNumberingTableLayoutPanel
            // 
            resourceManager.ApplyResources(m_customNumberingTableLayoutPanel, "m_customNumberingTableLayoutPanel");
            m_customNumberingTableLayoutPanel.Controls.Add(m_bulletUntilComboBox, 1, 1);
            m_customNumberingTableLayoutPanel.Controls.Add(m_bulletUntilLabel, 0, 1);
            m_customNumberingTableLayoutPanel.Controls.Add(m_numberUntilLabel, 0, 0);
            m_customNumberingTableLayoutPanel.Controls.Add(m_indentUntilLabel, 0, 2);
            m_customNumberingTableLayoutPanel.Controls.Add(m_numberUntilComboBox, 1, 0);
            m_customNumberingTableLayoutPanel.Controls.Add(m_indentUntilComboBox, 1, 2);
            m_customNumberingTableLayoutPanel.Name = "m_customNumberingTableLayoutPanel";
            // 
            // m_bulletUntilComboBox
            // 
            resourceManager.ApplyResources(m_bulletUntilComboBox, "m_bulletUntilComboBox");
            m_bulletUntilComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_bulletUntilComboBox.FormattingEnabled = true;
            m_bulletUntilComboBox.Name = "m_bulletUntilComboBox";
            // 
            // m_bulletUntilLabel
            // 
            resourceManager.ApplyResources(m_bulletUntilLabel, "m_bulletUntilLabel");
            m_bulletUntilLabel.Name = "m_bulletUntilLabel";
            // 
            // m_numberUntilLabel
            // 
            resourceManager.ApplyResources(m_numberUntilLabel, "m_numberUntilLabel");
            m_numberUntilLabel.Name = "m_numberUntilLabel";
            // 
            // m_indentUntilLabel
            // 
            resourceManager.ApplyResources(m_indentUntilLabel, "m_indentUntilLabel");
            m_indentUntilLabel.Name = "m_indentUntilLabel";
            // 
            // m_numberUntilComboBox
            // 
            resourceManager.ApplyResources(m_numberUntilComboBox, "m_numberUntilComboBox");
            m_numberUntilComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_numberUntilComboBox.FormattingEnabled = true;
            m_numberUntilComboBox.Name = "m_numberUntilComboBox";
            m_numberUntilComboBox.SelectedValueChanged += OnNumberUntilComboBoxSelectedValueChanged;
            // 
            // m_indentUntilComboBox
            // 
            resourceManager.ApplyResources(m_indentUntilComboBox, "m_indentUntilComboBox");
            m_indentUntilComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_indentUntilComboBox.FormattingEnabled = true;
            m_indentUntilComboBox.Name = "m_indentUntilComboBox";
            // 
            // m_startPageLabel
            // 
            resourceManager.ApplyResources(m_startPageLabel, "m_startPageLabel");
            m_startPageLabel.Name = "m_startPageLabel";
            // 
            // m_startPageComboBox
            // 
            resourceManager.ApplyResources(m_startPageComboBox, "m_startPageComboBox");
            m_startPageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_startPageComboBox.FormattingEnabled = true;
            m_startPageComboBox.Name = "m_startPageComboBox";
            // 
            // DocumentFormattingPage
            // 
            resourceManager.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_headerPanel);
            Name = "DocumentFormattingPage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            m_customNumberingTableLayoutPanel.ResumeLayout(false);
            m_customNumberingTableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Data_Members

        #region UI_Data_Members

        private IContainer components;
        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;

        private RadioButton m_useTemplateNumberingBox;
        private Label m_descriptionLabel;
        private RadioButton m_useMapNumberingBox;
        private Label label1;
        private Label label3;
        private Elnerex.UI.Controls.CheckBox m_prefixRelationshipBox;
        private Elnerex.UI.Controls.CheckBox m_prefixDepsBox;
        private Elnerex.UI.Controls.CheckBox m_prefixLinksBox;
        private Elnerex.UI.Controls.CheckBox m_prefixCalloutsBox;
        private Elnerex.UI.Controls.TextBox m_prefixCalloutsEdit;
        private Elnerex.UI.Controls.TextBox m_prefixLinksEdit;
        private Elnerex.UI.Controls.TextBox m_prefixDepsEdit;
        private Elnerex.UI.Controls.TextBox m_prefixRelationshipEdit;
        private RadioButton m_dontUseNumberingBox;
        private Label m_tocLabel;
        private ComboBox m_tocComboBox;
        private RadioButton m_useCustomNumberingBox;
        private TableLayoutPanel m_customNumberingTableLayoutPanel;
        private Label m_numberUntilLabel;
        private Label m_indentUntilLabel;
        private ComboBox m_numberUntilComboBox;
        private ComboBox m_indentUntilComboBox;
        private ComboBox m_bulletUntilComboBox;
        private Label m_bulletUntilLabel;
        private Label m_startPageLabel;
        private ComboBox m_startPageComboBox;
        #endregion

        /// <summary>
        /// Set only while UpdateData loads values into the controls.
        /// </summary>
        private bool m_updatingData;
        /// <summary>
        /// Set only while PopulateStartPageComboBox rebinds the start page list.
        /// </summary>
        private bool m_innerTemplateChanges;
        /// <summary>
        /// Cleared in Dispose after its TemplateChanged handler is removed.
        /// </summary>
        private ExportWizard m_parentWizard;

        #endregion
    }
}
