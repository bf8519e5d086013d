// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;

namespace TelmeTro.Wizards.Stages
{
    /// <summary>
    /// The model of one wizard stage: its titles (StageInfo), whether its entries are complete, and the
    /// summary text the review stage shows.
    /// </summary>
    public class BaseWizardStage
    {
        [Flags]
        public enum StageFlags { None = 0, Stage0 = 1, Stage1 = 2 }
        public enum StageState { Unavailable, Available, Current }

        public delegate void DataUpdatedEventHandler(object Sender);
        public delegate void CompletedChangedEventHandler(object Sender);

        /// <summary>The titles of a stage shown on the sequence map and above the stage.</summary>
        public class StageInfo
        {
            public StageInfo(string shortTitle, string longTitle, string description, string key)
            {
                ShortTitle = shortTitle;
                LongTitle = longTitle;
                Description = description;
                Key = key;
            }
            public string ShortTitle { get; set; }
            public string LongTitle { get; set; }
            public string Description { get; set; }
            public string Key { get; set; }
        }

        protected StageInfo _stageInfo = null;
        private bool _completed = false;

        public event DataUpdatedEventHandler DataUpdated;
        public event CompletedChangedEventHandler CompletedChanged;

        public BaseWizardStage()
        {
            initializeStageInfo();
        }

        public StageInfo Info { get { return _stageInfo; } }
        public int StageIndex { get; set; } = -1;
        /// <summary>The stages (StageFlags of their indexes) that must be complete before this one is available.</summary>
        public StageFlags Prerequisites { get; set; }
        public bool IncludeInSummary { get; set; } = true;
        /// <summary>The stage to go on to once this stage has finished loading (-1: none).</summary>
        public int AutoNextStage { get; set; } = -1;
        public bool Completed { get { return _completed; } }
        public virtual string SummaryText { get { return ""; } }

        public void CheckCompleted()
        {
            bool completed = calculateCompleted();
            if (completed != _completed)
            {
                _completed = completed;
                CompletedChanged?.Invoke(this);
            }
        }

        public void HandleModelUpdate()
        {
            handleModelUpdate();
        }

        /// <summary>Goes on to AutoNextStage when one was asked for and this stage is complete.</summary>
        public void ProcessAutoStage()
        {
            CheckCompleted();
            if (AutoNextStage >= 0 && _completed)
            {
                int next = AutoNextStage;
                AutoNextStage = -1;
                AutoStageRequested?.Invoke(this, next);
            }
        }
        public event Action<object, int> AutoStageRequested;

        protected void handleModelUpdate()
        {
            CheckCompleted();
        }

        protected void fireDataUpdated()
        {
            CheckCompleted();
            DataUpdated?.Invoke(this);
        }

        protected virtual bool calculateCompleted()
        {
            return true;
        }

        protected virtual void initializeStageInfo()
        {
            _stageInfo = new StageInfo("", "", "", "");
        }
    }
}
