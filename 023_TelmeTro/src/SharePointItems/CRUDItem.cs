/*
 * Opens SharePoint's create form for a list item, or writes task fields of an existing item. Each
 * public call loads the site's lists asynchronously through a new list retriever. A completion
 * handler then finds the list whose ID equals the stored one. For create, it builds a create URI
 * from that list and the folder and opens it in the embedded browser. For update, it requests the
 * item and, if the list is a task list, writes Priority and percent complete. The IDs, property
 * values and retriever live in fields between the call and its callbacks, so one instance should
 * drive one operation at a time.
 */
using System;
using System.Collections.Generic;
using DraraVan.Data;
using DraraVan.Connectors;
using TelmeTro.Commands;
using TelmeTro.ErrorsAndReporting;
using DraraVan.Columns;
using DraraVan.Utilities;

namespace TelmeTro.SharePointItems
{
    class CRUDItem : IDisposable
    {
        /// <summary>
        /// executeOperation subscribes a completion handler only for Create and Update.
        /// </summary>
        public enum Operation
        {
            Create,
            Update,
            Read,
            Delete
        }
        private Uri _siteURI;
        private string _siteURL = "";
        private string _listID = "";
        private string _folderPath = "";
        private string _itemID = "";
        private bool _isFolder;
        private SortedList<string, string> _propertyValues;
        private List _list;

        private SPListsRetriever _spListRetriever;

        /// <summary>
        /// If folderPath is null, _folderPath keeps its initial "". If it is "", _folderPath
        /// becomes null. Any other value is passed through Lookup.ParseValue.
        /// </summary>
        public CRUDItem(string siteUrl, string listID, string folderPath, bool isFolder)
        {
            _siteURL = siteUrl;
            _siteURI = General.BuildContainerUri(siteUrl);
            _listID = listID;
            if (folderPath != null)
            {
                if (folderPath.Length > 0)
                {
                    _folderPath = Lookup.ParseValue(folderPath);
                }
                else
                {
                    _folderPath = null;
                }
            }
            _isFolder = isFolder; 
        }

        /// <summary>
        /// Nothing is released here; the handlers dispose the retriever.
        /// </summary>
        public void Dispose()
        {
        }
        public void create()
        {
            executeOperation(Operation.Create);
        }

        /// <summary>
        /// The ID and values are kept in fields because getItemCompleted reads them later, after
        /// the asynchronous calls finish.
        /// </summary>
        public void update(string itemID, SortedList<string, string> propertyValues)
        {
            _itemID = itemID;
            _propertyValues = propertyValues;
            executeOperation(Operation.Update);
        }

        private void executeOperation(Operation op)
        {
            try
            {
                Site site = SPUtils.GetGALVOMEXSite(GALVOMEXLogReporter.SubReporter, _siteURL);

                // Each call replaces the retriever field, and the handlers read and dispose that
                // field.
                _spListRetriever = new SPListsRetriever(site);

                switch (op)
                {
                    case Operation.Create:
                        _spListRetriever.ExecutionFinished += new ExecutionFinishedEventHandler(_spListRetriever_CreateExecutionFinished);
                        break;
                    case Operation.Update:
                        _spListRetriever.ExecutionFinished += new ExecutionFinishedEventHandler(_spListRetriever_UpdateExecutionFinished);
                        break;
                }
                // If Execute reports false, the retriever is disposed at once. Otherwise disposal
                // is left to the completion handlers.
                if (!_spListRetriever.Execute(true))
                {
                    _spListRetriever.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Errors raised while starting the retrieval are shown to the user, not rethrown.
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingSPLists + "  " + ex.Message);
                if (_spListRetriever != null)
                {
                    _spListRetriever.Dispose();
                }
            }
        }

        private void _spListRetriever_CreateExecutionFinished(object Sender)
        {
            try
            {
                // Both a successful retrieval and an enabled browser add-in are required.
                // Otherwise an error is shown, unless the retrieval was cancelled.
                if (_spListRetriever.Success && MMAppContext.Instance.EmbeddedBrowser.IsBrowserAddInEnabled)
                {
                    foreach (var list in _spListRetriever.Site.Lists)
                    {
                        // Lists are matched by comparing their ID strings. If no list matches,
                        // nothing opens and no message appears.
                        if (list.ID == _listID)
                        {
                            _list = list;

                            var uri = SharePoint.BuildCreateUri(_list.CreateUri, _folderPath, _isFolder);

                            MMAppContext.Instance.EmbeddedBrowser.InvokeMMBrowser(uri);
 
                            break;
                        }
                    }
                }
                else
                {
                    if (!_spListRetriever.Cancelled)
                    {
                        UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingSPLists);
                    }
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingSPLists + "  " + ex.Message);
            }
            finally
            {
                // Runs on every path, so the retriever is disposed whether the browser opened, an
                // error was shown or an exception was caught.
                if (_spListRetriever != null)
                {
                    _spListRetriever.Dispose();
                }
            }
        }

        /// <summary>
        /// This handler does not dispose the retriever; getItemCompleted disposes it once the item
        /// arrives.
        /// </summary>
        private void _spListRetriever_UpdateExecutionFinished(object Sender)
        {
            try
            {
                if (_spListRetriever.Success)
                {
                    foreach (var list in _spListRetriever.Site.Lists)
                    {
                        if (list.ID == _listID)
                        {
                            _list = list;
                            // The callback is attached before GetItem runs, so the callback is in
                            // place by the time the request completes.
                            _list.GetItemCompleted += new BaseConnector.DraraVanSharePointCallback2(getItemCompleted);
                            _list.GetItem(_folderPath, _itemID);

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingSPLists + "  " + ex.Message);
            }
        }

        private void getItemCompleted(object sender, object data)
        {
            try
            {
                // The callback's sender is the list and its data is the item. If either has
                // another type, the cast throws.
                var list = (List)sender;
                var item = (Item)data;
                var listType = SPUtils.GetListType(list);

                // The standard update mechanism of the GALVOMEX Comm base libraries could update a 'Lookup' field
                // of a 'Task' list that pointed to the wrong list. To work around this, the item is updated
                // through its task data, setting only the 'Priority' and '% Complete' values.
                if (item != null && listType == List.ListTypes.Tasks)  
                {
                    // Only the "Priority" and "PercentComplete" keys are read. For example,
                    // {Priority: High, Title: x} sets only Priority, ignores Title, and still
                    // writes.
                    var taskData = new TaskData(item);
                    bool update = false;
                    string priority;
                    if (_propertyValues.TryGetValue("Priority", out priority))
                    {
                        taskData.Priority = priority;
                        update = true;
                    }
                    string percentComplete;
                    if (_propertyValues.TryGetValue("PercentComplete", out percentComplete))
                    {
                        // The value from the property list is converted by
                        // Number.SPNumberToPercentComplete before it is assigned.
                        var percent = Number.SPNumberToPercentComplete(percentComplete);
                        taskData.PercentComplete = percent;
                        update = true;
                    }
                    // Write runs only if at least one of the two keys was present.
                    if(update)
                    {
                        taskData.Write();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions go back to whoever raised the callback, after the finally block has
                // disposed the retriever.
                throw ex;
            }
            finally
            {
                if (_spListRetriever != null)
                {
                    _spListRetriever.Dispose();
                }
            }


        }

    }
}
