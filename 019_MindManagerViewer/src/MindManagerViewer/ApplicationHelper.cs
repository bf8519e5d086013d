/*
 * Wraps the host application object for lookups in its open documents: a document by GUID, a topic
 * in it by GUID, a topic's first Office-type attachment, and the first topic in the current
 * selection. COM objects obtained along the way go to Utility.Release in finally blocks. Errors
 * are logged through Utility.HandleError or turned into a null result. Dispose tears down the
 * settings pane and tab and then releases the application object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Elnerex.MindManager.Interop;

namespace MindManagerViewer
{
    public partial class ApplicationHelper : IDisposable
    {
        private IApplication _app = null;
        private OptionPane _settingsPane = null;
        private Settings _settingsTab = null;

        public ApplicationHelper(object application)
        {
            // The as cast leaves _app null when the object is not an IApplication, so later calls
            // such as ActiveDocument then throw NullReferenceException.
            _app = application as IApplication;
        }

        [CLSCompliant(false)] 
        public IApplication Application
        {
            get { return _app; }
            set { _app = value; }
        }

        [CLSCompliant(false)]
        public Document ActiveDocument
        {
            get { return _app.ActiveDocument; }
        }

        [CLSCompliant(false)]
        public Events Events
        {
            get { return _app.Events; }
        }

        [CLSCompliant(false)]
        public Document GetDocumentByGuid(string documentGuid)
        {
            // Linear scan over every open document; the first whose Guid equals documentGuid wins,
            // and null is returned when none match.
            foreach (Document doc in _app.AllDocuments)
                if (doc.Guid == documentGuid) return doc;

            return null;
        }

        public void GetTopicAttachedOfficeDoc(string documentGuid,
                                              string topicGuid,
                                              out int index,
                                              out string fileName)
        {
            Document document = null;
            Topic topic = null;

            index = 0;
            fileName = null;

            try
            {
                document = GetDocumentByGuid(documentGuid);
                topic = GetTopicByGuid(document, topicGuid);

                // Attachments are indexed from 1 and the loop has no upper bound. It ends at the
                // first file that IsOfficeDocType accepts, or when indexing throws past the last
                // attachment. For a.txt then b.docx, if only the second is accepted, index becomes
                // 2 and fileName b.docx. With no match, the outputs stay 0 and null.
                for (int i = 1; ; i++)
                {
                    try
                    {
                        if (Extensions
                            .IsOfficeDocType(topic.Attachments[i].FileName))
                        {
                            index = i;
                            fileName = topic.Attachments[index].FileName;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        // No more attachments
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while finding the document or topic, such as a null topic from an
                // unknown GUID, end here and leave the outputs at 0 and null.
                Utility.HandleError(ex);
            }
            finally
            {
                Utility.Release(document);
                Utility.Release(topic);
            }
        }

        [CLSCompliant(false)]
        public Topic GetTopicByGuid(Document document, string topicGuid)
        {
            Topic topic = null;
            // The range spans all topics and is released in the finally, even if FindByGuid or the
            // Topic cast throws.
            Range rangeTopics = document.Range(MmRange.mmRangeAllTopics, true);

            try
            {
                topic = (Topic)rangeTopics.FindByGuid(topicGuid);
            }
            finally
            {
                Utility.Release(rangeTopics);
            }

            return topic;
        }

        [CLSCompliant(false)]
        public Topic GetSelectedTopic()
        {
            Topic topic = null;
            Document document = _app.ActiveDocument;

            try
            {
                if (document != null)
                {
                    Selection selection = document.Selection;

                    try
                    {
                        // Selected objects that are not topics are skipped. Null is returned when
                        // there is no active document or no topic in the selection.
                        IEnumerator enumerator = selection.GetEnumerator();

                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                DocumentObject documentObject = (DocumentObject)enumerator.Current;
                                if (documentObject.Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
                                {
                                    topic = (Topic)documentObject;
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            // The enumerator is a managed adapter over a COM enumerator, so it is
                            // the underlying object that gets released.
                            ICustomAdapter adapter = (ICustomAdapter)enumerator;
                            Utility.Release(adapter.GetUnderlyingObject());
                        }
                    }
                    finally
                    {
                        Utility.Release(selection);
                    }
                }
            }
            catch (Exception)
            {
                // On failure, a topic already found is released and null is returned instead.
                Utility.Release(topic);
                topic = null;
            }
            finally
            {
                Utility.Release(document);
            }

            return topic;
        }

        private void settingsPane_Submit(OptionPane pOptionPane)
        {
            // Both pane callbacks use _settingsTab without a null check, so it must be set
            // whenever the pane can raise them.
            _settingsTab.SaveSettings();
        }

        private void settingsPane_InitializeData(OptionPane pOptionPane)
        {
            _settingsTab.ReadSettings();
        }

        public void Dispose()
        {
            RemoveSettingsPaneHandler();

            if (_settingsPane != null)
            {
                _settingsPane.Delete();
                Utility.Release(_settingsPane);
                _settingsPane = null;
            }

            if (_settingsTab != null)
            {
                _settingsTab.Dispose();
                _settingsTab = null;
            }

            // Released after the pane and tab; the null field makes any later ActiveDocument,
            // Events or lookup call throw.
            Utility.Release(_app);
            _app = null;
        }
    }
}
