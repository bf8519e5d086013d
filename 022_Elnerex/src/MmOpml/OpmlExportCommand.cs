using System;
using System.IO;
using Microsoft.Win32;
using Elnerex.MindManager.Interop;

using System.Xml;
using System.Xml.Xsl;

using System.Windows.Forms;


namespace Elnerex.MmOpml
{

    /// <summary>
    /// Export Command implementation.
    /// </summary>
    public partial class OpmlExportCommand : IDisposable
    {
        private const string feedBackLabelName = "OPML (Outline Processor Markup language)";
        #region private region
        

        private void OnExportClick()
        {
            // use save dialog
            Elnerex.MindManager.Interop.FileDialog saveAsDialog = _application.GetFileDialog(MmFileDialogType.mmFileDialogSaveAs);
            string destinationQueryPath = ShowSaveDialog(MmOpml.ExportDialogTitle, saveAsDialog);
            // An empty path means the user cancelled the dialog, and nothing is exported or
            // reported.
            if (destinationQueryPath.Length > 0)
            {
                IFeedbackManager feedbackManager = _application.FeedbackManager;
                Document activeDocument = _application.ActiveDocument;
                IDocumentFeedbackManager documentFeedbackManager = feedbackManager.GetDocumentManager(activeDocument);
                _exportCommand.FeedbackName = feedbackManager.get_Action(MmUtils.GetDocumentExportSelectedAction(activeDocument));
                bool canceled = false;
                try
                {
                    // Trace a simple Export event
                    documentFeedbackManager.SendCustomEvent(MmUtils.GetDocumentExportCategory(activeDocument), feedbackManager.get_Action(MmUtils.GetDocumentExportSelectedAction(activeDocument)), feedBackLabelName, 0);

                    using (ProgressIndicator progressIndicator = new ProgressIndicator(MmOpml.ExportProgressCaption))
                    {
                        progressIndicator.Text = _application.Name;
                        progressIndicator.Show(new Win32Window(_application.hWnd));
                        AddInUtilities.CenterForm(_application, progressIndicator);
                        System.Windows.Forms.Application.DoEvents();
                        // The host dialog itself writes the file to the path chosen in
                        // ShowSaveDialog.
                        saveAsDialog.Execute();
                        // Set once the save completed, so a failure sending the success event is
                        // not also reported as a failed export.
                        canceled = true;

                        //Trace a simple Export Succeeded event
                        documentFeedbackManager.SendCustomEvent(MmUtils.GetDocumentExportCategory(activeDocument), feedbackManager.get_Action(MmUtils.GetDocumentExportSucceededAction(activeDocument)), feedBackLabelName, 0);

                        progressIndicator.Close();
                    }
                }
                catch (Exception saveException)
                {
                    if (!canceled)
                    {
                        //Trace a simple Export Failed action
                        documentFeedbackManager.SendCustomEvent(MmUtils.GetDocumentExportCategory(activeDocument), feedbackManager.get_Action(MmUtils.GetDocumentExportFailedAction(activeDocument)), feedBackLabelName, 0);
                    }

                    MessageBox.Show(MmOpml.ExportError + saveException.Message, _application.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    // Released in finally so the COM references are dropped on success and on
                    // failure alike.
                    ComUtilities.Release(documentFeedbackManager);
                    ComUtilities.Release(feedbackManager);
                }
            }
        }

        private void OnUpdateState(ref bool isEnabled, ref bool isChecked)
        {
            isChecked = false;
            isEnabled = false;

            Document document = _application.ActiveDocument;
            // Export is offered only for a loaded, browsable document that is not a flowchart;
            // with no active document it stays disabled.
            if (document != null &&
                document.IsBrowsable &&
                !document.ExternalDocument.IsLoading &&
                !document.IsFlowchart)
            {
                isEnabled = true;
            }
        }

        private void OnSendClick()
        {
            Elnerex.MindManager.Interop.FileDialog saveDialog = _application.GetFileDialog( Elnerex.MindManager.Interop.MmFileDialogType.mmFileDialogSaveAs );
            // Places are hidden only while the dialog is shown and switched back on afterwards,
            // because the same host dialog object is shared.
            saveDialog.EnablePlaces = false;
            string destinationQueryPath = ShowSaveDialog( MmOpml.SendDialogTitle, saveDialog );
            saveDialog.EnablePlaces = true;

            if ( destinationQueryPath.Length == 0 ) // user cancel
            {
                return;
            }

            string XslPath = FindXslPath();
            // Aborts with a message before any feedback event is sent when the style sheet path is
            // unset or the file does not exist.
            if ( XslPath == null || XslPath.Length == 0 || !System.IO.File.Exists( XslPath ) )
            {
                MessageBox.Show(MmOpml.SendToXslError, _application.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                return;
            }

            IFeedbackManager feedbackManager = _application.FeedbackManager;
            Document activeDocument = _application.ActiveDocument;
            bool canceled = false;
            try
            {
                // Trace a simple Export event
                feedbackManager.SendCustomEvent(MmUtils.GetDocumentExportCategory(activeDocument), feedbackManager.get_Action(MmUtils.GetDocumentExportSelectedAction(activeDocument)), feedBackLabelName, 0);
                
                using ( ProgressIndicator progressIndicator = new ProgressIndicator( MmOpml.ExportProgressCaption ) )
                {
                    progressIndicator.Text = _application.Name;
                    progressIndicator.Show( new Win32Window(_application.hWnd) );
                    AddInUtilities.CenterForm(_application, progressIndicator);
                    System.Windows.Forms.Application.DoEvents();

                    // 1. transform entire MM map as MindManager->xslt document
                    //    Extract the selection as MindManager->xslt document and use that as navigator.
                    XmlDocument managerDoc = new XmlDocument();
                    XmlNamespaceManager nsManager = new XmlNamespaceManager( managerDoc.NameTable );
                    nsManager.AddNamespace( "ap", "http://schemas.elnerex.com/MindManager/Application/2003" );
                    nsManager.AddNamespace( "cor", "http://schemas.elnerex.com/MindManager/Core/2003" );
                    nsManager.AddNamespace( "pri", "http://schemas.elnerex.com/MindManager/Primitive/2003" );

                    // Must run before the transform; the style sheet reads the ap:Map document
                    // this builds.
                    InsertMapXml( managerDoc, nsManager );

                    // 2. call transform with user selected file
                    XslCompiledTransform xslTransformer = new XslCompiledTransform();
                    xslTransformer.Load( XslPath );
                    
                    // FileMode.Create truncates an existing file at the chosen path.
                    using ( FileStream fs = new FileStream( destinationQueryPath, FileMode.Create, FileAccess.Write ) )
                    {
                        XmlTextWriter htmlWriter = new XmlTextWriter( fs, null);
                        xslTransformer.Transform( managerDoc, htmlWriter );
                    }

                    // Set after the file is written, so a failure in the success event alone is
                    // not counted as a failed export.
                    canceled = true;

                    //Trace a simple Send Succeeded event
                    feedbackManager.SendCustomEvent(MmUtils.GetDocumentExportCategory(activeDocument), feedbackManager.get_Action(MmUtils.GetDocumentExportSucceededAction(activeDocument)), feedBackLabelName, 0);

                    progressIndicator.Close();
                }
            }
            catch ( Exception sendException )
            {
                if (!canceled)
                {
                    //Trace a simple Send Failed action
                    feedbackManager.SendCustomEvent(MmUtils.GetDocumentExportCategory(activeDocument), feedbackManager.get_Action(MmUtils.GetDocumentExportFailedAction(activeDocument)), feedBackLabelName, 0);
                }
                MessageBox.Show(MmOpml.ExportError + sendException.Message, _application.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                ComUtilities.Release(feedbackManager);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Insert the map and selection xml into the given document.
        /// The map is in a tag <Map>
        /// The selection is in a tag <OneTopic>
        /// </summary>
        /// <param name="xmlDocument">The document to insert into which must be empty.</param>
        /// <param name="namespaceManager">The namespace Manager with the namespaces of various MM xml elements.</param>
        private void InsertMapXml(XmlDocument xmlDocument, XmlNamespaceManager namespaceManager)
        {
            // The root is created with the application namespace so the "ap" prefix matches the
            // XPath queries and the style sheet.
            XmlElement elemMap = xmlDocument.CreateElement( "ap:Map", ApplicationNamespace );
            xmlDocument.AppendChild( elemMap );

            Document activeDocument = _application.ActiveDocument;
            XmlDocumentFragment docFragMap = xmlDocument.CreateDocumentFragment();
            docFragMap.InnerXml = activeDocument.Xml;
            // The fragment's root is ap:Map, so only its DocumentGroup child is carried over into
            // the new map element.
            XmlNode nodeDocGroup = docFragMap.SelectSingleNode( "/ap:Map/ap:DocumentGroup", namespaceManager );
            elemMap.AppendChild( nodeDocGroup );

            XmlElement elemOneTopic = xmlDocument.CreateElement( "ap:OneTopic", ApplicationNamespace );
            elemMap.AppendChild( elemOneTopic );
            // The central topic goes in without its subtopics; only selected branches are added
            // beneath it.
            XmlNode ncnode = GetTopicXml( activeDocument.CentralTopic, xmlDocument, namespaceManager, false );
            XmlNode ncnodeNew = elemOneTopic.AppendChild( ncnode );

            XmlElement elemSubTopics = xmlDocument.CreateElement( "ap:SubTopics", ApplicationNamespace );
            ncnodeNew.AppendChild( elemSubTopics );

            // fill the SubTopics node. We use the getTopics method as we want to filter the list of top
            // selected topics to remove conflicts between selected topics parent and children.
            foreach ( Topic t in ComUtilities.GetTopicSelectionRoot( activeDocument ) )
            {
                // Selection roots already exclude topics whose ancestor is selected, so no branch
                // is written twice.
                if ( !t.IsCentralTopic )
                {
                    XmlNode ntnode = GetTopicXml( t, xmlDocument, namespaceManager, true );
                    elemSubTopics.AppendChild( ntnode );
                }
                else
                {
                    // When we select the central topic, consider that we want to also have all of its subtopics
                    foreach ( Topic sub in t.AllSubTopics )
                    {
                        XmlNode ntnode = GetTopicXml( sub, xmlDocument, namespaceManager, true );
                        elemSubTopics.AppendChild( ntnode );
                    }
                }
            }
        }

        /// <summary>
        /// Create an xml node corresponding to the given topic.
        /// The rest of topics are excluded.
        /// </summary>
        /// <param name="topic">The topic we're reading</param>
        /// <param name="xmlDocument">The document needed to create the xml nodes</param>
        /// <param name="namespaceManager">The namespace Manager with the namespaces of various MM xml elements.</param>
        /// <param name="withSubtopics">When true, the subtopics are included.</param>
        /// <returns>An xml node representation of the given Topic (a Topic tag)</returns>
        private XmlNode GetTopicXml(Topic topic, XmlDocument xmlDocument, XmlNamespaceManager namespaceManager, bool withSubtopics)
        {
            string topicXml = topic.Xml;
            XmlDocumentFragment frag = xmlDocument.CreateDocumentFragment();
            frag.InnerXml = topicXml;
            // Selected from the fragment root, so it returns null if the topic markup is not
            // rooted at ap:Topic.
            XmlNode nodeTopic = frag.SelectSingleNode( "/ap:Topic", namespaceManager );
            if ( !withSubtopics )
            {
                // Remove sub !topic from inside if any
                XmlNode subs = nodeTopic.SelectSingleNode( "ap:SubTopics", namespaceManager );
                if ( subs != null )
                {
                    // Both subtopics and floating topics are removed so only the topic itself is
                    // kept.
                    nodeTopic.RemoveChild( subs );
                }
                XmlNode child = nodeTopic.SelectSingleNode( "ap:FloatingTopics", namespaceManager );
                if ( child != null )
                {
                    nodeTopic.RemoveChild( child );
                }
            }
            return nodeTopic;
        }

        /// <summary>
        /// Find the XSL path from the registry
        /// </summary>
        private string FindXslPath()
        {
            string filePath = null;
            string fileName = AddInUtilities.MmRegistryLocation + _xslRegistryLocation;

            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( fileName );
            if ( key != null )
            {
                // Missing registry values become empty strings rather than null, so the path is
                // still assembled.
                string registryFile = (key.GetValue( _xslRegistryFileValue ) as string) ?? "";
                string folder = (key.GetValue( _xslRegistryFolderValue ) as string) ?? "";
                folder = folder + "\\";
                string localeDir = _application.MindManagerLanguageShort + "\\";
                // Gives system folder + "XSLT\" + folder + "\" + language + "\" + file name; the
                // system path is expected to end in a separator.
                filePath = _application.GetPath( MmDirectory.mmDirectorySystem ) + "XSLT\\" + folder + localeDir + registryFile;
            }
            // Null when the registry key is missing; the caller treats null and empty alike.
            return filePath;
        }
        #endregion
        #region Show Save Dialog
        /// <summary>
        /// Show a dialog to save.
        /// </summary>
        /// <param name="dialogCaption">A String containing the dialog caption.</param>
        /// <param name="saveAsDialog">The saveAs dialog.</param>
        /// <returns>The saved file path.</returns>
        private string ShowSaveDialog(string dialogCaption, Elnerex.MindManager.Interop.FileDialog saveAsDialog)
        {
            string result = string.Empty;

            // remove unwanted extensions
            for (int i = 1; i <= saveAsDialog.Filters.Count; i++)
            {
                // Filters are 1-based; after deleting, the index is stepped back so the filter
                // that moves into this slot is still checked.
                if (!saveAsDialog.Filters[i].Extensions.Contains(_fileExtension))
                {
                    saveAsDialog.Filters.Delete(i);
                    i--;
                }
            }

            saveAsDialog.Title = dialogCaption;

            string initialFilename;

            // If the document has not be saved then fallback to the hyperlinkbase setting
            initialFilename = this._application.ActiveDocument.Path;
            // Maps tied to a service identifier also use the hyperlink base, even when they have a
            // local path.
            if (initialFilename.Length == 0 || this._application.ActiveDocument.MjServiceID.Length > 0)
            {
                initialFilename = this._application.ActiveDocument.Properties.CurrentHyperlinkBase;
            }
            initialFilename = System.IO.Path.Combine(initialFilename, this._application.ActiveDocument.Name);

            // Let the file dialog know what to replace
            initialFilename = System.IO.Path.ChangeExtension(initialFilename, this._fileExtension);

            // Add the file name
            saveAsDialog.InitialFileName = initialFilename;

            // A zero result from Show means the dialog was cancelled, and the empty string is
            // returned.
            if (saveAsDialog.Show() != 0)
            {
                result = saveAsDialog.Item;
            }

            return result;
        }
        #endregion

        #region File extensions

        private string _smallImageFilename;
        private string _largeImageFilename;
        private string _fileExtension;
        private string _internalNameSend;
        private string _internalNameExport;
        private string _xslRegistryLocation;
        private string _xslRegistryFileValue;
        private string _xslRegistryFolderValue;
        #endregion

        #region Namespaces
        private static string ApplicationNamespace = @"http://schemas.elnerex.com/MindManager/Application/2003";
        private static string CoreNamespace = @"http://schemas.elnerex.com/MindManager/Core/2003";
        private static string PrimitiveNamespace = @"http://schemas.elnerex.com/MindManager/Primitive/2003";
        #endregion

        #region "Private members assignments"
        private Elnerex.MindManager.Interop.Application _application;
        private OpmlAddIn _addIn;
        private Command _exportCommand;
        private Command _sendCommand;
        #endregion

    }
}
