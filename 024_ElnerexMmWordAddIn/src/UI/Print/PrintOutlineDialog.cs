/*
 * Shows a fixed dialog where the user picks a printer, a template, copy count, collation, print
 * range and outline content, and writes those choices back into the caller's PrintSettings. On
 * load, a null PrintSettings is replaced with a new one and its values are pushed into the
 * controls. Printers load first, because the copy and collate limits come from the printer
 * selected in the printer combo. Changing the printer re-applies those limits, and a flag keeps
 * the user's collate choice across printers that allow only one copy. Print saves the control
 * values and closes with OK; Cancel closes without saving.
 */
namespace Elnerex.MmWordAddIn.UI.Print
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Printing;
  using System.IO;
  using System.Linq;
  using System.Windows.Forms;
  using Elnerex.AddInLibrary;
  using Elnerex.MmWordAddIn.Data;
  using Elnerex.MmWordAddIn.Properties;
  using Elnerex.UI.Controls;
  using RadioButton = System.Windows.Forms.RadioButton; using CheckBox = System.Windows.Forms.CheckBox; using ComboBox = System.Windows.Forms.ComboBox; using PictureBox = System.Windows.Forms.PictureBox;

  /// <summary>
  /// Print dialog class for print outline.
  /// </summary>
  public class PrintOutlineDialog : Form
  {
    /// <summary>
    /// Supplies the folder that LoadFormatValues searches for templates.
    /// </summary>
    private IApplicationOptions m_options;
    /// <summary>
    /// The user's own collate choice, kept apart from the checkbox so it survives a printer that
    /// forces the box off.
    /// </summary>
    private bool m_isCollateChecked;
    /// <summary>
    /// Stays false while code, not the user, sets the collate checkbox, so OnCollateChanged does
    /// not record that forced value. It starts false, so the first load records the choice
    /// explicitly.
    /// </summary>
    private bool m_shouldChangeCollate;
    private List<string> m_printersNames = new List<string>();
    /// <summary>
    /// Pairs of display name (Item1) and lower-cased full path (Item2), bound to the format combo.
    /// </summary>
    private List<Tuple<string, string>> m_templatesNames = new List<Tuple<string, string>>();
    /// <summary>
    /// Used here only to ask whether any topics are selected.
    /// </summary>
    private IMapReader m_mapReader;

    /// <summary>
    /// Initializes a new instance of the
    ///   <see cref="Elnerex.MmWordAddIn.UI.Print.PrintOutlineDialog"/> class.
    /// </summary>
    /// <param name="options">Application settings.</param>
    public PrintOutlineDialog(IApplicationOptions options, IMapReader mapReader)
    {
      this.InitializeComponent();

      this.m_options = options;
      this.m_mapReader = mapReader;
    }

    /// <summary>
    /// Gets or sets print settings which are applied
    ///   to the outline print dialog.
    /// </summary>
    public PrintSettings PrintSettings { get; set; }

    /// <summary>
    /// Overrides OnLoad method to fill the dialog controls with print settings.
    /// </summary>
    /// <param name="e">Event arguements.</param>
    protected override void OnLoad(EventArgs e)
    {
      // Controls are filled before base.OnLoad raises the Load event, so Load handlers see the
      // loaded values.
      this.LoadSettings();
      base.OnLoad(e);
    }

    /// <summary>
    /// Swaps the illustration to match the checkbox and disposes the replaced image. The new state
    /// is stored only when m_shouldChangeCollate shows the user made the change.
    /// </summary>
    private void OnCollateChanged(object sender, EventArgs e)
    {
      var prevImage = this.m_collatePicture.Image;
      this.m_collatePicture.Image =
        this.m_collateChk.Checked
        ? Resources.PrintCollate
        : Resources.PrintNoCollate;
      prevImage.Dispose();

      if (this.m_shouldChangeCollate)
      {
        this.m_isCollateChecked = this.m_collateChk.Checked;
      }
    }

    private void LoadSettings()
    {
      if (this.PrintSettings == null)
      {
        this.PrintSettings = new PrintSettings();
      }

      // Order matters: UpdateByPrintSettings, reached from LoadPrintSettings, reads the printer
      // combo's selected value, so the printer list must be bound first.
      this.LoadPrinterNames();
      this.LoadFormatValues();
      this.LoadPrintSettings();
      this.LoadOutlineSettings();
    }

    private void LoadPrinterNames()
    {
      this.m_printersNames = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
      this.m_printersNames.Sort();
      this.m_printerCombo.DataSource = this.m_printersNames;

      // Selects the saved printer if it is still installed, otherwise the first name
      // alphabetically; with no printers there is no selection.
      if (this.m_printersNames.Contains(this.PrintSettings.PrinterSettings.PrinterName))
      {
        this.m_printerCombo.SelectedItem = this.PrintSettings.PrinterSettings.PrinterName;
      }
      else if (this.m_printersNames.Count > 0)
      {
        this.m_printerCombo.SelectedIndex = 0;
      }
    }

    private void LoadFormatValues()
    {
      var templatesFolder = this.m_options.OutlinePrintTemplateDirectory;
      if (Directory.Exists(templatesFolder))
      {
        // Only files matching *.dot directly in the folder are listed; each path is lower-cased
        // before it is stored.
        Directory.EnumerateFiles(templatesFolder, "*.dot").ForEach(
          x => this.m_templatesNames.Add(Tuple.Create(
            Path.GetFileNameWithoutExtension(x), x.ToLower())));
      }

      // A missing or empty folder leaves one default entry with an empty path, so the combo is
      // never empty.
      if (this.m_templatesNames.Count == 0)
      {
        this.m_templatesNames.Add(Tuple.Create(
          Resources.PrintOutline_DefaultFormat, string.Empty));
      }

      this.m_templatesNames.Sort((a, b) => string.Compare(a.Item1, b.Item1, StringComparison.CurrentCulture));
      this.m_formatCombo.DataSource = this.m_templatesNames;
      this.m_formatCombo.DisplayMember = "Item1";
      this.m_formatCombo.ValueMember = "Item2";

      // The comparison is exact and case-sensitive. A saved path matches only if it equals a
      // stored lower-cased path. SaveSettings stores the combo value, which is already
      // lower-cased.
      var foundIndex = this.m_templatesNames.FindIndex(
        x => x.Item2 == this.PrintSettings.PrinterSettings.TemplatePath);

      // An unmatched or missing path falls back to the first entry after sorting.
      if (foundIndex < 0)
      {
        foundIndex = 0;
      }

      this.m_formatCombo.SelectedIndex = foundIndex;
    }

    private void LoadOutlineSettings()
    {
      this.m_notesChk.Checked = this.PrintSettings.PrinterSettings.Content.PrintNotes;
      this.m_commentsChk.Checked = this.PrintSettings.PrinterSettings.Content.PrintComments;
      this.m_taskInfoChk.Checked = this.PrintSettings.PrinterSettings.Content.PrintTaskInfo;
      this.m_printAllTopicsBtn.Checked = this.PrintSettings.PrinterSettings.Content.PrintEmptyTopics;
      this.m_printContentTopicsBtn.Checked = !this.PrintSettings.PrinterSettings.Content.PrintEmptyTopics;

      // With no selected topics the option is disabled and left unchecked, so Whole map is chosen
      // even if the saved settings asked for selected topics.
      this.m_selectedTopicsBtn.Enabled = this.m_mapReader.SelectedTopics.Any();
      this.m_selectedTopicsBtn.Checked = this.m_selectedTopicsBtn.Enabled &&
        !this.PrintSettings.PrinterSettings.IsWholeMapPrint;
      this.m_wholeMapBtn.Checked = !this.m_selectedTopicsBtn.Checked;
    }

    private void LoadPrintSettings()
    {
      this.m_copiesCount.Value = this.PrintSettings.PrinterSettings.CopiesInfo.CopiesCount;
      if (this.m_copiesCount.Value < 1)
      {
        this.m_copiesCount.Value = 1;
      }

      // m_shouldChangeCollate is still false here, so the handler does not record this value; the
      // next line does.
      this.m_collateChk.Checked = this.PrintSettings.PrinterSettings.CopiesInfo.Collate;
      this.m_isCollateChecked = this.m_collateChk.Checked;

      // Runs last so the printer's copy limit can clamp the count just loaded.
      this.UpdateByPrintSettings();
    }

    private void UpdateByPrintSettings()
    {
      // A fresh PrinterSettings for the chosen name is used only to read that printer's
      // MaximumCopies.
      var printerSettings = new PrinterSettings();
      printerSettings.PrinterName = (string)this.m_printerCombo.SelectedValue;

      var isMultipleCopiesEnabled = printerSettings.MaximumCopies > 1;
      // Clamps to the printer's limit: 5 saved copies on a printer with a maximum of 1 become 1.
      // A printer that reports no limit (0, as Mono's CUPS printers do) counts as one copy.
      this.m_copiesCount.Value = Math.Min(
        this.m_copiesCount.Value, Math.Max(1, printerSettings.MaximumCopies));
      // Copies and collation can be edited only when the printer allows more than one copy.
      this.m_copiesCount.Enabled = isMultipleCopiesEnabled;
      this.m_collateChk.Enabled = isMultipleCopiesEnabled;

      this.m_shouldChangeCollate = false;
      // Example: collate is on and the user switches to a printer with a maximum of 1. The box is
      // cleared but m_isCollateChecked stays true, so switching back to a multi-copy printer
      // checks it again.
      this.m_collateChk.Checked = isMultipleCopiesEnabled && this.m_isCollateChecked;
      this.m_shouldChangeCollate = true;
    }

    private void OnPrint(object sender, EventArgs e)
    {
      // Values are written into PrintSettings before closing, so a caller that sees OK can read
      // them.
      this.SaveSettings();

      this.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.Close();
    }

    private void OnCancel(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Close();
    }

    private void SaveSettings()
    {
      this.PrintSettings.PrinterSettings.PrinterName = (string)this.m_printerCombo.SelectedValue;
      this.PrintSettings.PrinterSettings.IsWholeMapPrint = this.m_wholeMapBtn.Checked;

      // The spinner's range of 1 to 10000 fits in a short.
      this.PrintSettings.PrinterSettings.CopiesInfo.CopiesCount = (short)m_copiesCount.Value;
      // A checked but disabled box is not saved as collated.
      this.PrintSettings.PrinterSettings.CopiesInfo.Collate = this.m_collateChk.Checked && this.m_collateChk.Enabled;

      // For the default entry this is an empty string.
      this.PrintSettings.PrinterSettings.TemplatePath = (string)m_formatCombo.SelectedValue;

      this.PrintSettings.PrinterSettings.Content.PrintNotes = this.m_notesChk.Checked;
      this.PrintSettings.PrinterSettings.Content.PrintComments = this.m_commentsChk.Checked;
      this.PrintSettings.PrinterSettings.Content.PrintTaskInfo = this.m_taskInfoChk.Checked;
      // Only the all-topics button is saved; the other radio button is its complement, as restored
      // in LoadOutlineSettings.
      this.PrintSettings.PrinterSettings.Content.PrintEmptyTopics = this.m_printAllTopicsBtn.Checked;
    }

    /// <summary>
    /// Re-applies the copy and collate limits of the newly chosen printer.
    /// </summary>
    private void OnPrinterComboSelectedIndexChanged(object sender, EventArgs e)
    {
      this.UpdateByPrintSettings();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary> 
    /// <param name="disposing">Indicates to dispose of all managed resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the content of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_printOutlinePanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_leftPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_copiesCaption = new System.Windows.Forms.TableLayoutPanel();
      this.m_copiesLabel = new System.Windows.Forms.Label();
      this.m_copiesSeparator = new System.Windows.Forms.Label();
      this.m_printRangeCaption = new System.Windows.Forms.TableLayoutPanel();
      this.m_printRangeLabel = new System.Windows.Forms.Label();
      this.m_printRangeSeparator = new System.Windows.Forms.Label();
      this.m_printerCaption = new System.Windows.Forms.TableLayoutPanel();
      this.m_printerLabel = new System.Windows.Forms.Label();
      this.m_printerSeparator = new System.Windows.Forms.Label();
      this.m_copiesPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_copyCountLabel = new System.Windows.Forms.Label();
      this.m_copiesCount = new System.Windows.Forms.NumericUpDown();
      this.m_collatePicture = new System.Windows.Forms.PictureBox();
      this.m_collateChk = new System.Windows.Forms.CheckBox();
      this.m_printerCombo = new System.Windows.Forms.ComboBox();
      this.m_printRangePanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_wholeMapBtn = new System.Windows.Forms.RadioButton();
      this.m_selectedTopicsBtn = new System.Windows.Forms.RadioButton();
      this.m_rightPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_contentCaption = new System.Windows.Forms.TableLayoutPanel();
      this.m_contentLabel = new System.Windows.Forms.Label();
      this.m_contentSeparator = new System.Windows.Forms.Label();
      this.m_formatCaption = new System.Windows.Forms.TableLayoutPanel();
      this.m_formatLabel = new System.Windows.Forms.Label();
      this.m_formatSeparator = new System.Windows.Forms.Label();
      this.m_formatCombo = new System.Windows.Forms.ComboBox();
      this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_notesChk = new System.Windows.Forms.CheckBox();
      this.m_commentsChk = new System.Windows.Forms.CheckBox();
      this.m_taskInfoChk = new System.Windows.Forms.CheckBox();
      this.m_printAllTopicsBtn = new System.Windows.Forms.RadioButton();
      this.m_printContentTopicsBtn = new System.Windows.Forms.RadioButton();
      this.separator1 = new Elnerex.UI.Controls.Separator();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.m_printBtn = new System.Windows.Forms.Button();
      this.m_cancelBtn = new System.Windows.Forms.Button();
      this.m_printOutlinePanel.SuspendLayout();
      this.m_leftPanel.SuspendLayout();
      this.m_copiesCaption.SuspendLayout();
      this.m_printRangeCaption.SuspendLayout();
      this.m_printerCaption.SuspendLayout();
      this.m_copiesPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_copiesCount)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_collatePicture)).BeginInit();
      this.m_printRangePanel.SuspendLayout();
      this.m_rightPanel.SuspendLayout();
      this.m_contentCaption.SuspendLayout();
      this.m_formatCaption.SuspendLayout();
      this.m_contentPanel.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_printOutlinePanel
      // 
      this.m_printOutlinePanel.ColumnCount = 2;
      this.m_printOutlinePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.m_printOutlinePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.m_printOutlinePanel.Controls.Add(this.m_leftPanel, 0, 0);
      this.m_printOutlinePanel.Controls.Add(this.m_rightPanel, 1, 0);
      this.m_printOutlinePanel.Controls.Add(this.separator1, 0, 1);
      this.m_printOutlinePanel.Controls.Add(this.tableLayoutPanel1, 1, 2);
      this.m_printOutlinePanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_printOutlinePanel.Location = new System.Drawing.Point(0, 0);
      this.m_printOutlinePanel.Name = "m_printOutlinePanel";
      this.m_printOutlinePanel.RowCount = 3;
      this.m_printOutlinePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_printOutlinePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_printOutlinePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_printOutlinePanel.Size = new System.Drawing.Size(653, 304);
      this.m_printOutlinePanel.TabIndex = 0;
      // 
      // m_leftPanel
      // 
      this.m_leftPanel.AutoSize = true;
      this.m_leftPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_leftPanel.ColumnCount = 1;
      this.m_leftPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_leftPanel.Controls.Add(this.m_copiesCaption, 0, 4);
      this.m_leftPanel.Controls.Add(this.m_printRangeCaption, 0, 2);
      this.m_leftPanel.Controls.Add(this.m_printerCaption, 0, 0);
      this.m_leftPanel.Controls.Add(this.m_copiesPanel, 0, 5);
      this.m_leftPanel.Controls.Add(this.m_printerCombo, 0, 1);
      this.m_leftPanel.Controls.Add(this.m_printRangePanel, 0, 3);
      this.m_leftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_leftPanel.Location = new System.Drawing.Point(3, 3);
      this.m_leftPanel.Name = "m_leftPanel";
      this.m_leftPanel.RowCount = 7;
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
      this.m_leftPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_leftPanel.Size = new System.Drawing.Size(320, 239);
      this.m_leftPanel.TabIndex = 9;
      // 
      // m_copiesCaption
      // 
      this.m_copiesCaption.AutoSize = true;
      this.m_copiesCaption.ColumnCount = 2;
      this.m_copiesCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_copiesCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_copiesCaption.Controls.Add(this.m_copiesLabel, 0, 0);
      this.m_copiesCaption.Controls.Add(this.m_copiesSeparator, 1, 0);
      this.m_copiesCaption.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_copiesCaption.Location = new System.Drawing.Point(3, 139);
      this.m_copiesCaption.Name = "m_copiesCaption";
      this.m_copiesCaption.RowCount = 1;
      this.m_copiesCaption.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_copiesCaption.Size = new System.Drawing.Size(314, 17);
      this.m_copiesCaption.TabIndex = 10;
      // 
      // m_copiesLabel
      // 
      this.m_copiesLabel.AutoSize = true;
      this.m_copiesLabel.Location = new System.Drawing.Point(3, 0);
      this.m_copiesLabel.Name = "m_copiesLabel";
      this.m_copiesLabel.Size = new System.Drawing.Size(51, 17);
      this.m_copiesLabel.TabIndex = 0;
      this.m_copiesLabel.Text = "Copies";
      // 
      // m_copiesSeparator
      // 
      this.m_copiesSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_copiesSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_copiesSeparator.Location = new System.Drawing.Point(60, 7);
      this.m_copiesSeparator.Name = "m_copiesSeparator";
      this.m_copiesSeparator.Size = new System.Drawing.Size(251, 2);
      this.m_copiesSeparator.TabIndex = 1;
      // 
      // m_printRangeCaption
      // 
      this.m_printRangeCaption.AutoSize = true;
      this.m_printRangeCaption.ColumnCount = 2;
      this.m_printRangeCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_printRangeCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_printRangeCaption.Controls.Add(this.m_printRangeLabel, 0, 0);
      this.m_printRangeCaption.Controls.Add(this.m_printRangeSeparator, 1, 0);
      this.m_printRangeCaption.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_printRangeCaption.Location = new System.Drawing.Point(3, 56);
      this.m_printRangeCaption.Name = "m_printRangeCaption";
      this.m_printRangeCaption.RowCount = 1;
      this.m_printRangeCaption.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_printRangeCaption.Size = new System.Drawing.Size(314, 17);
      this.m_printRangeCaption.TabIndex = 9;
      // 
      // m_printRangeLabel
      // 
      this.m_printRangeLabel.AutoSize = true;
      this.m_printRangeLabel.Location = new System.Drawing.Point(3, 0);
      this.m_printRangeLabel.Name = "m_printRangeLabel";
      this.m_printRangeLabel.Size = new System.Drawing.Size(78, 17);
      this.m_printRangeLabel.TabIndex = 0;
      this.m_printRangeLabel.Text = "Print range";
      // 
      // m_printRangeSeparator
      // 
      this.m_printRangeSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_printRangeSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_printRangeSeparator.Location = new System.Drawing.Point(87, 7);
      this.m_printRangeSeparator.Name = "m_printRangeSeparator";
      this.m_printRangeSeparator.Size = new System.Drawing.Size(224, 2);
      this.m_printRangeSeparator.TabIndex = 1;
      // 
      // m_printerCaption
      // 
      this.m_printerCaption.AutoSize = true;
      this.m_printerCaption.ColumnCount = 2;
      this.m_printerCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_printerCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_printerCaption.Controls.Add(this.m_printerLabel, 0, 0);
      this.m_printerCaption.Controls.Add(this.m_printerSeparator, 1, 0);
      this.m_printerCaption.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_printerCaption.Location = new System.Drawing.Point(3, 3);
      this.m_printerCaption.Name = "m_printerCaption";
      this.m_printerCaption.RowCount = 1;
      this.m_printerCaption.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_printerCaption.Size = new System.Drawing.Size(314, 17);
      this.m_printerCaption.TabIndex = 8;
      // 
      // m_printerLabel
      // 
      this.m_printerLabel.AutoSize = true;
      this.m_printerLabel.Location = new System.Drawing.Point(3, 0);
      this.m_printerLabel.Name = "m_printerLabel";
      this.m_printerLabel.Size = new System.Drawing.Size(50, 17);
      this.m_printerLabel.TabIndex = 0;
      this.m_printerLabel.Text = "Printer";
      // 
      // m_printerSeparator
      // 
      this.m_printerSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_printerSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_printerSeparator.Location = new System.Drawing.Point(59, 7);
      this.m_printerSeparator.Name = "m_printerSeparator";
      this.m_printerSeparator.Size = new System.Drawing.Size(252, 2);
      this.m_printerSeparator.TabIndex = 1;
      // 
      // m_copiesPanel
      // 
      this.m_copiesPanel.ColumnCount = 2;
      this.m_copiesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.m_copiesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.m_copiesPanel.Controls.Add(this.m_copyCountLabel, 0, 0);
      this.m_copiesPanel.Controls.Add(this.m_copiesCount, 1, 0);
      this.m_copiesPanel.Controls.Add(this.m_collatePicture, 0, 1);
      this.m_copiesPanel.Controls.Add(this.m_collateChk, 1, 1);
      this.m_copiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_copiesPanel.Location = new System.Drawing.Point(3, 162);
      this.m_copiesPanel.Name = "m_copiesPanel";
      this.m_copiesPanel.RowCount = 2;
      this.m_copiesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_copiesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_copiesPanel.Size = new System.Drawing.Size(314, 74);
      this.m_copiesPanel.TabIndex = 12;
      // 
      // m_copyCountLabel
      // 
      this.m_copyCountLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_copyCountLabel.AutoSize = true;
      this.m_copyCountLabel.Location = new System.Drawing.Point(3, 5);
      this.m_copyCountLabel.Name = "m_copyCountLabel";
      this.m_copyCountLabel.Size = new System.Drawing.Size(123, 17);
      this.m_copyCountLabel.TabIndex = 0;
      this.m_copyCountLabel.Text = "Number of copies:";
      // 
      // m_copiesCount
      // 
      this.m_copiesCount.AutoSize = true;
      this.m_copiesCount.Location = new System.Drawing.Point(160, 3);
      this.m_copiesCount.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.m_copiesCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.m_copiesCount.Name = "m_copiesCount";
      this.m_copiesCount.Size = new System.Drawing.Size(68, 22);
      this.m_copiesCount.TabIndex = 1;
      this.m_copiesCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // m_collatePicture
      // 
      this.m_collatePicture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_collatePicture.Image = global::Elnerex.MmWordAddIn.Properties.Resources.PrintNoCollate;
      this.m_collatePicture.Location = new System.Drawing.Point(3, 31);
      this.m_collatePicture.Name = "m_collatePicture";
      this.m_collatePicture.Size = new System.Drawing.Size(151, 41);
      this.m_collatePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.m_collatePicture.TabIndex = 2;
      this.m_collatePicture.TabStop = false;
      // 
      // m_collateChk
      // 
      this.m_collateChk.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_collateChk.AutoSize = true;
      this.m_collateChk.Location = new System.Drawing.Point(160, 41);
      this.m_collateChk.Name = "m_collateChk";
      this.m_collateChk.Size = new System.Drawing.Size(73, 21);
      this.m_collateChk.TabIndex = 3;
      this.m_collateChk.Text = "Collate";
      this.m_collateChk.UseVisualStyleBackColor = true;
      this.m_collateChk.CheckedChanged += new System.EventHandler(this.OnCollateChanged);
      // 
      // m_printerCombo
      // 
      this.m_printerCombo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_printerCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_printerCombo.FormattingEnabled = true;
      this.m_printerCombo.Location = new System.Drawing.Point(7, 26);
      this.m_printerCombo.Margin = new System.Windows.Forms.Padding(7, 3, 7, 3);
      this.m_printerCombo.Name = "m_printerCombo";
      this.m_printerCombo.Size = new System.Drawing.Size(306, 24);
      this.m_printerCombo.TabIndex = 13;
      this.m_printerCombo.SelectedIndexChanged += new System.EventHandler(this.OnPrinterComboSelectedIndexChanged);
      // 
      // m_printRangePanel
      // 
      this.m_printRangePanel.AutoSize = true;
      this.m_printRangePanel.ColumnCount = 1;
      this.m_printRangePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_printRangePanel.Controls.Add(this.m_wholeMapBtn, 0, 0);
      this.m_printRangePanel.Controls.Add(this.m_selectedTopicsBtn, 0, 1);
      this.m_printRangePanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_printRangePanel.Location = new System.Drawing.Point(3, 79);
      this.m_printRangePanel.Name = "m_printRangePanel";
      this.m_printRangePanel.RowCount = 2;
      this.m_printRangePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_printRangePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_printRangePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.m_printRangePanel.Size = new System.Drawing.Size(314, 54);
      this.m_printRangePanel.TabIndex = 11;
      // 
      // m_wholeMapBtn
      // 
      this.m_wholeMapBtn.AutoSize = true;
      this.m_wholeMapBtn.Location = new System.Drawing.Point(3, 3);
      this.m_wholeMapBtn.Name = "m_wholeMapBtn";
      this.m_wholeMapBtn.Size = new System.Drawing.Size(100, 21);
      this.m_wholeMapBtn.TabIndex = 0;
      this.m_wholeMapBtn.TabStop = true;
      this.m_wholeMapBtn.Text = "Whole map";
      this.m_wholeMapBtn.UseVisualStyleBackColor = true;
      // 
      // m_selectedTopicsBtn
      // 
      this.m_selectedTopicsBtn.AutoSize = true;
      this.m_selectedTopicsBtn.Location = new System.Drawing.Point(3, 30);
      this.m_selectedTopicsBtn.Name = "m_selectedTopicsBtn";
      this.m_selectedTopicsBtn.Size = new System.Drawing.Size(125, 21);
      this.m_selectedTopicsBtn.TabIndex = 1;
      this.m_selectedTopicsBtn.TabStop = true;
      this.m_selectedTopicsBtn.Text = "Selected topics";
      this.m_selectedTopicsBtn.UseVisualStyleBackColor = true;
      // 
      // m_rightPanel
      // 
      this.m_rightPanel.AutoSize = true;
      this.m_rightPanel.ColumnCount = 1;
      this.m_rightPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_rightPanel.Controls.Add(this.m_contentCaption, 0, 2);
      this.m_rightPanel.Controls.Add(this.m_formatCaption, 0, 0);
      this.m_rightPanel.Controls.Add(this.m_formatCombo, 0, 1);
      this.m_rightPanel.Controls.Add(this.m_contentPanel, 0, 3);
      this.m_rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_rightPanel.Location = new System.Drawing.Point(329, 3);
      this.m_rightPanel.Name = "m_rightPanel";
      this.m_rightPanel.RowCount = 5;
      this.m_rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_rightPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_rightPanel.Size = new System.Drawing.Size(321, 239);
      this.m_rightPanel.TabIndex = 10;
      // 
      // m_contentCaption
      // 
      this.m_contentCaption.AutoSize = true;
      this.m_contentCaption.ColumnCount = 2;
      this.m_contentCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_contentCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_contentCaption.Controls.Add(this.m_contentLabel, 0, 0);
      this.m_contentCaption.Controls.Add(this.m_contentSeparator, 1, 0);
      this.m_contentCaption.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_contentCaption.Location = new System.Drawing.Point(3, 56);
      this.m_contentCaption.Name = "m_contentCaption";
      this.m_contentCaption.RowCount = 1;
      this.m_contentCaption.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_contentCaption.Size = new System.Drawing.Size(315, 17);
      this.m_contentCaption.TabIndex = 10;
      // 
      // m_contentLabel
      // 
      this.m_contentLabel.AutoSize = true;
      this.m_contentLabel.Location = new System.Drawing.Point(3, 0);
      this.m_contentLabel.Name = "m_contentLabel";
      this.m_contentLabel.Size = new System.Drawing.Size(57, 17);
      this.m_contentLabel.TabIndex = 0;
      this.m_contentLabel.Text = "Content";
      // 
      // m_contentSeparator
      // 
      this.m_contentSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_contentSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_contentSeparator.Location = new System.Drawing.Point(66, 7);
      this.m_contentSeparator.Name = "m_contentSeparator";
      this.m_contentSeparator.Size = new System.Drawing.Size(246, 2);
      this.m_contentSeparator.TabIndex = 1;
      // 
      // m_formatCaption
      // 
      this.m_formatCaption.AutoSize = true;
      this.m_formatCaption.ColumnCount = 2;
      this.m_formatCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_formatCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_formatCaption.Controls.Add(this.m_formatLabel, 0, 0);
      this.m_formatCaption.Controls.Add(this.m_formatSeparator, 1, 0);
      this.m_formatCaption.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_formatCaption.Location = new System.Drawing.Point(3, 3);
      this.m_formatCaption.Name = "m_formatCaption";
      this.m_formatCaption.RowCount = 1;
      this.m_formatCaption.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_formatCaption.Size = new System.Drawing.Size(315, 17);
      this.m_formatCaption.TabIndex = 9;
      // 
      // m_formatLabel
      // 
      this.m_formatLabel.AutoSize = true;
      this.m_formatLabel.Location = new System.Drawing.Point(3, 0);
      this.m_formatLabel.Name = "m_formatLabel";
      this.m_formatLabel.Size = new System.Drawing.Size(52, 17);
      this.m_formatLabel.TabIndex = 0;
      this.m_formatLabel.Text = "Format";
      // 
      // m_formatSeparator
      // 
      this.m_formatSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.m_formatSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_formatSeparator.Location = new System.Drawing.Point(61, 7);
      this.m_formatSeparator.Name = "m_formatSeparator";
      this.m_formatSeparator.Size = new System.Drawing.Size(251, 2);
      this.m_formatSeparator.TabIndex = 1;
      // 
      // m_formatCombo
      // 
      this.m_formatCombo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_formatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_formatCombo.FormattingEnabled = true;
      this.m_formatCombo.Location = new System.Drawing.Point(7, 26);
      this.m_formatCombo.Margin = new System.Windows.Forms.Padding(7, 3, 7, 3);
      this.m_formatCombo.Name = "m_formatCombo";
      this.m_formatCombo.Size = new System.Drawing.Size(307, 24);
      this.m_formatCombo.Sorted = false;
      this.m_formatCombo.TabIndex = 11;
      // 
      // m_contentPanel
      // 
      this.m_contentPanel.AutoSize = true;
      this.m_contentPanel.ColumnCount = 1;
      this.m_contentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_contentPanel.Controls.Add(this.m_notesChk, 0, 0);
      this.m_contentPanel.Controls.Add(this.m_commentsChk, 0, 1);
      this.m_contentPanel.Controls.Add(this.m_taskInfoChk, 0, 2);
      this.m_contentPanel.Controls.Add(this.m_printAllTopicsBtn, 0, 4);
      this.m_contentPanel.Controls.Add(this.m_printContentTopicsBtn, 0, 5);
      this.m_contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_contentPanel.Location = new System.Drawing.Point(3, 79);
      this.m_contentPanel.Name = "m_contentPanel";
      this.m_contentPanel.RowCount = 6;
      this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
      this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_contentPanel.Size = new System.Drawing.Size(315, 142);
      this.m_contentPanel.TabIndex = 12;
      // 
      // m_notesChk
      // 
      this.m_notesChk.AutoSize = true;
      this.m_notesChk.Location = new System.Drawing.Point(3, 3);
      this.m_notesChk.Name = "m_notesChk";
      this.m_notesChk.Size = new System.Drawing.Size(98, 21);
      this.m_notesChk.TabIndex = 0;
      this.m_notesChk.Text = "Print notes";
      this.m_notesChk.UseVisualStyleBackColor = true;
      // 
      // m_commentsChk
      // 
      this.m_commentsChk.AutoSize = true;
      this.m_commentsChk.Location = new System.Drawing.Point(3, 30);
      this.m_commentsChk.Name = "m_commentsChk";
      this.m_commentsChk.Size = new System.Drawing.Size(171, 21);
      this.m_commentsChk.TabIndex = 1;
      this.m_commentsChk.Text = "Print review comments";
      this.m_commentsChk.UseVisualStyleBackColor = true;
      // 
      // m_taskInfoChk
      // 
      this.m_taskInfoChk.AutoSize = true;
      this.m_taskInfoChk.Location = new System.Drawing.Point(3, 57);
      this.m_taskInfoChk.Name = "m_taskInfoChk";
      this.m_taskInfoChk.Size = new System.Drawing.Size(163, 21);
      this.m_taskInfoChk.TabIndex = 2;
      this.m_taskInfoChk.Text = "Print task information";
      this.m_taskInfoChk.UseVisualStyleBackColor = true;
      // 
      // m_printAllTopicsBtn
      // 
      this.m_printAllTopicsBtn.AutoSize = true;
      this.m_printAllTopicsBtn.Location = new System.Drawing.Point(3, 89);
      this.m_printAllTopicsBtn.Name = "m_printAllTopicsBtn";
      this.m_printAllTopicsBtn.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
      this.m_printAllTopicsBtn.Size = new System.Drawing.Size(117, 22);
      this.m_printAllTopicsBtn.TabIndex = 3;
      this.m_printAllTopicsBtn.TabStop = true;
      this.m_printAllTopicsBtn.Text = "Print all topics";
      this.m_printAllTopicsBtn.UseVisualStyleBackColor = true;
      // 
      // m_printContentTopicsBtn
      // 
      this.m_printContentTopicsBtn.AutoSize = true;
      this.m_printContentTopicsBtn.Location = new System.Drawing.Point(3, 117);
      this.m_printContentTopicsBtn.Name = "m_printContentTopicsBtn";
      this.m_printContentTopicsBtn.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      this.m_printContentTopicsBtn.Size = new System.Drawing.Size(215, 22);
      this.m_printContentTopicsBtn.TabIndex = 4;
      this.m_printContentTopicsBtn.TabStop = true;
      this.m_printContentTopicsBtn.Text = "Print only topics with contents";
      this.m_printContentTopicsBtn.UseVisualStyleBackColor = true;
      // 
      // separator1
      // 
      this.m_printOutlinePanel.SetColumnSpan(this.separator1, 2);
      this.separator1.DividerColor = System.Drawing.SystemColors.ControlDark;
      this.separator1.DividerColor2 = System.Drawing.SystemColors.ControlDark;
      this.separator1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.separator1.Location = new System.Drawing.Point(3, 248);
      this.separator1.Name = "separator1";
      this.separator1.Size = new System.Drawing.Size(647, 1);
      this.separator1.TabIndex = 11;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.AutoSize = true;
      this.tableLayoutPanel1.ColumnCount = 3;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.Controls.Add(this.m_printBtn, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.m_cancelBtn, 2, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(329, 255);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.Size = new System.Drawing.Size(321, 46);
      this.tableLayoutPanel1.TabIndex = 12;
      // 
      // m_printBtn
      // 
      this.m_printBtn.AutoSize = true;
      this.m_printBtn.Location = new System.Drawing.Point(122, 3);
      this.m_printBtn.Name = "m_printBtn";
      this.m_printBtn.Size = new System.Drawing.Size(95, 27);
      this.m_printBtn.TabIndex = 0;
      this.m_printBtn.Text = "Print";
      this.m_printBtn.UseVisualStyleBackColor = true;
      this.m_printBtn.Click += new System.EventHandler(this.OnPrint);
      // 
      // m_cancelBtn
      // 
      this.m_cancelBtn.AutoSize = true;
      this.m_cancelBtn.Location = new System.Drawing.Point(223, 3);
      this.m_cancelBtn.Name = "m_cancelBtn";
      this.m_cancelBtn.Size = new System.Drawing.Size(95, 27);
      this.m_cancelBtn.TabIndex = 1;
      this.m_cancelBtn.Text = "Cancel";
      this.m_cancelBtn.UseVisualStyleBackColor = true;
      this.m_cancelBtn.Click += new System.EventHandler(this.OnCancel);
      // 
      // PrintOutlineDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(653, 304);
      this.Controls.Add(this.m_printOutlinePanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PrintOutlineDialog";
      this.Text = "Outline Print";
      this.m_printOutlinePanel.ResumeLayout(false);
      this.m_printOutlinePanel.PerformLayout();
      this.m_leftPanel.ResumeLayout(false);
      this.m_leftPanel.PerformLayout();
      this.m_copiesCaption.ResumeLayout(false);
      this.m_copiesCaption.PerformLayout();
      this.m_printRangeCaption.ResumeLayout(false);
      this.m_printRangeCaption.PerformLayout();
      this.m_printerCaption.ResumeLayout(false);
      this.m_printerCaption.PerformLayout();
      this.m_copiesPanel.ResumeLayout(false);
      this.m_copiesPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_copiesCount)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_collatePicture)).EndInit();
      this.m_printRangePanel.ResumeLayout(false);
      this.m_printRangePanel.PerformLayout();
      this.m_rightPanel.ResumeLayout(false);
      this.m_rightPanel.PerformLayout();
      this.m_contentCaption.ResumeLayout(false);
      this.m_contentCaption.PerformLayout();
      this.m_formatCaption.ResumeLayout(false);
      this.m_formatCaption.PerformLayout();
      this.m_contentPanel.ResumeLayout(false);
      this.m_contentPanel.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }

    private IContainer components;

    private TableLayoutPanel m_printOutlinePanel;
    private TableLayoutPanel m_leftPanel;
    private TableLayoutPanel m_copiesCaption;
    private Label m_copiesLabel;
    private Label m_copiesSeparator;
    private TableLayoutPanel m_printRangeCaption;
    private Label m_printRangeLabel;
    private Label m_printRangeSeparator;
    private TableLayoutPanel m_printerCaption;
    private Label m_printerLabel;
    private Label m_printerSeparator;
    private TableLayoutPanel m_printRangePanel;
    private RadioButton m_wholeMapBtn;
    private RadioButton m_selectedTopicsBtn;
    private TableLayoutPanel m_copiesPanel;
    private ComboBox m_printerCombo;
    private TableLayoutPanel m_rightPanel;
    private TableLayoutPanel m_contentCaption;
    private Label m_contentLabel;
    private Label m_contentSeparator;
    private TableLayoutPanel m_formatCaption;
    private Label m_formatLabel;
    private Label m_formatSeparator;
    private ComboBox m_formatCombo;
    private Label m_copyCountLabel;
    private TableLayoutPanel m_contentPanel;
    private CheckBox m_notesChk;
    private CheckBox m_commentsChk;
    private CheckBox m_taskInfoChk;
    private RadioButton m_printAllTopicsBtn;
    private RadioButton m_printContentTopicsBtn;
    private NumericUpDown m_copiesCount;
    private PictureBox m_collatePicture;
    private CheckBox m_collateChk;

    private Separator separator1;
    private TableLayoutPanel tableLayoutPanel1;
    private Button m_printBtn;
    private Button m_cancelBtn;
  }
}
