/*
 * Fills the designer-built about dialog with localized text from Resources and shows the running
 * assembly's version. The close button closes the form, and the link label opens a support web
 * page.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Elnerex.CaptureTool.Properties;

namespace Elnerex.CaptureTool
{
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the labels written here, and it
            // overwrites the placeholder texts the designer set.
            InitializeFromResources();
        }

        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnLinkLabelClick(object sender, EventArgs e)
        {
            m_linkLabel.LinkVisited = true;

            Process.Start("https://www.support.example/support/customer-support/");
        }

        private void InitializeFromResources()
        {
            Text = Resources.WindowTitle;
            
            m_aboutLabel.Text = Resources.About;
            m_descriptionLabel.Text = Resources.AboutDescription;
            m_copyrightLabel.Text = Resources.Copyright;
            m_linkLabel.Text = Resources.SupportLink;
            m_closeButton.Text = Resources.CloseButtonTitle;

            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string majorMinorBuildVersion = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            m_versionLabel.Text = string.Format(Resources.Version, majorMinorBuildVersion);
        }
    }
}
