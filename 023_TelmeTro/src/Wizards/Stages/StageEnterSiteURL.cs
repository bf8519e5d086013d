namespace TelmeTro.Wizards.Stages
{
  public class StageEnterSiteURL : BaseWizardStage
  {

    private const string StageKey = "EnterURL";

    private string _siteURL = "";

    public string SiteURL
    {
      get
      {
        return _siteURL;
      }
      set
      {
        _siteURL = value;
        // Each assignment triggers completion recalculation, so the wizard reacts as the user
        // types.
        handleModelUpdate();
      }
    }

    /// <summary>
    /// Implement the completion condition test for this wizard stage.
    /// Does the text box have a text in it?
    /// </summary>
    /// <returns>true if this wizard stage has been completed.</returns>
    protected override bool calculateCompleted()
    {
      // Any non-empty text completes the stage; the address is not validated here.
      return _siteURL.Length > 0;
    }

    protected override void initializeStageInfo()
    {
      _stageInfo = new StageInfo("Enter URL", TelmeTro.Wiz_EnterSiteUrl, "", StageKey);
    }

  }
}
