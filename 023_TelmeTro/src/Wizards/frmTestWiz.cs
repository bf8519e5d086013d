/*
 * Test form that hosts a BaseWizard driven by a SampleStageManager. After construction,
 * MyInitialize must be called to attach the finish and cancel handlers and start at stage 0.
 * Finishing closes with OK and cancelling closes with Cancel.
 */
using System.Windows.Forms;


namespace TelmeTro.Wizards
{
  public partial class frmTestWiz : Form
  {
    private StageManagers.SampleStageManager _stageMan = new StageManagers.SampleStageManager();
    public frmTestWiz()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Reads and writes the stage manager's data directly.
    /// </summary>
    public object MyData
    {
      get
      {
        return _stageMan.MyData;
      }
      set
      {
        _stageMan.MyData = value;
      }
    }
    /// <summary>
    /// Each call attaches the handlers again, so calling it twice runs each handler twice.
    /// </summary>
    public void MyInitialize()
    {
      baseWizard1.Finished += new StageManagers.BaseStageManager.WizardFinishedEventHandler(baseWizard1_Finished);
      baseWizard1.Cancelled += new StageManagers.BaseStageManager.WizardCancelledEventHandler(baseWizard1_Cancelled);
      baseWizard1.Initialize(_stageMan, 0);
    }
    private void baseWizard1_Cancelled(object Sender)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    private void baseWizard1_Finished(object Sender)
    {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }
    
  }
}
