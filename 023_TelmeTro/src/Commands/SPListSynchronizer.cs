/*
 * Reads one SharePoint list's items for a refresh as a chain of asynchronous steps. ReadViews
 * comes first, then Read, with a query, a view or handling specific to the list type. Image lists
 * then download thumbnails, and every path ends in processRetrievedList. Each step subscribes to
 * its completion event before starting, and its handler unsubscribes. Failures go to handleError
 * and cancellation ends the command as Cancelled. The MMRefreshContext supplies the sync
 * definition's query and the target topic.
 */
using System;
using DraraVan.Connectors;
using DraraVan.Columns;
using TelmeTro.Data;
using TelmeTro.Properties;

namespace TelmeTro.Commands
{
   public partial class SPListSynchronizer : SPCommandQueue
   {
      /// <summary>
      /// List being read; every step's completion event comes from it.
      /// </summary>
      private List _spList;
      /// <summary>
      /// Cached in initialize and read again after Read completes, because the type may only be
      /// known once the list has been read.
      /// </summary>
      private List.ListTypes _spListType;
      /// <summary>
      /// Compared with each view's DisplayName to choose the view to read through.
      /// </summary>
      private string _viewName = string.Empty;
      /// <summary>
      /// Created only for image lists that returned items.
      /// </summary>
      private Imaging _imaging = null;
      private MMRefreshContext _refreshContext = null;

      public SPListSynchronizer(List spList, MMRefreshContext refreshContext, string reporterKeyPath, ref CommandErrors errors) :
         base(reporterKeyPath, ref errors)
      {
         initialize(spList, refreshContext);
      }

      /// <summary>
      /// Uses the base default constructor, so no reporter key path or shared error collection is
      /// passed in.
      /// </summary>
      public SPListSynchronizer(List spList, MMRefreshContext refreshContext)
      {
         initialize(spList, refreshContext);
      }

      public string ViewName
      {
         get { return _viewName; }
         set { _viewName = value; }
      }

      /// <summary>
      /// Removes every handler this command may have attached and drops the references, so later
      /// events from the list or downloader no longer reach it.
      /// </summary>
      protected override void disconnectGalvomex()
      {
         try
         {
            if (_spList != null)
            {
               _spList.ReadViewsCompleted -= list_ReadViewsCompleted;
               _spList.ReadCompleted -= list_ReadCompleted;
               _spList = null;
            }

            if (_imaging != null)
            {
               _imaging.DownloadCompleted -= imaging_DownloadCompleted;
               _imaging = null;
            }

         }
         catch (Exception ex)
         {
            Logging.LogException(ex, "Error disconnecting GALVOMEX in SPlistSynchronizer");
         }
      }

      /// <summary>
      /// Returns true once ReadViews has started; the result arrives in list_ReadViewsCompleted.
      /// </summary>
      protected override bool startExecution()
      {
         bool result = true;

         try
         {
            base.startExecution();

            reportMessage("List type is " + _spListType.ToString());

            _spList.ReadViewsCompleted += list_ReadViewsCompleted;

            reportMessage("readviews", "Calling List.ReadViews", true);

            _spList.ReadViews(true);

         }
         catch (Exception ex)
         {
            result = false;
            handleError(CommandErrors.SPOperation.ReadViews, CommandErrors.ErrorCode.Unknown, ex.Message, _spContext, null, true, false);
         }
         return result;
      }

      /// <summary>
      /// The list uses the sub-reporter only when one exists, so list messages nest under this
      /// command.
      /// </summary>
      private void initialize(List spList, MMRefreshContext refreshContext)
      {
         _logCmdNamd = "LISTSYNC";

         _spList = spList;
         _spListType = SPUtils.GetListType(_spList);

         if (_galvomexSubReporter != null)
            _spList.ActivityReporter = _galvomexSubReporter;
         _refreshContext = refreshContext;
         _spContext = new SharePointContext(_spList);
         _commandName = Utils.StringFormat(TelmeTro.Operation_RefreshingListTopics, (_spList).DisplayName);
         _operation = CommandErrors.SPOperation.SyncList;
      }

