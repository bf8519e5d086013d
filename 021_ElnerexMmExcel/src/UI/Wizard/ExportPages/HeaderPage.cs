/*
 * A wizard page that lets the user choose whether the export writes a header row and, for formats
 * that support both fonts and colors, pick the header's font style, size and background color
 * while a preview control shows the result. UpdateData(false) fills the controls from the export
 * settings under a guard flag, so the control event handlers, which all just call UpdateControls,
 * do nothing mid-load; UpdateData(true) writes the choices back and switches the wizard to custom
 * mode. Default header colors come once from the settings' reader. A background equal to the
 * default is stored as Transparent, and a stored Transparent is shown as the default.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MmExcel.Core;
using Elnerex.UI.Controls;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    public partial class HeaderPage : Page
    {
        #region constructor
        public HeaderPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it changes the controls that call creates.
            InitializeResources();
        }
        #endregion

        #region public properties
        public override string Title
        {
            get { return Properties.Resources.PageHeader_Title; }
        }
        #endregion

        #region public - implements Page
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);
            var settings = Settings.ExportSettings;
            if (save)
            {
                Settings.Mode = ExportWizardMode.Custom;
                if (ExportWizardUtils.IsSupportsFonts(Format) && ExportWizardUtils.IsSupportColors(Format))
                {
                    // The style combo uses (FontStyle)(-1) and the size combo uses 0 to mean "not
                    // chosen"; both become null here, so a size of 12 is saved as 12 but 0 is
                    // saved as null.
                    var fontStyle = m_fontStyleComboBox.SelectedValue == (FontStyle)(-1) ? (FontStyle?)null : m_fontStyleComboBox.SelectedValue;
                    var fontSize = m_fontSizeComboBox.SelectedValue == 0 ? (float?)null : m_fontSizeComboBox.SelectedValue;

                    // Font and color values are only written for formats that support both, so for
                    // other formats the header keeps its earlier values, while Build is always
                    // written.
                    settings.Header.FillColor = GetHeaderBackgroundColor();
                    settings.Header.TextColor = GetHeaderTextColor();
                    settings.Header.LineColor = GetHeaderLineColor();
                    settings.Header.FontSize = fontSize;
                    settings.Header.FontStyleAttributes = fontStyle;
                }
                settings.Header.Build = m_includeHeaderButton.Checked;
            }
            else
            {
                // The flag stays set while the controls are filled, so the events raised by
                // setting Checked and SelectedValue skip UpdateControls; a single refresh follows
                // once the guard is disposed.
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);
                    // Must precede SetupHeadreColors, which reads m_defaultBackColor.Value when
                    // the stored fill is Transparent.
                    InitDefaultColors();
                    m_includeHeaderButton.Checked = settings.Header.Build;
                    m_skipHeaderButton.Checked = !settings.Header.Build;
                    // Reverses the save mapping: a null setting becomes the combo's "not chosen"
                    // value.
                    m_fontStyleComboBox.SelectedValue = settings.Header.FontStyleAttributes ?? (FontStyle)(-1);
                    m_fontSizeComboBox.SelectedValue = settings.Header.FontSize ?? 0;
                    SetupHeadreColors(settings.Header.FillColor);
                }
            }
            // Runs for both load and save, after the guard has cleared the flag.
            UpdateControls();
        }
        #endregion

        #region internal properties

        internal ExportWizard.SettingsInfo Settings { get; set; }

        internal ExportFormat Format
        {
            // Falls back to Excel while Settings is null.
            get { return Settings?.Format ?? ExportFormat.Excel; }
        }
        #endregion

        #region event handlers

        private void OnFontStyleChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnFontSizeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnBackgroundColorChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }


        private void OnIncludeHeaderChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        #endregion

        #region private methods
        private void InitializeResources()
        {
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
            m_editHeaderLable.Font = m_headerLabel.Font;

            m_backgroundColorComboBox.AddStandardColors(true);
            UpdateControls();
        }
        private void InitDefaultColors()
        {
            // Defaults are read only while one is still null, so later loads keep the first values
            // and don't add the default entry again.
            if(m_defaultBackColor == null || m_defaultTextColor == null || m_defaultLineColor == null)
            {
                m_defaultBackColor = DataUtils.GetHeaderDefaultFillColor(Settings.Reader);
                m_defaultTextColor = DataUtils.GetHeaderDefaultTextColor(Settings.Reader);
                m_defaultLineColor = DataUtils.GetHeaderDefaultLineColor(Settings.Reader);
                // A transparent default gets no list entry.
                if(!GraphicsUtils.IsTransparent(m_defaultBackColor.Value))
                {
                    // Drops any existing entry of the same color so it appears once, at index 0
                    // with the default label; if the default is White and White sits at index 3,
                    // that entry moves to the top.
                    var existsIndex = m_backgroundColorComboBox.Items.Cast<ColorListComboBox.ColorInfo>().FindIndex((c) => c.Color == m_defaultBackColor);
                    if(existsIndex >= 0 && existsIndex < m_backgroundColorComboBox.Items.Count)
                        m_backgroundColorComboBox.Items.RemoveAt(existsIndex);
                    m_backgroundColorComboBox.Items.Insert(0, new ColorListComboBox.ColorInfo(m_defaultBackColor.Value) { Text = Properties.Resources.Color_Default});
                }
            }
        }
        private void UpdateControls()
        {
            if(!m_updatingData)
            {
                var includeHeader = m_includeHeaderButton.Checked;
                if(includeHeader)
                {

                    var fontStyle = m_fontStyleComboBox.SelectedValue == (FontStyle)(-1) ? (FontStyle?)null : m_fontStyleComboBox.SelectedValue;
                    var fontSize = m_fontSizeComboBox.SelectedValue == 0 ? (float?)null : m_fontSizeComboBox.SelectedValue;

                    // Transparent defaults fall back to this page's own colors for the preview.
                    var defaultBackColor = GraphicsUtils.IsTransparent(m_defaultBackColor.Value) ? BackColor : m_defaultBackColor.Value;
                    var defaultTextColor = GraphicsUtils.IsTransparent(m_defaultTextColor.Value) ? ForeColor : m_defaultTextColor.Value;


                    var backgroundColor = GetHeaderBackgroundColor();
                    var textColor = GetHeaderTextColor();

                    // A Transparent result means the default was picked, so the preview shows the
                    // default; a null result falls through to the page color below.
                    var backColor = (backgroundColor == Color.Transparent) ? defaultBackColor : backgroundColor;
                    var frontColor = (textColor == Color.Transparent) ? defaultTextColor: textColor;
                    m_fontPreview.BackColor = backColor ?? BackColor;
                    m_fontPreview.ForeColor = frontColor ?? ForeColor;
                    m_fontPreview.FontSize = fontSize ?? this.Font.Size;
                    m_fontPreview.FontStyle = fontStyle ?? this.Font.Style;
                    m_fontPreview.Invalidate();
                }
                // Visibility depends only on the format; enabling also needs the include-header
                // choice.
                var sectionsFontsColorsEnabled = ExportWizardUtils.IsSupportsFonts(Format) && ExportWizardUtils.IsSupportColors(Format);
                m_fontEditorPanel.Visible = sectionsFontsColorsEnabled;
                m_editHeaderLable.Visible = sectionsFontsColorsEnabled;
                m_fontEditorPanel.Enabled = sectionsFontsColorsEnabled && includeHeader;
            }
        }
        private void SetupHeadreColors(Color? fillColor)
        {
            // Without a stored fill color the combo shows its "none" entry.
            var backgroundColor = ColorListComboBox.c_none;
            if(fillColor.HasValue)
            {
                backgroundColor = fillColor.Value == Color.Transparent ? m_defaultBackColor.Value : fillColor.Value;
            }
            m_backgroundColorComboBox.SelectedValue = backgroundColor;
        }
        private Color? GetHeaderBackgroundColor()
        {
            // "None" becomes null, and a color equal to the default becomes Transparent, so the
            // saved value means "use the default" rather than a fixed color.
            Color? bg = m_backgroundColorComboBox.SelectedValue == ColorListComboBox.c_none ? (Color?)null : m_backgroundColorComboBox.SelectedValue;
            if(bg != null && bg == m_defaultBackColor.Value)
                bg = Color.Transparent;
            return bg;
        }
        private Color? GetHeaderTextColor()
        {
            // A concrete background gets a black or white text color chosen for contrast; null and
            // Transparent pass through unchanged.
            var backColor = GetHeaderBackgroundColor();
            Color? textColor = (backColor != null && backColor != Color.Transparent) ?
                GraphicsUtils.GetContrastBW(backColor.Value) : backColor;
            return textColor;
        }

        /// <summary>
        /// Returns null in every case, so UpdateData always saves a null line color.
        /// </summary>
        private Color? GetHeaderLineColor()
        {
            return null;
        }
        #endregion

        #region private data
        /// <summary>
        /// Set only while UpdateData loads controls; UpdateControls does nothing while it is true.
        /// </summary>
        private bool m_updatingData = false;
        private Color? m_defaultBackColor;
        private Color? m_defaultTextColor;
        private Color? m_defaultLineColor;
        #endregion
    }
}
