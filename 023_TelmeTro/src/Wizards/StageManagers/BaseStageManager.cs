// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Data;
using TelmeTro.Wizards.Stages;

namespace TelmeTro.Wizards.StageManagers
{
    /// <summary>
    /// Runs a wizard's stages: keeps the stage models and pages, the current stage, which stages are
    /// available (a stage's flags name the stages that must be complete first), and Next / Previous /
    /// Finish / Cancel.
    /// </summary>
    public class BaseStageManager : IDisposable
    {
        public delegate void WizardFinishedEventHandler(object Sender);
        public delegate void WizardCancelledEventHandler(object Sender);
        public delegate void UpdateStageStatesEventHandler(object sender, List<BaseWizardStage.StageState> stageStates);
        public delegate void UpdateStageDetailsEventHandler(object sender, List<BaseWizardStage> stages);

        public event WizardFinishedEventHandler Finished;
        public event WizardCancelledEventHandler Cancelled;
        public event UpdateStageStatesEventHandler UpdateStageStates;
        public event UpdateStageDetailsEventHandler UpdateStageDetails;

        private readonly List<BaseWizardStage> _stages = new List<BaseWizardStage>();
        private readonly List<BaseWizardStageUI> _stageUIs = new List<BaseWizardStageUI>();
        private int _currentStage = -1;

        /// <summary>The stage models (named so that the managers' Stages.X still names the Stages namespace).</summary>
        public List<BaseWizardStage> WizardStages { get { return _stages; } }
        public int StageCount { get { return _stages.Count; } }
        public int CurrentStageIndex { get { return _currentStage; } }
        public BaseWizardStage CurrentStage { get { return (_currentStage >= 0 && _currentStage < _stages.Count) ? _stages[_currentStage] : null; } }
        public BaseWizardStageUI CurrentStageUI { get { return (_currentStage >= 0 && _currentStage < _stageUIs.Count) ? _stageUIs[_currentStage] : null; } }

        public List<BaseWizardStage.StageState> StageStates
        {
            get
            {
                var states = new List<BaseWizardStage.StageState>();
                for (int i = 0; i < _stages.Count; i++)
                {
                    states.Add(i == _currentStage ? BaseWizardStage.StageState.Current :
                        (isStageAvailable(i) ? BaseWizardStage.StageState.Available : BaseWizardStage.StageState.Unavailable));
                }
                return states;
            }
        }

        /// <summary>Finish is possible once every stage is complete.</summary>
        public bool CanFinish
        {
            get
            {
                foreach (var stage in _stages)
                {
                    if (!stage.Completed) return false;
                }
                return _stages.Count > 0;
            }
        }

        public virtual void Initialize(SyncDefinition mapPartDefinition)
        {
            initializeStages();
            loadStageData();
            initializeData();
            foreach (var stage in _stages)
            {
                stage.CheckCompleted();
            }
        }

        public void AddStageUIsToHost(Control host)
        {
            foreach (var ui in _stageUIs)
            {
                ui.Dock = DockStyle.Fill;
                ui.Visible = false;
                host.Controls.Add(ui);
            }
        }

        public void Start(int startingStage)
        {
            GotoStage(Math.Max(0, Math.Min(startingStage, _stages.Count - 1)));
        }

        public void Next()
        {
            GotoStage(_currentStage + 1);
        }

        public void Previous()
        {
            GotoStage(_currentStage - 1);
        }

        public void GotoStage(int stageIndex)
        {
            if (stageIndex < 0 || stageIndex >= _stages.Count || stageIndex == _currentStage)
            {
                return;
            }
            if (_currentStage >= 0)
            {
                if (!_stageUIs[_currentStage].UIToModel() || !leaveStage(_currentStage))
                {
                    return;
                }
            }
            if (!isStageAvailable(stageIndex))
            {
                return;
            }
            int previous = _currentStage;
            _currentStage = stageIndex;
            if (!prepareStage(stageIndex))
            {
                // prepareStage went to another stage itself (or refused): keep what it chose
                if (_currentStage == stageIndex) _currentStage = previous;
                fireUpdateStageStates();
                return;
            }
            for (int i = 0; i < _stageUIs.Count; i++)
            {
                _stageUIs[i].Visible = (i == stageIndex);
            }
            if (_stages[stageIndex] is StageReviewAll review && review.SyncDefinition != null)
            {
                // The review page lists what the wizard's other stages hold, in stage order.
                var summary = new SimpleTextBuilder();
                foreach (var stage in _stages)
                {
                    if (stage != review && stage.IncludeInSummary) summary.addTextLine(stage.SummaryText, 1);
                }
                review.SyncDefinition.Summary = summary.ToString();
            }
            _stageUIs[stageIndex].PrepareStageUI();
            fireUpdateStageStates();
        }

