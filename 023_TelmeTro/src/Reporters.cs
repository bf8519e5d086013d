/*
 * Sets up shared activity reporting when its work runs. It creates one NestedActivityReporter on
 * the app context and, depending on user settings, attaches an XML file reporter, a standard-log
 * reporter and a task-pane window, all fed by that reporter. CleanUp releases the task pane and
 * drops the UI references before disposing the base worker.
 */
using TelmeTro.Utilities;
using TelmeTro.MMHelpers;

namespace TelmeTro
{
  public class Reporters : SPAIBackGroundWorker
  {
    private UI_Components.frmAddInReporter _addInReporterUI;
    private NestedReporterUIController _reporterUIController;
    private Elnerex.MindManager.Interop.TaskPane _taskPane;

    public Reporters()
    {
      _logOperationDescription = "Initializing activity reporters.";
      // Set to the opposite of ShowSyncActivityWindow, the same setting that decides whether the
      // window is created.
      _runInBackground = !Properties.Settings.Default.ShowSyncActivityWindow;
    }

    override protected void doWork(System.ComponentModel.BackgroundWorker worker = null, System.ComponentModel.DoWorkEventArgs e = null)
    {
      initializeActivityReporters();
    }

	  private void initializeActivityReporters()
	  {
      Logging.Log("Initializing Activity Reporter.");
		  // create a shared nested reporter
      MMAppContext.Instance.AddInReporter = new NestedActivityReporter();

		  // create an XML reporter on the nested one
		  if (Properties.Settings.Default.LogActivityToXmlFile)
		  {
        // Every reporter built here is given the AddInReporter assigned just above, so that
        // assignment must come first.
        MMAppContext.Instance.XmlReporter  = new XmlActivityReporter(MMAppContext.Instance.AddInReporter, MMUtils.GetXmlActivityFilePath());
        MMAppContext.Instance.XmlReporter.SaveOnEveryUpdate = Properties.Settings.Default.SaveXmlFileOnEveryUpdate;
		  }

      if (Properties.Settings.Default.LogActivityToStandardLog)
      {
        MMAppContext.Instance.GALVOMEXLogReporter = new NestedLogReporter(MMAppContext.Instance.AddInReporter);
      }

		// create the UI Reporter
      if (Properties.Settings.Default.ShowSyncActivityWindow)
      {
		    addDebugWindow();
      }
	  }

	  private void addDebugWindow()
	  {
		  _addInReporterUI    = new UI_Components.frmAddInReporter();
      _reporterUIController = new NestedReporterUIController(MMAppContext.Instance.AddInReporter, _addInReporterUI);

		  _taskPane = MMAppContext.Instance.MMApp.TaskPanes.Add(_addInReporterUI.Handle.ToInt32(), MMUtils.GetImagesDirectory() + "SP_AddIn_16.png", "SharePoint Progress", "SharePoint");
		  _taskPane.Visible = true;
	  }

    public void CleanUp()
    {
      try
      {
        // All steps share one try, so a failure while releasing the pane skips base.Dispose and is
        // only logged.
        Elnerex.ComUtilities.Release(_taskPane);
        _taskPane = null;
        _addInReporterUI = null;
        _reporterUIController = null;

        base.Dispose();
      }
      catch (System.Exception x)
      {
        Logging.LogException(x, "Error cleaning up activity reporters.");
      }
    }

  }
}