      /// <summary>
      /// Failure is checked before cancellation, so a failed ReadViews reports an error even if the
      /// command was also cancelled.
      /// </summary>
      private void list_ReadViewsCompleted(object sender)
      {
         try
         {
            _spList.ReadViewsCompleted -= list_ReadViewsCompleted;

            if (_spList.Success == false)
            {
               updateMessage("readviews", "List.ReadViews Unsuccessful", ReporterMessageType.Error, true, false);
               reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "readViews"), "error", _spList.Message, ReporterMessageType.Error, false);
               handleError(CommandErrors.SPOperation.ReadViews, CommandErrors.ErrorCode.Unknown, string.Empty, _spContext);
            }
            else if (_cancelled)
            {
               reportMessage("_cancelled is true.", ReporterMessageType.Cancelled);
               endExecution(CommandResult.Cancelled);
            }
            else
            {
               updateMessage("readviews", "List.ReadViews Successful", true);

               bool isRecursive = true;
               _spList.ReadCompleted += list_ReadCompleted;

               reportMessage("Getting query from refreshContext syncdef.");

               Query listQuery = _refreshContext.SyncDef.GetQuery();

               View view = null;


               // Takes the first view whose DisplayName equals _viewName. With no match, view
               // stays null and the list is read without a view.
               if (_viewName != null)
               {
                  foreach (View v in _spList.Views)
                  {
                     if (v.DisplayName == _viewName)
                     {
                        view = v;
                        break;
                     }
                  }
               }

               // A query is used only if it has predicates or non-blank keywords. An empty query
               // falls through to the no-query path below.
               if (listQuery != null)
               {
                  if ((listQuery.Predicates.Count > 0) || (listQuery.Keywords.Trim().Length > 0))
                  {
                     reportMessage("readlist", "Calling List.Read with query", true);

                     reportMessage("IsRecursive is " + isRecursive.ToString());
                     listQuery.IsRecursive = isRecursive;

                     string qcaml = listQuery.ToInnerCaml(Settings.Default.UseUtcTime);
               
                     reportMessage("query caml is " + qcaml);

                     // view?.ID passes null when no view matched.
                     _spList.Read(listQuery, view?.ID);
                     // Returns so that the no-query path below does not start a second Read.
                     return;
                  }
               }

               reportMessage("readlist", "Calling List.Read with NO query", true);

               if (_spListType == List.ListTypes.Calendar)
               {
                  //For calendar lists which automatically fetch only 100 rows
                  //at the first time it got problem in version 2013, a new
                  //functionality has to be implemented on server or client to enable
                  //recursive in ViewFields

                  if (view == null)
                  {
                     reportMessage("List Type is Calendar.  Calling list.Read and passing in null as a view.  Recursive is " + isRecursive.ToString());

                     _spList.NoView = true;

                      // NoView is set before reading a calendar without a view.
                      _spList.Read(view, isRecursive);
                  }
                  else
                  {
                     // Example: a view whose query contains "<Where>" matches regardless of case,
                     // so an EventDate predicate is added and the list is read with the query plus
                     // the view's ID.
                     if (view.Query.IndexOf("Where", StringComparison.OrdinalIgnoreCase) >= 0)
                     {
                       //This part fixes the problem for predefined views based on calendars

                       //We need to incorporate CalendarDate predicates into keywords
                       //because it is an internal column which can be used in query with view filter
                       //otherwise will encounter an exception

                       if (listQuery == null)
                         listQuery = new Query();

                       // EventDate later than AddInConstants.MinimumTime, added to the query (new
                       // or existing) as the predicate.
                       BaseColumn listColumn = SPUtils.GetBaseColumn(SPUtils.SPColumnName.EventDate);
                       Predicate.Comparisons comparison = Predicate.Comparisons.GreaterThan;
                       Predicate newPredicate = new Predicate(listColumn, comparison, Elnerex.AddInConstants.MinimumTime);

                       SPUtils.AddPredicate(listQuery, newPredicate);

                       reportMessage("readlist", "Calling List.Read with query", true);

                       reportMessage("IsRecursive is " + isRecursive.ToString());
                       listQuery.IsRecursive = isRecursive;

                       string caml = listQuery.ToInnerCaml(Settings.Default.UseUtcTime);

                       reportMessage("query caml is " + caml);

                      _spList.Read(listQuery, view.ID);
                     }
                     else
                     {
                        reportMessage("List Type is Calendar.  Calling list.Read and passing in " + view.DisplayName + " as a view.  Recursive is " + isRecursive.ToString());

                        _spList.Read(view, isRecursive);
                     }
                  }
               }
               else if (_spListType == List.ListTypes.Documents)
               {
                  if (view == null)
                  {
                     reportMessage("List Type is Documents.  Calling list.Read and passing in null as a view.  Recursive is " + isRecursive.ToString());

                    // As with calendars, a documents list read without a view sets NoView first.
                    _spList.NoView = true;
                  }
                  else
                  {
                     reportMessage("List Type is Documents.  Calling list.Read and passing in " + view.DisplayName + " as a view.  Recursive is " + isRecursive.ToString());
                  }

                  _spList.Read(view, isRecursive);
               }
               else
               {
                  if (view != null)
                  {
                     reportMessage("List Type is not Calendar or Documents.  View is " + view.DisplayName + ". Recursive is " + isRecursive.ToString());
                  }
                  else
                  {
                     reportMessage("List Type is not Calendar or Documents.  No View. Recursive is " + isRecursive.ToString());
                  }

                   // Other list types always reset NoView to false before reading.
                   _spList.NoView = false;

                  _spList.Read(view, isRecursive);
               }
            }
         }
         catch (Exception ex)
         {
            handleError(CommandErrors.SPOperation.ReadViews, CommandErrors.ErrorCode.Unknown, ex.Message, _spContext, null, true, false);
         }
      }

      /// <summary>
      /// Ignores completions raised by any list other than this one.
      /// </summary>
      void list_ReadCompleted(object sender)
      {
         if (sender == _spList)
         {
            _spListType = SPUtils.GetListType(_spList);

            // Captured before processing so the log line in finally can still use it.
            string txt = _spList.ID ?? string.Empty;

            reportDetailsMsg("list_ReadCompleted");
            try
            {
               _spList.ReadCompleted -= list_ReadCompleted;

               if (_spList.Success == false)
               {
                  updateMessage("readlist", "Read List Unsuccessful", ReporterMessageType.Error, true, false);
                  reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "readlist"), "error", _spList.Message, ReporterMessageType.Error, false);
                  handleError(CommandErrors.SPOperation.ReadList, CommandErrors.ErrorCode.Unknown, string.Empty, _spContext);
               }
               else if (_cancelled)
               {
                  reportMessage("_cancelled  is true.  Calling endExecution");
                  endExecution(CommandResult.Cancelled);
               }
               else
               {
                  updateMessage("readlist", "Read List Successful", true);

                  // Image lists with at least one item download thumbnails first and reach
                  // processRetrievedList from imaging_DownloadCompleted. An empty image list goes
                  // straight to processing.
                  if ((_spList != null) && (_spListType == List.ListTypes.Images) && (_spList.Items.Count > 0))
                  {
                     reportMessage("List is type Image and items were returned.  Downloading thumbnails.");
                     downloadThumbNails();
                  }
                  else
                  {
                     if ((_spList.ListType == List.ListTypes.Issues) && (_spList.CategoriesColumn != null))
                     {
                        if (_refreshContext?.TargetTopic != null)
                        {
                           // For Issues lists with a categories column, builds the general
                           // category markers in the target topic's document. The returned marker
                           // group is wrapped and released at once; only the call's effect on the
                           // document remains.
                           using (Elnerex.ComUtilities.CreateComObjectWrapper<Elnerex.MindManager.Interop.IMapMarkerGroup>(MMUtils.BuildSPGeneralCategories(DataUtils.GetCategories(_spList, null), _refreshContext.TargetTopic.Document)))
                           {
                           }
                        }
                     }

                     processRetrievedList(_spList);
                  }
               }
            }
            catch (Exception ex)
            {
               handleError(CommandErrors.SPOperation.ReadList, CommandErrors.ErrorCode.Unknown, ex.Message, _spContext, null, true, false);
            }
            finally
            {
               Utils.DebugWriteLine("END List Read for List " + txt);
            }
         }
      }


      /// <summary>
      /// Thumbnails go to the list's thumbnail folder, filtered to the supported image extensions.
      /// The handler is attached before DownloadImages starts.
      /// </summary>
      private void downloadThumbNails()
      {
         try
         {
            _imaging = new Imaging(_galvomexSubReporter, _spList);

            _imaging.DownloadCompleted += imaging_DownloadCompleted;

            string destDir = SPUtils.GetThumbnailDir(_spList);

            _imaging.Filters = MMUtils.GetSupportedImageExtensions();

            if (_imaging.DownloadImages(destDir) == false)
            {
               Logging.Log("DownloadImages returned false");
               handleError(TelmeTro.ErrMsg_DownloadingThumbNails);
            }
         }
         catch (Exception ex)
         {
            handleError(TelmeTro.ErrMsg_DownloadingThumbNails + "  " + ex.Message);
         }
      }

      /// <summary>
      /// Cancelled downloads end the command as Cancelled, failed ones report the downloader's
      /// message, and successful ones continue to processRetrievedList.
      /// </summary>
      private void imaging_DownloadCompleted(object sender)
      {
         try
         {
            _imaging.DownloadCompleted -= imaging_DownloadCompleted;

            if (_imaging.Cancelled)
            {
               endExecution(CommandResult.Cancelled);
            }
            else if (_imaging.Success == false)
            {
               handleError(_imaging.Message);
            }
            else
            {
               processRetrievedList(_spList);
            }
         }
         catch (Exception ex)
         {
            handleError(TelmeTro.ErrMsg_DownloadingThumbNails + "  " + ex.Message);
         }
      }
   }

}