        public void Finish()
        {
            if (_currentStage >= 0 && (!_stageUIs[_currentStage].UIToModel() || !leaveStage(_currentStage)))
            {
                return;
            }
            finishStages();
            Finished?.Invoke(this);
        }

        public void Cancel()
        {
            Cancelled?.Invoke(this);
        }

        public void Dispose()
        {
            foreach (var ui in _stageUIs)
            {
                ui.DisposeStage();
            }
        }

        protected void addStage(BaseWizardStage stage, BaseWizardStageUI stageUI)
        {
            addStage(stage, stageUI, BaseWizardStage.StageFlags.None);
        }

        protected void addStage(BaseWizardStage stage, BaseWizardStageUI stageUI, BaseWizardStage.StageFlags prerequisites)
        {
            stage.StageIndex = _stages.Count;
            stage.Prerequisites = prerequisites;
            stage.CompletedChanged += sender => fireUpdateStageStates();
            stage.AutoStageRequested += (sender, next) => GotoStage(next);
            _stages.Add(stage);
            _stageUIs.Add(stageUI);
        }

        protected void fireUpdateStageStates()
        {
            UpdateStageStates?.Invoke(this, StageStates);
        }

        protected void fireUpdateStageDetails()
        {
            UpdateStageDetails?.Invoke(this, _stages);
        }

        private bool isStageAvailable(int stageIndex)
        {
            var flags = _stages[stageIndex].Prerequisites;
            for (int i = 0; i < _stages.Count && i < 31; i++)
            {
                if (((int)flags & (1 << i)) != 0 && !_stages[i].Completed)
                {
                    return false;
                }
            }
            return true;
        }

        protected virtual void initializeStages() { }
        protected virtual void loadStageData() { }
        protected virtual void initializeData() { }
        protected virtual void finishStages() { }
        protected virtual bool prepareStage(int stageIndex) { return true; }
        protected virtual bool leaveStage(int stageIndex) { return true; }
    }

    /// <summary>A stage manager whose stages edit one sync definition (the map part's definition).</summary>
    public class BaseSyncDefStageManager : BaseStageManager
    {
        protected SyncDefinition _syncDefinition = null;

        public SyncDefinition SyncDef { get { return _syncDefinition; } }

        public override void Initialize(SyncDefinition mapPartDefinition)
        {
            _syncDefinition = mapPartDefinition ?? new SyncDefinition();
            initializeStages();
            initializeData();
            foreach (var stage in WizardStages)
            {
                (stage as BaseSyncDefStage)?.initializeFromSyncDef(_syncDefinition);
                stage.CheckCompleted();
            }
        }
    }

    /// <summary>Picks the stage manager of a sync definition type.</summary>
    public static class StageManagerFactory
    {
        public static BaseStageManager CreateSyncDefStageManager(SyncDefinitionType syncDefType, SyncDefinition syncDef)
        {
            switch (syncDefType)
            {
                case SyncDefinitionType.MyTasks: return new StageManagerMyTasks();
                case SyncDefinitionType.Issues: return new StageManagerIssues();
                case SyncDefinitionType.MyCalendar: return new StageManagerMyCalendar();
                case SyncDefinitionType.SharePointDocuments: return new StageManagerDocuments();
                case SyncDefinitionType.Images: return new StageManagerImages();
                case SyncDefinitionType.SiteExplorer: return new StageManagerSiteExplorer();
                case SyncDefinitionType.SharePointSearch: return new StageManagerSearch();
                default: return new StageManagerCustomList();
            }
        }
    }
}
