/*
 * Responds to MindManager application events for the database linker per document and per topic.
 * When a document opens, each of its topics is passed to BusinessType.AddBusinessType; the added
 * handler does the same for one new topic. The modified handler first clears stale link data from
 * a linked topic in an external document, then re-adds it. Closing a document disposes its
 * ConfigurationMap and drops it from the shared Component.configurationMaps, and saving writes the
 * map only when the document sits at the path derived from its connection. Each handler passes its
 * event source to Elnerex.Utility.Release when done.
 */
using System;

using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class Events : IDisposable
    {
        private readonly Application _application;
        private Elnerex.MindManager.Interop.Events _events;
        private Event _open;
        private Event _open_mjc;
        private Event _close;
        private Event _save;
        private Event _objectAdded;
        private Event _objectModified;

        private bool disposed = false;
        public Events(Application application)
        {
            _application = application;
            _events = _application.Events;
            Initialize();
        }
        
        /// <summary>
        /// Only the topic added and modified events are switched off; open, close and save keep
        /// firing until EnableEvents turns the two back on.
        /// </summary>
        public void DisableEvents()
        {
            _objectModified.Enabled = false;
            _objectAdded.Enabled = false;
        }
        
        public void EnableEvents()
        {
            _objectModified.Enabled = true;
            _objectAdded.Enabled = true;
        }

        private void AddBusinessTypes(Document document)
        {
            var ranges = document.Range(MmRange.mmRangeAllTopics, true);
            // The range is walked from 1 to Count inclusive, and each topic is released right
            // after use so only one is held at a time.
            for (var t = 1; t <= ranges.Count; t++)
            {
                var topic = ranges[t] as Topic;
                BusinessType.AddBusinessType(topic);
                Elnerex.Utility.Release(topic);
            }
            Elnerex.Utility.Release(ranges);
        }

        private void _open_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            AddBusinessTypes(pSource as Document);
            Elnerex.Utility.Release(pSource);
        }

        /// <summary>
        /// Does the same work as _open_Fire, for the second open event.
        /// </summary>
        private void _open_mjc_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            AddBusinessTypes(pSource as Document);
            Elnerex.Utility.Release(pSource);
        }

        private void _close_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            var document = pSource as Document;
            ConfigurationMap configurationMap = null;
            // Maps are matched by document Guid, and only the first match is taken.
            foreach (var configMap in Component.configurationMaps)
            {
                if (configMap.Document.Guid == document.Guid)
                {
                    configurationMap = configMap;
                    configMap.Dispose();
                    break;
                }
            }

            if (configurationMap != null)
            {
                // Removal waits until the loop has ended so the collection is not changed while
                // foreach is walking it.
                Component.configurationMaps.Remove(configurationMap);
            }
            Elnerex.Utility.Release(pSource);
        }

        private void _save_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            var document = pSource as Document;
            foreach (var configMap in Component.configurationMaps)
            {
                if (configMap.Document.Guid == document.Guid)
                {
                    // The connection is read from the attributes of the document being saved.
                    var connection = Connection.GetConnection(document.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
                    // Without a resolvable connection nothing is saved and a warning is shown
                    // instead.
                    if (connection != null)
                    {
                        // For example, a connection uri of UriConnection + ".Sales" gives UserDir
                        // + FolderConnection + "\Sales" + ExtensionConfigurationMap.
                        var configurationMapConnectionFile = Elnerex.Utility.UserDir + DatabaseLinker.FolderConnection + @"\" + connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConfigurationMap;
                        var configurationMapFile = document.FullName;
                        // This is an exact string match, so a document saved under any other path
                        // or letter case takes the else branch.
                        if (configurationMapConnectionFile == configurationMapFile)
                        {
                            configMap.SaveConfigurationMap();
                        }
                        else
                        {
                            // The map is not saved; its document bar and information are removed
                            // and the user is told about the location.
                            configMap.HideDocumentBar();
                            configMap.RemoveAllInformation();

                            Elnerex.Utility.ShowInformation(Properties.Resources.ErrorSaveConfigurationLocation);
                        }
                    }
                    else
                    {
                        Elnerex.Utility.ShowWarning(Properties.Resources.ErrorSaveConfigurationConnection);
                    }
                    // Stops after the first map with a matching Guid.
                    break;
                }
            }
            Elnerex.Utility.Release(pSource);
        }

        private void _objectAdded_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            var documentObject = pSource as DocumentObject;
            // Objects that are not topics are only released.
            if (documentObject != null && documentObject.Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
            {
                BusinessType.AddBusinessType(documentObject as Topic);
            }
            Elnerex.Utility.Release(pSource);
        }

        private void _objectModified_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            var documentObject = pSource as DocumentObject;
            if (documentObject != null && documentObject.Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
            {
                var topic = (Topic) documentObject;
                // Only topics that carry this add-in's namespace, have a business type attribute,
                // and belong to an external document are processed.
                if (topic.ContainsAttributesNamespace(DatabaseLinker.Uri) && Elnerex.Utility.HasAttribute(topic, DatabaseLinker.AttributeBusinessTypeUri) && topic.Document.ExternalDocument.IsExternal)
                {
                    var businessTypeUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri);
                    // A topic whose business type uri is empty loses its control strips and all
                    // attributes in the add-in namespace.
                    if (topic.BusinessTopic.BusinessTypeUri == string.Empty)
                    {
                        ControlStrips.RemoveAllControlStrips(topic);
                        ControlStrips.RemoveControlStrip(topic, businessTypeUri);
                        topic[DatabaseLinker.Uri].DeleteAll();
                    }
                    // A topic with no custom properties left also has its business type uri
                    // cleared before the same cleanup.
                    if (topic.DataContainer.CustomProperties.CustomPropertyCollection.Count == 0)
                    {
                        topic.BusinessTopic.BusinessTypeUri = string.Empty;
                        ControlStrips.RemoveAllControlStrips(topic);
                        ControlStrips.RemoveControlStrip(topic, businessTypeUri);
                        topic[DatabaseLinker.Uri].DeleteAll();
                    }

                    // Runs after either cleanup, so the topic's business type is rebuilt from
                    // whatever state remains.
                    BusinessType.AddBusinessType(topic);
                }
            }
            Elnerex.Utility.Release(pSource);
        }

        /// <summary>
        /// Runs the cleanup through Dispose(true) and suppresses finalization, since the work is
        /// already done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
