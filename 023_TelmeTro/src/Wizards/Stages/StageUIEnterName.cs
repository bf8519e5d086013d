/*
 * Wizard stage that asks for a display name. The text box is loaded from the StageEnterName model
 * by modelToUI and written back by uiToModel. Each edit reports data entry to the base class.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
  public partial class StageUIEnterName : BaseWizardStageUI
  {
    const string StageKey = "EnterNameUI";
    private string _promptText = "";

    public StageUIEnterName(BaseWizardStage stageModel) : base(stageModel)
    {
      InitializeComponent();
      loadResources();
    }

    public string Prompt
    {
      get
      {
        return _promptText;
      }
      set
      {
        _promptText = value;
      }
    }

    private void loadResources()
    {
      lblPromptEnterName.Text = TelmeTro.Wiz_EnterMapPartname;
    }

    /// <summary>
    /// The stage model must be a StageEnterName; otherwise the cast yields null and this line
    /// throws. Any text, including empty, is accepted here because it always returns true.
    /// </summary>
    protected override bool uiToModel()
    {
      (_baseModel as StageEnterName).DisplayName = txtName.Text;
      return true;
    }

    protected override void modelToUI()
    {
      txtName.Text = (_baseModel as StageEnterName).DisplayName;
    }

    /// <summary>
    /// Runs on every keystroke, so the base class sees each change as it happens.
    /// </summary>
    private void txtName_TextChanged(object sender, EventArgs e)
    {
      handleDataEntry();
    }
  }
}
