/*
 * Wizard page where the user picks between the Outlined and Pivot export layouts.
 * UpdateData(false) shows the stored LayoutType, falling back to Outlined for any other value;
 * UpdateData(true) writes the checked choice back and sets Settings.Mode to Custom.
 */
using System.Drawing;
using System.Windows.Forms;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.UI.Controls.Wizard;


namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
	public partial class LayoutPage : Page
	{
		public LayoutPage()
		{
			this.InitializeComponent();
			this.InitializeResources();
		}

		public override string Title => Resources.PageLayout_Title;
		internal ExportWizard.SettingsInfo Settings { get; set; }

		public override void UpdateData(bool save)
		{
			base.UpdateData(save);
			var settings = Settings.ExportSettings;

			if (save)
			{
				Settings.Mode = ExportWizardMode.Custom;

				// If neither button is checked, LayoutType keeps its previous value.
				if (m_layoutOutlinedButton.Checked)
					settings.LayoutType = LayoutType.Outlined;
				else if (m_layoutPivotButton.Checked)
					settings.LayoutType = LayoutType.Pivot;
			}
			else
			{
				ParentWizard.SetNavigationButtonsVisible(true);

				switch (settings.LayoutType)
				{
					case LayoutType.Outlined:
						m_layoutOutlinedButton.Checked = true;
						m_layoutPivotButton.Checked = false;
						break;
					case LayoutType.Pivot:
						m_layoutOutlinedButton.Checked = false;
						m_layoutPivotButton.Checked = true;
						break;
					default:
						m_layoutOutlinedButton.Checked = true;
						m_layoutPivotButton.Checked = false;
						break;
				}
			}
		}

		private void InitializeResources()
		{
			// Keeps the designer's font size but switches to the system caption font family.
			m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
		}
	}
}
