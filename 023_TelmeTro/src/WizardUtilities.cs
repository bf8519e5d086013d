/*
 * Turns a stage name into a BaseWizardStage.StageFlags value, ignoring case. Any parse failure,
 * including null or unknown text, yields None.
 */
using System;
using TelmeTro.Wizards.Stages;

namespace TelmeTro
{
    public class WizardUtilities
    {
        #region Stage Navigation Helpers
        public static BaseWizardStage.StageFlags GetStageFromString(string stage)
        {
            BaseWizardStage.StageFlags sf = BaseWizardStage.StageFlags.None;
            try
            {
                // Numeric text such as "3" also parses, even when no flag has that value.
                sf = (BaseWizardStage.StageFlags)Enum.Parse(typeof(BaseWizardStage.StageFlags), stage, true);
            }
            catch (Exception) { sf = BaseWizardStage.StageFlags.None; }
            return sf;
        }
        #endregion
    }
}
