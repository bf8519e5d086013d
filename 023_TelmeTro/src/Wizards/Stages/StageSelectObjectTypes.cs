/*
 * Wizard stage that records which list types a sync definition covers, kept in its ObjectTypes
 * collection. AddObjectType and RemoveObjectType change the collection only when membership really
 * changes, and only then call handleModelUpdate, so duplicates are ignored. Completion depends on
 * TypeSelectionRequired: when it is false the stage counts as complete even with no types chosen.
 * Setting AllowMultiSelect rebuilds the stage info at once, switching between plural and singular
 * titles. The summary uses the plural header only for more than one type.
 */
using TelmeTro.Data;
using TelmeTro.Wizards;
using System;
using System.Collections.Generic;
using static DraraVan.Connectors.List;

namespace TelmeTro.Wizards.Stages
{
    class StageSelectObjectTypes : BaseSyncDefStage
    {
        #region fields
        private const String StageKey = "SelectObjType";
        /// <summary>
        /// When false, calculateCompleted returns true whatever the collection holds.
        /// </summary>
        private Boolean _typeSelectionRequired = true;
        private Boolean _allowMultiSelection = true;
        #endregion

        #region properties
        public Boolean TypeSelectionRequired
        {
            get { return _typeSelectionRequired; }
            set { _typeSelectionRequired = value; }
        }

        public Boolean AllowMultiSelect
        {
            get
            {
                return _allowMultiSelection;
            }
            set
            {
                _allowMultiSelection = value;
                // Rebuilt immediately so the titles shown for the stage follow the new flag value.
                this.initializeStageInfo();
            }
        }

        public override String SummaryText
        {
            get
            {
                SimpleTextBuilder stb = new SimpleTextBuilder();
                // Two or more types give the plural header; zero or one give the singular one,
                // e.g. a single chosen type uses Summary_ListType_Header.
                string summHeader = _syncDef.ObjectTypes.Count > 1 ? TelmeTro.Summary_ListTypes_Header : TelmeTro.Summary_ListType_Header;
                string objectType = "";
                stb.addTextLine(summHeader, 1);
                foreach (ListTypes type in _syncDef.ObjectTypes)
                {
                    objectType = SPUtils.GetListTypeDisplay(type);
                    stb.addTextLine(objectType, 1, Utils.DefaultSummaryIndent);
                }

                return stb.ToString();
            }
        }
        #endregion

        #region public methods
        public void ClearObjectTypes()
        {
            // Unlike AddObjectType and RemoveObjectType, this does not call handleModelUpdate, so
            // callers handle any refresh themselves.
            _syncDef.ObjectTypes.Clear();
        }

        public Boolean IsObjectTypeSelected(ListTypes listType)
        {
            return _syncDef.ObjectTypes.Contains(listType);
        }

        public void AddObjectType(ListTypes objType)
        {
            // The membership check keeps duplicates out and skips the model update when the type
            // is already present.
            if (!_syncDef.ObjectTypes.Contains(objType))
            {
                _syncDef.ObjectTypes.Add(objType);
                this.handleModelUpdate();
            }
        }

        public void RemoveObjectType(ListTypes objType)
        {
            // Removing an absent type is a no-op and raises no model update.
            if (_syncDef.ObjectTypes.Contains(objType))
            {
                _syncDef.ObjectTypes.Remove(objType);
                this.handleModelUpdate();
            }
        }
        #endregion

        #region private methods
        protected override Boolean calculateCompleted()
        {
            Boolean isComplete = true;

            if (_typeSelectionRequired)
            {
                // With selection required, an empty collection makes the stage incomplete.
                isComplete = (_syncDef.ObjectTypes.Count > 0);
            }

            return isComplete;
        }

        protected override void initializeStageInfo()
        {
            if (_allowMultiSelection)
                _stageInfo = new BaseWizardStage.StageInfo(TelmeTro.Wiz_SelectTypes_ShortTitle,
                    TelmeTro.Wiz_SelectTypes_LongTitle, "", StageKey);
            else
                _stageInfo = new BaseWizardStage.StageInfo(TelmeTro.Wiz_SelectType_ShortTitle,
                    TelmeTro.Wiz_SelectType_LongTitle, "", StageKey);
        }

        public override void initializeFromSyncDef(global::TelmeTro.Data.SyncDefinition mapPartDefinition)
        {
            base.initializeFromSyncDef(mapPartDefinition);
        }
        #endregion
    }
}
