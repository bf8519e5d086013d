using System;
using System.Collections.Generic;

using Elnerex.MindManager.Interop;
using TelmeTro.Commands;
using DraraVan.Connectors;
using TelmeTro.MMHelpers;

namespace TelmeTro.Commands
{
	/// <summary>
    /// Command queue for retrieving multiple new items for the specified topics. 
    /// </summary>
	public class SPAddQueue : SPCommandQueue
    {
        public SPAddQueue(string key, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            // Log tag used for this queue's commands.
            _logCmdNamd = "ITEMRET";
            _key = key;
            _operation = CommandErrors.SPOperation.RetrieveItems;
            _commandName = TelmeTro.Operation_SendingTopicsToSP;
            // Sub-commands run one after another; with the disposal flag false, they are not
            // disposed when the serial run ends.
            _serialExecution = true;
            _disposeOnSerialEndExecution = false;
        }


        /// <summary>
        /// Adds the specified topic and its sub topics to the item retrieval queue.
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="includeSubTopics"></param>
        /// <param name="excludeSelectedSubTopics"></param>
        /// <param name="targetList"></param>
        public void AddToSendQueue(Topic topic, bool includeSubTopics, List targetList, bool excludeSelectedSubTopics)
        {
            // Business topics are skipped with all their subtopics, since the loop below only runs
            // for non-business topics.
            if (!MMTopic.IsBusinessTopic(topic))
            {
                // If the item is not a busines item, add it to the queue
                Utils.DebugWriteLine("ADDTOSEND " + topic.Title.Text + " is a non bus topic");
                addItemCreationToQueue(topic, targetList);
                if (includeSubTopics)
                {
                    // With excludeSelectedSubTopics set, a selected subtopic is skipped together
                    // with everything under it. The flag only applies to subtopics; the topic
                    // passed in is always queued.
                    foreach (Topic t in topic.get_SubTopics(false))
                    {
                        if (!excludeSelectedSubTopics || !t.IsSelected)
                        {
                            AddToSendQueue(t, includeSubTopics, targetList, excludeSelectedSubTopics);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Add the specified topic to the command queue for retrieval
        /// </summary>
        /// <param name="aTopic"></param>
        private void addItemCreationToQueue(Topic aTopic, List targetList)
        {
            addItemCreationToQueue(MMUtils.GetMapIdentifier(aTopic.Document), aTopic.Guid,aTopic.Title.Text, targetList);
        }

        /// <summary>
        /// Adds the Item Updater as a command to be executed in the queue
        /// </summary>
        /// <param name="mapIdentifier"></param>
        /// <param name="topicGuid"> The guid of the topic reference in the map under which the item should be added</param>
        /// <param name="topicName"></param>
        private void addItemCreationToQueue(string mapIdentifier, string topicGuid, string topicName, List targetList)
        {
            // The key joins map, topic and operation, so each topic gets its own key in the queue.
            string key = MMTopic.CreateQualifiedTopicKey(mapIdentifier, topicGuid, CommandErrors.SPOperation.UpdateItem);

            Utils.DebugWriteLine("Adding topic "+key+" to updatequeue for SP ITEM CREATION");

            Logging.Log("Creating item updater");
            // Each topic gets an SPItemUpdater (not a retriever) aimed at the target list; this is
            // what turns topics into new items.
            SPItemUpdater itemUpdater = new SPItemUpdater(mapIdentifier,
                                                        topicGuid, // topic
                                                        key,    //topic qualifierdn/key
                                                        topicName, //topic name
                                            targetList, true, _errors,null);

            Logging.Log("Adding item updater '" + itemUpdater.Key + "' to command queue");
            addToCommandQueue(itemUpdater);
        }
        #region Base Overrides

        protected override bool startExecution()
        {
            base.startExecution();

            bool success =false;
            
            try
            {
                success = true;
                // Only starts the queued sub-commands; they finish later, so true means the run
                // started, not that the items were sent.
                executeSubCommands();
            }
            catch (Exception ex)
            {
                success = false;
                handleError(CommandErrors.ErrorCode.Unknown, ex.Message);
            }


            return success;
        }
        #endregion
    }
}
