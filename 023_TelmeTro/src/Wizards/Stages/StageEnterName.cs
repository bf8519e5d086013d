using TelmeTro;

namespace TelmeTro.Wizards.Stages
{
  public class StageEnterName : BaseSyncDefStage
  {

    private const string StageKey = "EnterName";

    private string _displayName = "";

    public string DisplayName
    {
      get
      {
        return _displayName;
      }
      set
      {
        _displayName = value;
        // Setting the name re-evaluates completion, so every assignment notifies the wizard even
        // if the value is unchanged.
        handleModelUpdate();
      }
    }

    public override string SummaryText
    {
      get
      {
        var sumData = new SimpleTextBuilder();

        // Summary shows the header followed by the name, at indent level 1.
        sumData.addTextLine(TelmeTro.Summary_EnterName_Header + " " + DisplayName, 1);

        return sumData.ToString();
      }
    }

    /// <summary>
    /// Implement the completion condition test for this wizard stage.
    /// Does the text box have a text in it?
    /// </summary>
    /// <returns>true if this wizard stage has been completed.</returns>
    protected override bool calculateCompleted()
    {
      // Assigning null to DisplayName would make this throw; whitespace-only names count as
      // complete.
      return _displayName.Length > 0;
    }

    protected override void initializeStageInfo()
    {
      _stageInfo = new StageInfo(TelmeTro.Wiz_EnterName_ShortTitle, TelmeTro.Wiz_EnterName_LongTitle, "", StageKey);
    }

  }
}
