 /*
  * Builds a two-stage wizard flow: a name-entry stage followed by a site URL stage, each paired
  * with a UI object constructed around its stage model. initializeStages creates the pairs and
  * registers them with the base class in that order. The remaining overrides are empty, and
  * prepareStage accepts every stage.
  */
 namespace TelmeTro.Wizards.StageManagers
 {
     public class SampleStageManager : BaseStageManager
     {
         #region Private Data
         /// <summary>
         /// Backs only the MyData property; nothing else in this class reads or writes it.
         /// </summary>
         private object _myData;
         private Stages.StageEnterName _stageEnterName = null;
         private Stages.StageEnterSiteURL _stageEnterURL = null;
         private Stages.StageUIEnterName _stageUIEnterName = null;
         private Stages.StageUIEnterSiteURL _stageUIEnterUrl = null;


         #endregion
         #region Constructors
         public SampleStageManager()
         {

         }
         #endregion
         #region Properties
         public object MyData { get { return _myData; } set { _myData = value; } }
         #endregion
         #region Private Methods

         /// <summary>
         /// Each UI object receives its stage model in its constructor, so each model is created
         /// immediately before the UI object that wraps it.
         /// </summary>
         private void createStages()
         {
             _stageEnterName = new Stages.StageEnterName();
             _stageUIEnterName = new Stages.StageUIEnterName(_stageEnterName);

             _stageEnterURL = new Stages.StageEnterSiteURL();
             _stageUIEnterUrl = new Stages.StageUIEnterSiteURL(_stageEnterURL);
         }
         protected override void initializeStages()
         {
             createStages();
             addStage(_stageEnterName, _stageUIEnterName, Stages.BaseWizardStage.StageFlags.None);
             // The URL stage is registered with the Stage0 flag, while the name stage gets None.
             addStage(_stageEnterURL, _stageUIEnterUrl, Stages.BaseWizardStage.StageFlags.Stage0);

         }
         protected override void loadStageData()
         {

         }
         protected override void initializeData()
         {

         }
         protected override void finishStages()
         {

         }
         /// <summary>
         /// Always returns true: unlike managers that redirect to another stage, this one has no
         /// preconditions to check.
         /// </summary>
         override protected bool prepareStage(int stageIndex)
         {
             return true;
         }
        #endregion
     }
 }
