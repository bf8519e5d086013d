/*
 * Dialog warning about the embedded browser's Internet Explorer requirement. It takes its texts,
 * icon and picture from embedded resources, and on OK stores the checkbox state through
 * RegistryHelper.DisableIEWarning before closing.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace MindManagerViewer
{
    //
    // Summary:
    //     Customized warning form.
    public partial class IEWarning : Form
    {
        //
        // Summary:
        //     Initializes a new instance of the WarningForm.
        public IEWarning()
        {
            InitializeComponent();
            var a = Assembly.GetExecutingAssembly();
            var r = new ResourceManager("Mm8Browser.StringResources.ResStr", a);
            // A lookup that throws skips the remaining assignments, leaving those texts as the
            // designer set them. The resource set is released either way.
            try
            {
                btnOK.Text = r.GetString("IEWarningFormButtonOKText");
                lblWarningMessage.Text = r.GetString("IEWarningFormMessage");
                chbDisableWarning.Text = r.GetString("IEWarningFormCheckboxCaption");
                this.Text = r.GetString("IEWarningFormName");
            }
            catch { }//text not found
            finally
            {
                r.ReleaseAllResources();
            }
            using (var s = this.GetType().Assembly.GetManifestResourceStream("Mm8Browser.Resources.ico.Browser_crystal_ball.ico"))
            {
                this.Icon = new Icon(s);
            }
            using (var s = this.GetType().Assembly.GetManifestResourceStream("Mm8Browser.Resources.png.Browser_information.png"))
            {
                this.pbInformation.Image = Image.FromStream(s);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checkbox state is passed as is, and the form closes whether it is checked or
            // not.
            RegistryHelper.DisableIEWarning(chbDisableWarning.Checked);
            this.Close();
        }
    }
}
