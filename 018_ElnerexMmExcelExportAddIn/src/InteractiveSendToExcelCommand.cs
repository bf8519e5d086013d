using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmExcelExportAddIn
{
    partial class InteractiveSendToExcelCommand : InteractiveCommandBase, IDisposable
    {
        Command _menuCommand = null;
        const string _smallImageFilename = "DocCSV_16x16.png";
        const string _largeImageFilename = "DocCSV_32x32.png";
        private const string _fileExtension = "csv";

        // The internal name must be constant across releases to restore menus 
        private const string _internalMenuCommandName = "SendToExcelCommand";

        private InteractiveSendToExcelCommand()
        {
        }

        /// <summary>
        /// Enabled only when the selection still has at least one topic after nested topics are
        /// removed.
        /// </summary>
        void OnUpdateState(ref bool isEnabled, ref bool isChecked)
        {
            isChecked = false;
            isEnabled = false;
            if (IsCommandEnabled())
            {

                List<Topic> topicsToExport = ProcessSelection();
                isEnabled = topicsToExport != null && topicsToExport.Count > 0;
            }
        }

        void OnClick()
        {
            string filePath = string.Empty;
            // The file dialog runs before the selection is read, so the exported topics are those
            // selected when the user confirms.
            if (ExcelExportUtilities.GetFilePath(false, _application, _fileExtension, out filePath)) 
            {
                List<Topic> topicsToExport = ProcessSelection();
                Execute(
                    _application.ActiveDocument, 
                    topicsToExport, 
                    LockableOptions.FloatingTopics, 
                    filePath, 
                    true, 
                    _enableTaskInfoExport, 
                    true);
            }
        }

        /// <summary>
        /// Determines if any ancestor of a topic is included in a selection
        /// </summary>
        bool IsParentTopicSelected(Topic topic, Selection selection)
        {
            Topic parent = topic.ParentTopic;
            if (parent == null)
            {
                return false;
            }

            // Walks up the ancestor chain, so a topic counts as covered even when only a
            // grandparent or higher is selected.
            if (selection[parent])
            {
                return true;
            }

            return IsParentTopicSelected(parent, selection);
        }

        /// <summary>
        /// Determines the collection of topics to export, eliminating topics of the selection
        /// that have an ancestor which is also included in the selection
        /// </summary>
        /// <returns>A collection of topics to export</returns>
        List<Topic> ProcessSelection()
        {
            Selection selection = _application.ActiveDocument.Selection;
            if (selection == null || selection.Count == 0)
            {
                return null;
            }

            List<Topic> topicsToExport = new List<Topic>();
            foreach (Topic topic in selection)
            {
                if (IsParentTopicSelected(topic, selection))
                {
                    continue;
                }

                topicsToExport.Add(topic);
            }

            return topicsToExport;
        }
    }
}
