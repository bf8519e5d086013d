/*
 * Small tool window that shows the caption passed to its constructor, copied into its label when
 * the form loads.
 */
using System;
using System.Windows.Forms;

namespace Elnerex.MmOpml
{
  public partial class ProgressIndicator : Form
  {
    private string _caption;

    public ProgressIndicator(string caption)
    {
      _caption = caption;
      InitializeComponent();
    }

    private void ProgressIndicator_Load(object sender, EventArgs e)
    {
      _progressCaption.Text = _caption;
    }
  }
}
