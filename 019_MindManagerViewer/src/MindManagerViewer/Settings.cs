using System;
using System.Windows.Forms;

namespace MindManagerViewer
{
    /// <summary>
    /// The viewer's page in the host's options (ApplicationHelper adds it): the home page, the Office preview
    /// and the IE warning. ReadSettings fills it from the registry, SaveSettings writes it back.
    /// </summary>
    public class Settings : UserControl
    {
        private Label lblHomePage;
        private TextBox txtHomePage;
        private CheckBox chbOfficePreview;
        private CheckBox chbDisableIEWarning;

        public Settings()
        {
            InitializeComponent();
            lblHomePage.Text = Utility.GetResourceString("HomeButton");
            chbOfficePreview.Text = Utility.GetResourceString("OfficePreview");
            chbDisableIEWarning.Text = Utility.GetResourceString("IEWarningFormCheckboxCaption");
        }

        private void InitializeComponent()
        {
            this.lblHomePage = new Label();
            this.txtHomePage = new TextBox();
            this.chbOfficePreview = new CheckBox();
            this.chbDisableIEWarning = new CheckBox();
            this.SuspendLayout();
            this.lblHomePage.Location = new System.Drawing.Point(12, 15);
            this.lblHomePage.Name = "lblHomePage";
            this.lblHomePage.Size = new System.Drawing.Size(80, 20);
            this.txtHomePage.Location = new System.Drawing.Point(95, 12);
            this.txtHomePage.Name = "txtHomePage";
            this.txtHomePage.Size = new System.Drawing.Size(280, 20);
            this.chbOfficePreview.Location = new System.Drawing.Point(12, 45);
            this.chbOfficePreview.Name = "chbOfficePreview";
            this.chbOfficePreview.Size = new System.Drawing.Size(360, 20);
            this.chbDisableIEWarning.Location = new System.Drawing.Point(12, 72);
            this.chbDisableIEWarning.Name = "chbDisableIEWarning";
            this.chbDisableIEWarning.Size = new System.Drawing.Size(360, 20);
            this.Controls.Add(this.lblHomePage);
            this.Controls.Add(this.txtHomePage);
            this.Controls.Add(this.chbOfficePreview);
            this.Controls.Add(this.chbDisableIEWarning);
            this.Name = "Settings";
            this.Size = new System.Drawing.Size(390, 110);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void ReadSettings()
        {
            txtHomePage.Text = RegistryHelper.HomePage;
            chbOfficePreview.Checked = RegistryHelper.OfficePreview;
            chbDisableIEWarning.Checked = !RegistryHelper.IsIEWarningEnabled();
        }

        public void SaveSettings()
        {
            RegistryHelper.HomePage = txtHomePage.Text.Trim();
            RegistryHelper.OfficePreview = chbOfficePreview.Checked;
            if (chbDisableIEWarning.Checked)
            {
                RegistryHelper.DisableIEWarning(saveToRegistry: true);
            }
            else
            {
                RegistryHelper.EnableIEWarning();
            }
        }
    }
}
