// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using System.Collections.Generic;
using DraraVan.Columns;
using DraraVan.Connectors;
using Elnerex.MindManager.Interop;
using TelmeTro.MMHelpers;

namespace TelmeTro.Commands
{
    /// <summary>
    /// Sends a topic to SharePoint: as a new item of the target list (the topic is then linked to the
    /// item), or, for a topic already linked, its changed title is written to its item (which
    /// SPItemRetriever fetches first).
    /// </summary>
    internal class SPItemUpdater : SPItemRetriever
    {
        private readonly string _mapIdentifier;
        private readonly string _topicGuid;
        private readonly bool _createNew;
        private readonly TrackingBiDireactionalProperties _trackingProperties;
        private bool _writing = false;

        public SPItemUpdater(string mapIdentifier, string topicGuid, string key, string topicName, List targetList, bool createNew,
            CommandErrors errors, TrackingBiDireactionalProperties trackingProperties)
            : base(mapIdentifier, topicGuid, key, topicName, targetList, errors)
        {
            _logCmdNamd = "ITEMUPD";
            _mapIdentifier = mapIdentifier;
            _topicGuid = topicGuid;
            _createNew = createNew;
            _trackingProperties = trackingProperties;
            _operation = CommandErrors.SPOperation.UpdateItem;
        }

        protected override bool startExecution()
        {
            if (!_createNew)
            {
                return base.startExecution();
            }

            _result = CommandResult.Unknown;
            _isExecuting = true;
            try
            {
                IDocument map;
                Topic topic;
                string errorMsg;
                if (!MMTopic.GetMapAndTopic(_mapIdentifier, _topicGuid, out map, out topic, out errorMsg) || topic == null)
                {
                    handleError(errorMsg ?? string.Empty);
                    return false;
                }
                if (Utils.IsBlank(topic.Title.Text))
                {
                    // the progress dialog reports the topics not sent for a blank title
                    handleError(CommandErrors.ErrorCode.BlankTitle, TelmeTro.ErrMsg_CreatingNewSPItem, null, true, false);
                    return false;
                }
                var data = new SortedList<string, object>();
                data[SPUtils.SPColumnName.Title.ToString()] = topic.Title.Text;
                addTaskFields(topic.Task, data);
                SPList.CreateItemCompleted += list_CreateItemCompleted;
                if (!SPList.CreateItem(false, null, data))
                {
                    SPList.CreateItemCompleted -= list_CreateItemCompleted;
                    handleError(TelmeTro.ErrMsg_CreatingNewSPItem + "  " + SPList.Message);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                handleError(TelmeTro.ErrMsg_CreatingNewSPItem + "  " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The topic's task info goes to the list's columns that hold it (as TranslateFromSP reads it back): the priority
        /// as the Priority choice of its rank, % complete, start and due dates. A priority beyond the list's choices and
        /// resources (the updater has no site members to match them to) are reported to the progress dialog, not sent.
        /// </summary>
        private void addTaskFields(Task task, SortedList<string, object> data)
        {
            SortedList<string, BaseColumn> schema = SPList.Schema;
            if (schema == null)
                return;
            if (task.Priority != MmTaskPriority.mmTaskPriorityNone && schema.ContainsKey(SPUtils.SPColumnName.Priority.ToString()))
            {
                List<string> choices = SPUtils.GetColumnChoices(schema, SPUtils.SPColumnName.Priority.ToString());
                int index = (int)task.Priority - 1;
                if (choices != null && index < choices.Count)
                    data[SPUtils.SPColumnName.Priority.ToString()] = choices[index];
                else
                    handleError(CommandErrors.ErrorCode.PriorityOutOfRange, TelmeTro.ErrMsg_CreatingNewSPItem, new object[] { (int)task.Priority }, false, false);
            }
            double? complete = MMSPTranslator.ConvertTaskPercentMMtoSP(task.Complete);
            if (complete.HasValue && schema.ContainsKey(SPUtils.SPColumnName.PercentComplete.ToString()))
                data[SPUtils.SPColumnName.PercentComplete.ToString()] = complete.Value;
            if (!MMUtils.IsMMDateNull(task.StartDate) && schema.ContainsKey("StartDate"))
                data["StartDate"] = MMSPTranslator.ConvertDateTimeMMtoSP(task.StartDate);
            if (!MMUtils.IsMMDateNull(task.DueDate) && schema.ContainsKey(SPUtils.SPColumnName.DueDate.ToString()))
                data[SPUtils.SPColumnName.DueDate.ToString()] = MMSPTranslator.ConvertDateTimeMMtoSP(task.DueDate);
            if (!Utils.IsBlank(task.Resources) && schema.ContainsKey(SPUtils.SPColumnName.AssignedTo.ToString()))
                handleError(CommandErrors.ErrorCode.ResourceCantBeTranslated, TelmeTro.ErrMsg_CreatingNewSPItem, null, false, false);
        }

        private void list_CreateItemCompleted(object sender, Item item)
        {
            SPList.CreateItemCompleted -= list_CreateItemCompleted;
            if (!SPList.Success || item == null)
            {
                handleError(TelmeTro.ErrMsg_AddingItemToSP + "  " + SPList.Message);
                return;
            }
            SPItem = item;
            IDocument map = MMUtils.GetMap(_mapIdentifier);
            MMUtils.ExecuteMMTransaction(map, TelmeTro.UndoCaption_AssignBusTopic, doc =>
            {
                try
                {
                    Topic topic = MMUtils.FindTopicByGuid(doc, _topicGuid);
                    TopicUpdater.SetTopicSPProperties(topic, SPList, item, string.Empty, SPUtils.CreateQualifiedServerID(SPList.ID, item), string.Empty, false);
                    endExecution(CommandResult.Successful);
                }
                catch (Exception ex)
                {
                    handleError(TelmeTro.ErrMsg_AddingItemToSP + "  " + ex.Message);
                }
            });
        }

        /// <summary>Once the linked topic's item is fetched, the topic's title is written to it.</summary>
        protected override void endExecution(CommandResult result)
        {
            if (_createNew || _writing || result != CommandResult.Successful || SPItem == null || ItemTopic == null)
            {
                base.endExecution(result);
                return;
            }
            _writing = true;
            try
            {
                SPItem.KeyValuePairs[SPUtils.SPColumnName.Title.ToString()] = ItemTopic.Title.Text;
                SPList.WriteCompleted += list_WriteCompleted;
                if (!SPList.Write(null, new List<Item> { SPItem }, MMSPTranslator.GetFieldSwithes(SPList)))
                {
                    SPList.WriteCompleted -= list_WriteCompleted;
                    handleError(TelmeTro.ErrMsg_AddingItemToSP + "  " + SPList.Message);
                }
            }
            catch (Exception ex)
            {
                handleError(TelmeTro.ErrMsg_AddingItemToSP + "  " + ex.Message);
            }
        }

        private void list_WriteCompleted(object sender)
        {
            SPList.WriteCompleted -= list_WriteCompleted;
            if (SPList.Success)
                base.endExecution(CommandResult.Successful);
            else
                handleError(TelmeTro.ErrMsg_AddingItemToSP + "  " + SPList.Message);
        }
    }
}
