/*
 * Wizard stage that asks for a site URL. The text box is loaded from and saved to the
 * StageEnterSiteURL model, and each edit reports data entry to the base class.
 */
using System;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
  public partial class StageUIEnterSiteURL : BaseWizardStageUI
  {
    public StageUIEnterSiteURL(BaseWizardStage stageModel)
      : base(stageModel)
    {
      InitializeComponent();
      loadResources();
    }

    private void loadResources()
    {
      lblPromptEnterSiteURL.Text = TelmeTro.Wiz_EnterSiteUrl;
    }

    /// <summary>
    /// The text is stored as typed, and the method always returns true.
    /// </summary>
    protected override bool uiToModel()
    {
      (_baseModel as StageEnterSiteURL).SiteURL = txtSiteURL.Text;
      return true;
    }

    protected override void modelToUI()
    {
      txtSiteURL.Text = (_baseModel as StageEnterSiteURL).SiteURL;
    }

    private void txtSiteURL_TextChanged(object sender, EventArgs e)
    {
      handleDataEntry();
    }
  }
}
