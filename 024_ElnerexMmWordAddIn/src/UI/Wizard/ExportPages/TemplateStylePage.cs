/*
 * A wizard page that lets the user pick a Word template and map each kind of exported mind map
 * element (central topic, notes, topic info, floating topics, callouts, comments and nine levels)
 * to a paragraph style. The constructor starts a background task that reads Word's built-in
 * paragraph styles and the default mapping, and UpdateData(false) waits for it before filling the
 * page. Choosing a template combines its paragraph styles with the built-in ones, refills every
 * combo, resets the selections to defaults and raises the wizard's TemplateChanged.
 * UpdateData(true) writes the choice back into the export settings, keyed by each combo's
 * position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Core;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using FileDialog = Elnerex.AddInLibrary.Data.FileDialog;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    public class TemplateStylePage : Page
    {
        #region ++ fields ++
        private bool m_updatingData = false;
        private bool m_windowResizing = false;
        private bool m_isDefaultStylesLoaded = false;
        private string m_templateFilePath = String.Empty;
        /// <summary>
        /// The sorted style names currently offered in every combo: either the built-in list itself
        /// or its union with the chosen template's styles.
        /// </summary>
        private List<string> m_styleList;
        private List<string> m_defaultStyleList;
        /// <summary>
        /// Set in the constructor; fills m_defaultStyleList and m_defaultValues, so anything that
        /// reads them must wait on it first.
        /// </summary>
        private Task m_loadBuiltInTasks;
        /// <summary>
        /// The position of each combo is cast to TemplateStyleItem, so the order of this list is
        /// the mapping between combos and style items.
        /// </summary>
        private List<ComboBox> m_styleCombos = new List<ComboBox>();
        /// <summary>
        /// One list per combo, at the same index, so each combo binds to its own list and the notes
        /// list can carry an extra first entry.
        /// </summary>
        private List<List<string>> m_dataSources = new List<List<string>>();
        /// <summary>
        /// The user's current choice per item; items with no entry take their value from
        /// m_defaultValues the first time they are read.
        /// </summary>
        private Dictionary<TemplateStyleItem, string> m_selectedValues = new Dictionary<TemplateStyleItem, string>();
        private Dictionary<TemplateStyleItem, string> m_defaultValues = new Dictionary<TemplateStyleItem, string>();
        #endregion

        #region ++ designer fields ++
        private IContainer components;
        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_tempateSelectionPanel;
        private RadioButton m_useMapStyleBox;
        private Label m_descriptionLabel;
        private RadioButton m_useTemplateStyleBox;
        private Label label1;
        private Label m_separatorLine;
        private Label label3;
        private TableLayoutPanel m_separatorPanel;
        private TableLayoutPanel m_stylePanel;
        private TableLayoutPanel m_contentPanel;
        private TextBox m_templateFileEdit;
        private Button m_selectTemplateButton;
        private Button m_resetToDefaultButton;
        private Label m_level9Label;
        private Label m_level8Label;
        private Label m_level7Label;
        private Label m_level6Label;
        private Label m_level5Label;
        private Label m_level4Label;
        private Label m_level3Label;
        private Label m_level2Label;
        private Label m_level1Label;
        private Label m_commentsLabel;
        private Label m_calloutsLabel;
        private Label m_floatingTopicLabel;
        private Label m_notesLabel;
        private Label m_centralTopicLabel;
        private Label m_topicInfoLabel;
        private ComboBox m_level9Combo;
        private ComboBox m_level8Combo;
        private ComboBox m_level7Combo;
        private ComboBox m_level6Combo;
        private ComboBox m_level5Combo;
        private ComboBox m_level4Combo;
        private ComboBox m_level3Combo;
        private ComboBox m_level2Combo;
        private ComboBox m_level1Combo;
        private ComboBox m_commentsCombo;
        private ComboBox m_calloutsCombo;
        private ComboBox m_floatingTopicsCombo;
        private ComboBox m_topicInfoCombo;
        private ComboBox m_notesCombo;
        private ComboBox m_centralTopicCombo;
        #endregion

        #region ++ ctors & dtor ++
        public TemplateStylePage(WordAddIn addIn)
        {
            InitializeComponent();
            InitializeResources();

            AddIn = addIn;
            
            // Since GetDefaultTemplateStyleItems may take some time on demand, a new thread is created at this time here
            // to reduce the time of GetDefaultTemplateStyleItems when select next page.
            m_loadBuiltInTasks = Task.Run(() =>
            {
                // The worker thread gets the add-in's UI culture so that anything it reads from
                // culture-specific resources matches the rest of the UI.
                Thread.CurrentThread.CurrentUICulture = addIn.UiCulture;
                CreateDefaults();
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ++ properties ++
        public override string Title
        {
            get { return Resources.PageTemplateStyle_Title; }
        }

        internal ExportWizard.SettingsInfo Settings { get; set; }

        internal WordAddIn AddIn { get; private set; }

        #endregion

        #region ++ methods ++
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            ExportSettings settings = Settings.ExportSettings;
            if (save)
            {
                Settings.Mode = ExportWizardMode.Custom;
                settings.TemplateStyle.UseMapStyle = m_useMapStyleBox.Checked;
                settings.TemplateStyle.TemplateFilePath = m_templateFilePath;
                // The stored list is cleared and then refilled from every combo, so an item's key
                // is the combo's position cast to TemplateStyleItem.
                settings.TemplateStyle.StyleList.Clear();
                m_styleCombos.ForEach((combo, index) =>
                {
                    settings.TemplateStyle.StyleList[(TemplateStyleItem)index] = combo.SelectedItem.ToString();
                });
            }
            else
            {
                // Blocks until the background load has finished, because LoadStyles and
                // LoadDefaultStyles read m_defaultStyleList and the combos read m_defaultValues.
                m_loadBuiltInTasks.Wait();
                // While m_updatingData is set, OnStyleBaseChanged and UpdateControls skip their
                // work, so setting the radio buttons here raises no TemplateChanged;
                // UpdateControls runs once after the block.
                using (new RAIIGuard(() =>
                {
                    m_updatingData = true;
                }, () =>
                {
                    m_updatingData = false;
                }))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);
                    // TemplateStyle
                    m_useMapStyleBox.Checked = settings.TemplateStyle.UseMapStyle;
                    m_useTemplateStyleBox.Checked = !settings.TemplateStyle.UseMapStyle;
                    
                    if(!String.IsNullOrEmpty(settings.TemplateStyle.TemplateFilePath))
                    {
                        LoadStyles(settings.TemplateStyle.TemplateFilePath);
                    }
                    else
                    {
                        LoadDefaultStyles();
                    }
                    // Runs after loading, because loading a new style list clears the selections;
                    // the saved values then override the defaults. If GetAllParagraphStyles
                    // cleared the saved list because the template was missing, nothing is restored
                    // and the defaults stay.
                    settings.TemplateStyle.StyleList.ForEach((style) => { m_selectedValues[style.Key] = style.Value; });
                    UpdateCombos();
                }
                UpdateControls();
            }
        }
        #endregion

        #region ++ event handlers ++
        /// <summary>
        /// Both radio buttons are wired here, so switching between them raises this twice. With map
        /// style chosen, listeners get an empty template path.
        /// </summary>
        private void OnStyleBaseChanged(object sender, EventArgs e)
        {
            UpdateControls();
            if (!m_updatingData)
            {
                string templatePath = m_useTemplateStyleBox.Checked ? m_templateFilePath : String.Empty;
                (ParentForm as ExportWizard)?.TemplateChanged?.Invoke(templatePath, null);
            }
        }

        private void OnWindowResized(object sender, EventArgs e)
        {
            // UpdateControlsSize changes m_stylePanel.Width, which raises this same Resize event
            // again; the flag stops that recursion.
            if (!m_windowResizing)
            {
                using (new RAIIGuard(() => { m_windowResizing = true; }, () => { m_windowResizing = false; }))
                {
                    UpdateControlsSize();
                }
            }
        }

        private void OnSelectTemplate(object sender, EventArgs e)
        {
            ShowOpenTemplateDialog();
        }

        private void OnResetToDefault(object sender, EventArgs e)
        {
            ResetToDefaults();
        }
        #endregion

        #region ++ helper methods ++
        private void InitializeResources()
        {
            // Keeps the designer's font size but switches the header to the system caption font
            // family.
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);

            m_styleCombos.Add(m_centralTopicCombo);
            m_styleCombos.Add(m_notesCombo);
            m_styleCombos.Add(m_topicInfoCombo);
            m_styleCombos.Add(m_floatingTopicsCombo);
            m_styleCombos.Add(m_calloutsCombo);
            m_styleCombos.Add(m_commentsCombo);
            m_styleCombos.Add(m_level1Combo);
            m_styleCombos.Add(m_level2Combo);
            m_styleCombos.Add(m_level3Combo);
            m_styleCombos.Add(m_level4Combo);
            m_styleCombos.Add(m_level5Combo);
            m_styleCombos.Add(m_level6Combo);
            m_styleCombos.Add(m_level7Combo);
            m_styleCombos.Add(m_level8Combo);
            m_styleCombos.Add(m_level9Combo);
            // Gives each combo its own empty list at the same index in m_dataSources;
            // SetNewStyleList fills them later.
            m_styleCombos.ForEach((combo, index) =>
            {
                m_dataSources.Add(new List<string>());
                combo.DataSource = m_dataSources[index];
            });
        }

        private void UpdateControls()
        {
            if (!m_updatingData)
            {
                // All template-related controls follow the template radio button; the text box
                // shows only the file name of the stored path.
                m_separatorPanel.Enabled = m_useTemplateStyleBox.Checked;
                m_stylePanel.Enabled = m_useTemplateStyleBox.Checked;
                m_selectTemplateButton.Enabled = m_useTemplateStyleBox.Checked;
                m_templateFileEdit.Enabled = m_useTemplateStyleBox.Checked;
                m_resetToDefaultButton.Enabled = m_useTemplateStyleBox.Checked;
                m_templateFileEdit.Text = Path.GetFileName(m_templateFilePath);
            }
        }

        private void UpdateCombos()
        {
            m_styleCombos.ForEach((combo, index) =>
            {
                // A stored name that the combo's list does not hold leaves no selection, so the
                // combo falls back to its first entry, which for the notes combo is the extra item
                // inserted by SetNewStyleList.
                combo.SelectedItem = GetComboValue(index);
                if (combo.SelectedItem == null)
                {
                    combo.SelectedIndex = 0;
                }
            });
        }

        private void UpdateControlsSize()
        {
            // Stretches the separator line and the style panel to end at the browse button's right
            // edge plus the panel's horizontal margin; e.g. button Right 400, Left 20 and margin 6
            // give a width of 386.
            m_separatorLine.Width = m_selectTemplateButton.Right - m_separatorLine.Left + m_stylePanel.Margin.Horizontal;
            m_stylePanel.Width = m_selectTemplateButton.Right - m_stylePanel.Left + m_stylePanel.Margin.Horizontal;
        }

        private bool GetIncludeState(CheckBox checkBox, TextBox textBox)
        {
            // True only when the box is checked and the text box holds text.
            return (checkBox.Checked && !String.IsNullOrEmpty(textBox.Text));
        }
        
        private bool ShowOpenTemplateDialog()
        {
            bool bResult = false;
            using (FileDialog openDlg = AddIn.Application.GetFileDialog(FileDialogType.Open))
            {
                openDlg.Reset();
                openDlg.RemotePlacesEnabled = false;
                openDlg.Title = Resources.PageTemplateStyle_SelectTemplate;
                openDlg.DeleteAllFilters();
                openDlg.AddFilter(Resources.PageTemplateStyle_WordTemplateFile, "*.dot;*.dotx;*.dotm");
                // The dialog opens in the custom templates folder, or in the user templates folder
                // when the first is empty; with neither, no initial location is set.
                string path = GeneralUtils.GetWordCustomTemplatesPath();
                if (String.IsNullOrEmpty(path))
                {
                    path = GeneralUtils.GetWordUserTemplatesPath();
                }
                if (!String.IsNullOrEmpty(path))
                {
                    openDlg.InitialFileName = path;
                }
                // A non-zero result from Show means the user picked a file; only then are its
                // styles loaded.
                bResult = (openDlg.Show() != 0);
                if (bResult)
                {
                    m_templateFileEdit.Text = Path.GetFileName(openDlg.SelectedItem.FileName);
                    LoadStyles(openDlg.SelectedItem.FileName);
                }
            }
            return bResult;
        }

        private void LoadStyles(string filePath)
        {
            // Does nothing when the same path is loaded again, so the current selections survive.
            // The path is stored before GetAllParagraphStyles because that method reads it.
            if (filePath != m_templateFilePath)
            {
                m_templateFilePath = filePath;
                GetAllParagraphStyles();
                m_templateFileEdit.Text = Path.GetFileName(m_templateFilePath);
                SetNewStyleList();
                (ParentForm as ExportWizard)?.TemplateChanged?.Invoke(m_templateFilePath, null);
            }
        }

        private void GetAllParagraphStyles()
        {
            // The set removes names that appear both among the built-in styles and in the
            // template.
            HashSet<string> styleSet= new HashSet<string>();
            m_defaultStyleList.ForEach(style =>
            {
                styleSet.Add(style);
            });

            if (File.Exists(m_templateFilePath))
            {
                using (DocumentReader reader = new DocumentReader(m_templateFilePath))
                {
                    reader.Logger = AddIn.Logger;
                    reader.ParagraphStyleList.ForEach(style =>
                    {
                        styleSet.Add(style);
                    });
                }
            }
            else 
            {
                // If the template file is gone, Yes keeps the saved style names in the list so the
                // saved choices can still be shown; any other answer discards the saved choices.
                DialogResult result = Notifications.QuestionBox(
                    string.Format(Resources.PageTemplateStyle_TemplateMissed_Format, m_templateFilePath), null, null);
                if (result == DialogResult.Yes)
                {
                    Settings.ExportSettings.TemplateStyle.StyleList.ForEach(style => styleSet.Add(style.Value));
                }
                else
                {
                    Settings.ExportSettings.TemplateStyle.StyleList.Clear();
                }
            }

            // Sorted so the combos list styles in alphabetical order whatever their source.
            m_styleList = styleSet.ToList();
            m_styleList.Sort();
        }

        private void LoadDefaultStyles()
        {
            // Runs on the first call or when a template was in use; otherwise it is skipped so the
            // current default-list selections are kept.
            if (!m_isDefaultStylesLoaded || !String.IsNullOrEmpty(m_templateFilePath))
            {
                // Shares the built-in list itself rather than a copy.
                m_styleList = m_defaultStyleList;
                m_templateFilePath = String.Empty;
                SetNewStyleList();
                m_isDefaultStylesLoaded = true;
                (ParentForm as ExportWizard)?.TemplateChanged?.Invoke(m_templateFilePath, null);
            }
        }

        private void SetNewStyleList()
        {
            // Every combo's list is filled with copies of the same names, then the notes list
            // (position 1) gets its extra item at the front.
            m_dataSources.ForEach((ds) =>
            {
                ds.Clear();
                ds.AddRange(m_styleList);
            });
            m_dataSources[1].Insert(0, Resources.PageTemplateStyle_NotesFirstItem);
            m_dataSources.ForEach((ds, index) =>
            {
                // Setting the source to null and back forces the combo to rebind, since a
                // List<string> does not report its changes to the combo.
                m_styleCombos[index].DataSource = null;
                m_styleCombos[index].DataSource = ds;               
            });
            // Every new style list drops the previous selections, so each combo shows its default
            // again.
            ResetToDefaults();
        }
        
        private void ResetToDefaults()
        {
            m_selectedValues.Clear();
            UpdateCombos();
        }
        
        private string GetComboValue(int comboIndex)
        {
            // Positions 0 to 14 are cast straight to TemplateStyleItem; a missing choice is copied
            // from the defaults, so later reads return the same value.
            TemplateStyleItem item = (TemplateStyleItem)comboIndex;
            if (!m_selectedValues.ContainsKey(item))
            {
                m_selectedValues[item] = m_defaultValues[item];
            }
            return m_selectedValues[item];
        }
        
        private void CreateDefaults()
        {
            // Built without a file path, the reader supplies the built-in paragraph styles; this
            // runs on the background task from the constructor.
            using (DocumentReader reader = new DocumentReader())
            {
                reader.Logger = AddIn.Logger;
                m_defaultStyleList = reader.BuiltInParagraphStyleList;
            }
            m_defaultStyleList.Sort();
            m_defaultValues = DataUtils.GetDefaultTemplateStyleItems(false);
        }
        #endregion

        #region ++ designer ++
        /// <summary>
        /// The style panel puts labels in column 0 and combos in column 1, rows 0 to 14, in the
        /// same order as m_styleCombos.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TemplateStylePage));
            m_headerPanel = new FlowLayoutPanel();
            m_headerLabel = new Label();
            m_descriptionLabel = new Label();
            m_tempateSelectionPanel = new TableLayoutPanel();
            label1 = new Label();
            m_useTemplateStyleBox = new RadioButton();
            m_useMapStyleBox = new RadioButton();
            m_templateFileEdit = new TextBox();
            m_selectTemplateButton = new Button();
            label3 = new Label();
            m_separatorLine = new Label();
            m_separatorPanel = new TableLayoutPanel();
            m_stylePanel = new TableLayoutPanel();
            m_level9Combo = new ComboBox();
            m_level8Combo = new ComboBox();
            m_level7Combo = new ComboBox();
            m_level6Combo = new ComboBox();
            m_level5Combo = new ComboBox();
            m_level4Combo = new ComboBox();
            m_level3Combo = new ComboBox();
            m_level2Combo = new ComboBox();
            m_level1Combo = new ComboBox();
            m_commentsCombo = new ComboBox();
            m_calloutsCombo = new ComboBox();
            m_floatingTopicsCombo = new ComboBox();
            m_topicInfoCombo = new ComboBox();
            m_notesCombo = new ComboBox();
            m_level9Label = new Label();
            m_level8Label = new Label();
            m_level7Label = new Label();
            m_level6Label = new Label();
            m_level5Label = new Label();
            m_level4Label = new Label();
            m_level3Label = new Label();
            m_level2Label = new Label();
            m_level1Label = new Label();
            m_commentsLabel = new Label();
            m_calloutsLabel = new Label();
            m_floatingTopicLabel = new Label();
            m_notesLabel = new Label();
            m_centralTopicLabel = new Label();
            m_topicInfoLabel = new Label();
            m_centralTopicCombo = new ComboBox();
            m_contentPanel = new TableLayoutPanel();
            m_resetToDefaultButton = new Button();
            m_headerPanel.SuspendLayout();
            m_tempateSelectionPanel.SuspendLayout();
            m_separatorPanel.SuspendLayout();
            m_stylePanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(m_headerPanel, "m_headerPanel");
            m_headerPanel.Controls.Add(m_headerLabel);
            m_headerPanel.Controls.Add(m_descriptionLabel);
            m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(m_headerLabel, "m_headerLabel");
            m_headerLabel.Name = "m_headerLabel";
            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(m_descriptionLabel, "m_descriptionLabel");
            m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_tempateSelectionPanel
            // 
            resources.ApplyResources(m_tempateSelectionPanel, "m_tempateSelectionPanel");
            m_tempateSelectionPanel.Controls.Add(label1, 0, 0);
            m_tempateSelectionPanel.Controls.Add(m_useTemplateStyleBox, 0, 2);
            m_tempateSelectionPanel.Controls.Add(m_useMapStyleBox, 0, 1);
            m_tempateSelectionPanel.Controls.Add(m_templateFileEdit, 1, 2);
            m_tempateSelectionPanel.Controls.Add(m_selectTemplateButton, 2, 2);
            m_tempateSelectionPanel.Name = "m_tempateSelectionPanel";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            m_tempateSelectionPanel.SetColumnSpan(label1, 2);
            label1.Name = "label1";
            // 
            // m_useTemplateStyleBox
            // 
            resources.ApplyResources(m_useTemplateStyleBox, "m_useTemplateStyleBox");
            m_useTemplateStyleBox.Name = "m_useTemplateStyleBox";
            m_useTemplateStyleBox.TabStop = true;
            m_useTemplateStyleBox.UseVisualStyleBackColor = true;
            m_useTemplateStyleBox.CheckedChanged += new EventHandler(OnStyleBaseChanged);
            // 
            // m_useMapStyleBox
            // 
            resources.ApplyResources(m_useMapStyleBox, "m_useMapStyleBox");
            m_useMapStyleBox.Name = "m_useMapStyleBox";
            m_useMapStyleBox.TabStop = true;
            m_useMapStyleBox.UseVisualStyleBackColor = true;
            m_useMapStyleBox.CheckedChanged += new EventHandler(OnStyleBaseChanged);
            // 
            // m_templateFileEdit
            // 
            resources.ApplyResources(m_templateFileEdit, "m_templateFileEdit");
            m_templateFileEdit.BorderStyle = BorderStyle.FixedSingle;
            m_templateFileEdit.Name = "m_templateFileEdit";
            m_templateFileEdit.ReadOnly = true;
            // 
            // m_selectTemplateButton
            // 
            resources.ApplyResources(m_selectTemplateButton, "m_selectTemplateButton");
            m_selectTemplateButton.Name = "m_selectTemplateButton";
            m_selectTemplateButton.UseVisualStyleBackColor = true;
            m_selectTemplateButton.Click += new EventHandler(OnSelectTemplate);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_separatorLine
            // 
            resources.ApplyResources(m_separatorLine, "m_separatorLine");
            m_separatorLine.BorderStyle = BorderStyle.Fixed3D;
            m_separatorLine.Name = "m_separatorLine";
            // 
            // m_separatorPanel
            // 
            resources.ApplyResources(m_separatorPanel, "m_separatorPanel");
            m_separatorPanel.Controls.Add(label3, 0, 0);
            m_separatorPanel.Controls.Add(m_separatorLine, 1, 0);
            m_separatorPanel.Name = "m_separatorPanel";
            // 
            // m_stylePanel
            // 
            resources.ApplyResources(m_stylePanel, "m_stylePanel");
            m_stylePanel.Controls.Add(m_level9Combo, 1, 14);
            m_stylePanel.Controls.Add(m_level8Combo, 1, 13);
            m_stylePanel.Controls.Add(m_level7Combo, 1, 12);
            m_stylePanel.Controls.Add(m_level6Combo, 1, 11);
            m_stylePanel.Controls.Add(m_level5Combo, 1, 10);
            m_stylePanel.Controls.Add(m_level4Combo, 1, 9);
            m_stylePanel.Controls.Add(m_level3Combo, 1, 8);
            m_stylePanel.Controls.Add(m_level2Combo, 1, 7);
            m_stylePanel.Controls.Add(m_level1Combo, 1, 6);
            m_stylePanel.Controls.Add(m_commentsCombo, 1, 5);
            m_stylePanel.Controls.Add(m_calloutsCombo, 1, 4);
            m_stylePanel.Controls.Add(m_floatingTopicsCombo, 1, 3);
            m_stylePanel.Controls.Add(m_topicInfoCombo, 1, 2);
            m_stylePanel.Controls.Add(m_notesCombo, 1, 1);
            m_stylePanel.Controls.Add(m_level9Label, 0, 14);
            m_stylePanel.Controls.Add(m_level8Label, 0, 13);
            m_stylePanel.Controls.Add(m_level7Label, 0, 12);
            m_stylePanel.Controls.Add(m_level6Label, 0, 11);
            m_stylePanel.Controls.Add(m_level5Label, 0, 10);
            m_stylePanel.Controls.Add(m_level4Label, 0, 9);
            m_stylePanel.Controls.Add(m_level3Label, 0, 8);
            m_stylePanel.Controls.Add(m_level2Label, 0, 7);
            m_stylePanel.Controls.Add(m_level1Label, 0, 6);
            m_stylePanel.Controls.Add(m_commentsLabel, 0, 5);
            m_stylePanel.Controls.Add(m_calloutsLabel, 0, 4);
            m_stylePanel.Controls.Add(m_floatingTopicLabel, 0, 3);
            m_stylePanel.Controls.Add(m_notesLabel, 0, 1);
            m_stylePanel.Controls.Add(m_centralTopicLabel, 0, 0);
            m_stylePanel.Controls.Add(m_topicInfoLabel, 0, 2);
            m_stylePanel.Controls.Add(m_centralTopicCombo, 1, 0);
            m_stylePanel.Name = "m_stylePanel";
            m_stylePanel.Resize += new EventHandler(OnWindowResized);
            // 
            // style combos
            // 
            InitializeStyleCombo(resources, m_level9Combo, "m_level9Combo");
            InitializeStyleCombo(resources, m_level8Combo, "m_level8Combo");
            InitializeStyleCombo(resources, m_level7Combo, "m_level7Combo");
            InitializeStyleCombo(resources, m_level6Combo, "m_level6Combo");
            InitializeStyleCombo(resources, m_level5Combo, "m_level5Combo");
            InitializeStyleCombo(resources, m_level4Combo, "m_level4Combo");
            InitializeStyleCombo(resources, m_level3Combo, "m_level3Combo");
            InitializeStyleCombo(resources, m_level2Combo, "m_level2Combo");
            InitializeStyleCombo(resources, m_level1Combo, "m_level1Combo");
            InitializeStyleCombo(resources, m_commentsCombo, "m_commentsCombo");
            InitializeStyleCombo(resources, m_calloutsCombo, "m_calloutsCombo");
            InitializeStyleCombo(resources, m_floatingTopicsCombo, "m_floatingTopicsCombo");
            InitializeStyleCombo(resources, m_topicInfoCombo, "m_topicInfoCombo");
            InitializeStyleCombo(resources, m_notesCombo, "m_notesCombo");
            // 
            // style labels
            // 
            InitializeStyleLabel(resources, m_level9Label, "m_level9Label");
            InitializeStyleLabel(resources, m_level8Label, "m_level8Label");
            InitializeStyleLabel(resources, m_level7Label, "m_level7Label");
            InitializeStyleLabel(resources, m_level6Label, "m_level6Label");
            InitializeStyleLabel(resources, m_level5Label, "m_level5Label");
            InitializeStyleLabel(resources, m_level4Label, "m_level4Label");
            InitializeStyleLabel(resources, m_level3Label, "m_level3Label");
            InitializeStyleLabel(resources, m_level2Label, "m_level2Label");
            InitializeStyleLabel(resources, m_level1Label, "m_level1Label");
            InitializeStyleLabel(resources, m_commentsLabel, "m_commentsLabel");
            InitializeStyleLabel(resources, m_calloutsLabel, "m_calloutsLabel");
            InitializeStyleLabel(resources, m_floatingTopicLabel, "m_floatingTopicLabel");
            InitializeStyleLabel(resources, m_notesLabel, "m_notesLabel");
            InitializeStyleLabel(resources, m_centralTopicLabel, "m_centralTopicLabel");
            InitializeStyleLabel(resources, m_topicInfoLabel, "m_topicInfoLabel");
            InitializeStyleCombo(resources, m_centralTopicCombo, "m_centralTopicCombo");
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_tempateSelectionPanel, 0, 0);
            m_contentPanel.Controls.Add(m_separatorPanel, 0, 1);
            m_contentPanel.Controls.Add(m_stylePanel, 0, 2);
            m_contentPanel.Controls.Add(m_resetToDefaultButton, 0, 3);
            m_contentPanel.Name = "m_contentPanel";
            // 
            // m_resetToDefaultButton
            // 
            resources.ApplyResources(m_resetToDefaultButton, "m_resetToDefaultButton");
            m_resetToDefaultButton.Name = "m_resetToDefaultButton";
            m_resetToDefaultButton.UseVisualStyleBackColor = true;
            m_resetToDefaultButton.Click += new EventHandler(OnResetToDefault);
            // 
            // TemplateStylePage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_headerPanel);
            Name = "TemplateStylePage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_tempateSelectionPanel.ResumeLayout(false);
            m_tempateSelectionPanel.PerformLayout();
            m_separatorPanel.ResumeLayout(false);
            m_separatorPanel.PerformLayout();
            m_stylePanel.ResumeLayout(false);
            m_stylePanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private static void InitializeStyleCombo(ComponentResourceManager resources, ComboBox combo, string name)
        {
            resources.ApplyResources(combo, name);
            // DropDownList lets the user pick only names from the bound list, so every saved style
            // name comes from that list.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.FormattingEnabled = true;
            combo.Name = name;
        }

        private static void InitializeStyleLabel(ComponentResourceManager resources, Label label, string name)
        {
            resources.ApplyResources(label, name);
            label.Name = name;
        }
        #endregion
    }
}
