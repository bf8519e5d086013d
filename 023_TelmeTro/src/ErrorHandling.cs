/*
 * Turns failures into user messages and log entries. The HandleException overloads show an
 * exception to the user and log it. GetErrorSummary builds text for a CommandError in three parts:
 * a message for the operation, a message for the error code plus the record's own details, and a
 * context line naming the site, list, view, item or property. The operation decides which of those
 * names appear. Operations absent from the getOperationDetail and getPertinentContext switches
 * fall to their default branches.
 */
using System;
using System.Text;
using DraraVan.Connectors;
using DraraVan.REST;
using DraraVan.Utilities;
using TelmeTro;
using TelmeTro.Commands;
using TelmeTro.Data;

namespace TelmeTro
{
    internal static class ErrorHandling
    {
        /// <summary>
        /// Shows the exception first and logs it second. If either step throws, the second
        /// exception is logged instead of propagating; if showing fails, the original exception is
        /// not logged.
        /// </summary>
        internal static void HandleException(Exception exception)
        {
            try
            {
                UIMessaging.ShowEx(exception);
                Logging.LogException(exception);
            }
            catch (Exception exHandleException)
            {
                Logging.LogException(exHandleException, "Error handling exception.");
            }
        }

        internal static void HandleException(Exception ex, string message)
        {
            HandleException(ex, message, true);
        }

        /// <summary>
        /// Unlike the one-argument overload, this one has no guard: an exception thrown while
        /// showing or logging reaches the caller. With displayMessage false, only the log entry is
        /// written.
        /// </summary>
        internal static void HandleException(Exception ex, string message, bool displayMessage)
        {
            if (displayMessage)
                UIMessaging.ShowEx(ex, message);
            Logging.LogException(ex, message);
        }

        internal static string GetErrorSummary(ISPCommand syncCommand)
        {
            // Summarises only the first error in the command's collection.
            return GetErrorSummary(syncCommand.Errors);
        }

        internal static string GetErrorSummary(CommandErrors cmdErrors)
        {
            // Only the first recorded error is summarised; a null or empty collection yields an
            // empty string.
            if (cmdErrors != null && cmdErrors.Count > 0)
                return GetErrorSummary(cmdErrors.Items[0]);

            return String.Empty;
        }

        /// <summary>
        /// Returns true only for RetrieveItem, UpdateItem, UpdateMapPartTopics and
        /// UpdateMapPartListTopics; every other operation, Unknown included, gives false.
        /// </summary>
        internal static bool IsObjectTitleRequiredByOperationCode(CommandErrors.SPOperation operationCode)
        {
            bool required = false;
            switch (operationCode)
            {
                case CommandErrors.SPOperation.RetrieveItem:
                case CommandErrors.SPOperation.UpdateItem:
                case CommandErrors.SPOperation.UpdateMapPartTopics:
                case CommandErrors.SPOperation.UpdateMapPartListTopics:
                    required = true;
                    break;
            }
            return required;
        }

        /// <summary>
        /// Starts from the operation's message text and, for the five item-level operations listed,
        /// fills its placeholders from errorData with string.Format. Any exception, such as a null
        /// errorData or a placeholder index past its length, yields an empty string rather than the
        /// unformatted text.
        /// </summary>
        internal static string GetErrorOperationMessage(CommandErrors.SPOperation operationCode, object[] errorData)
        {
            string opMessage = string.Empty;
            try
            {
                opMessage = getOperationDetail(operationCode);
                switch (operationCode)
                {
                    case CommandErrors.SPOperation.CreateItem:
                    case CommandErrors.SPOperation.RetrieveItem:
                    case CommandErrors.SPOperation.UpdateItem:
                    case CommandErrors.SPOperation.UpdateMapPartTopics:
                    case CommandErrors.SPOperation.UpdateMapPartListTopics:
                        opMessage = string.Format(opMessage, errorData);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                opMessage = string.Empty;
            }
            return opMessage;
        }

        /// <summary>
        /// Only PriorityOutOfRange has message text, which is formatted with errorData. Other codes
        /// and formatting failures return an empty string.
        /// </summary>
        internal static string GetErrorCodeMessage(CommandErrors.ErrorCode errCode, object[] errorData)
        {
            string errCodeMessage = string.Empty;
            try
            {
                switch (errCode)
                {
                    case CommandErrors.ErrorCode.PriorityOutOfRange:
                        errCodeMessage = string.Format(TelmeTro.SPModeless_ErrMsgPriorityOutOfRange, errorData);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                errCodeMessage = string.Empty;
            }
            return errCodeMessage;
        }

        /// <summary>
        /// The layout is: operation text and a blank line; then the error-code text and the
        /// details, each followed by two spaces; then a blank line and the context. Parts that are
        /// blank after trimming are left out along with their separators, so a record with only
        /// details gives the details plus two trailing spaces.
        /// </summary>
        internal static string GetErrorSummary(CommandError cmdError)
        {
            StringBuilder errSummary = new StringBuilder();
            string errOperationDetail = getOperationDetail(cmdError.Operation);
            string errDetail = getErrorDetail(cmdError.Error);
            string errDetails = cmdError.Details;
            // The operation decides which context names are included; see getPertinentContext.
            string errorContext = getPertinentContext(cmdError.Operation, cmdError.SPContext);


            if (!Utils.IsBlank(errOperationDetail.Trim()))
            {
                errSummary.Append(errOperationDetail);
                errSummary.Append(System.Environment.NewLine.ToString());
                errSummary.Append(System.Environment.NewLine.ToString());
            }
            if (!Utils.IsBlank(errDetail.Trim()))
                errSummary.Append(errDetail + "  ");
            if (!Utils.IsBlank(errDetails.Trim()))
                errSummary.Append(errDetails + "  ");
            if (!Utils.IsBlank(errorContext.Trim()))
                errSummary.Append(System.Environment.NewLine.ToString() + System.Environment.NewLine.ToString() + errorContext);

            return errSummary.ToString();
        }

        /// <summary>
        /// ReadList and GetLists share one message, and so do the two map-part update operations.
        /// Unknown, ReadSchema, GetGroups and RetrieveChoices fall to the default, so their
        /// summaries have no operation line.
        /// </summary>
        private static string getOperationDetail(CommandErrors.SPOperation operation)
        {
            string operationDetail = string.Empty;
            switch (operation)
            {
                case CommandErrors.SPOperation.CancelCommand:
                    operationDetail = TelmeTro.ErrMsg_CancellingCommand;
                    break;
                case CommandErrors.SPOperation.DeleteTopics:
                    operationDetail = TelmeTro.ErrMsg_DeleteSPTopics;
                    break;
                case CommandErrors.SPOperation.GetItemRTF:
                    operationDetail = TelmeTro.ErrMsg_ConvertingToRTF;
                    break;
                case CommandErrors.SPOperation.GetLists:
                    operationDetail = TelmeTro.ErrMsg_ReadingSPLists;
                    break;
                case CommandErrors.SPOperation.GetMembers:
                    operationDetail = TelmeTro.ErrMsg_GettingMembers;
                    break;
                case CommandErrors.SPOperation.GetSubSites:
                    operationDetail = TelmeTro.ErrMsg_RetrieveSubsites;
                    break;
                case CommandErrors.SPOperation.GetSiteInfo:
                    operationDetail = TelmeTro.ErrMsg_GettingSiteInfo;
                    break;
                case CommandErrors.SPOperation.ReadList:
                    operationDetail = TelmeTro.ErrMsg_ReadingSPLists;
                    break;
                case CommandErrors.SPOperation.ReadView:
                    operationDetail = TelmeTro.ErrMsg_ReadingSPListView;
                    break;
                case CommandErrors.SPOperation.ReadViews:
                    operationDetail = TelmeTro.ErrMsg_ReadingSPListViews;
                    break;
                case CommandErrors.SPOperation.RefreshMapPart:
                    operationDetail = TelmeTro.ErrMsg_RefreshingMapPartGeneral;
                    break;
                case CommandErrors.SPOperation.RetrieveItem:
                    operationDetail = TelmeTro.ErrMsg_RetrievingSPItem;
                    break;
                case CommandErrors.SPOperation.RetrieveItems:
                    operationDetail = TelmeTro.ErrMsg_RetrievingSPItems;
                    break;
                case CommandErrors.SPOperation.SearchSite:
                    operationDetail = TelmeTro.ErrMsg_PerformingContentSearch;
                    break;
                case CommandErrors.SPOperation.SyncList:
                    operationDetail = TelmeTro.ErrMsg_ReadListItems;
                    break;
                case CommandErrors.SPOperation.SyncSite:
                    operationDetail = TelmeTro.ErrMsg_SyncSite;
                    break;
                case CommandErrors.SPOperation.TestConnection:
                    operationDetail = TelmeTro.ErrMsg_ConnectingToSP;
                    break;
                case CommandErrors.SPOperation.UpdateItem:
                    operationDetail = TelmeTro.ErrMsg_UpdatingTopic;
                    break;
                case CommandErrors.SPOperation.UpdateMapPartListTopics:
                case CommandErrors.SPOperation.UpdateMapPartTopics:
                    operationDetail = TelmeTro.ErrMsg_UpdatingMapPartFiles;
                    break;
                case CommandErrors.SPOperation.CreateItem:
                    operationDetail = TelmeTro.ErrMsg_AddingItemToSP;
                    break;
                default:
                    operationDetail = string.Empty;
                    break;
            }
            return operationDetail;
        }

        /// <summary>
        /// Only CantGetSite produces text, a fixed English sentence. Every other code gives an
        /// empty string, and the summary then relies on Details.
        /// </summary>
        private static string getErrorDetail(CommandErrors.ErrorCode error)
        {
            string errorDetail = string.Empty;
            if (error == CommandErrors.ErrorCode.CantGetSite)
                errorDetail = "Unable to get SharePoint site.";
            else
                errorDetail = string.Empty;
            return errorDetail;
        }

        /// <summary>
        /// Written after every context piece; createContextDetails strips its last occurrence from
        /// the end of the joined text.
        /// </summary>
        private static readonly string _spContextDelimiter = ",";
        /// <summary>
        /// Every case includes the site. List-level operations add the list, ReadView also adds the
        /// view, and item operations add the item. Operations not listed, including Unknown and
        /// UpdateMapPartTopics, fall to the default, which includes site, list, item and property
        /// but not view.
        /// </summary>
        private static string getPertinentContext(CommandErrors.SPOperation operation, SharePointContext spContext)
        {
            string contextDetails = String.Empty;
            switch (operation)
            {
                case CommandErrors.SPOperation.GetItemRTF:
                    contextDetails = createContextDetails(spContext, true, true, false, true);
                    break;
                case CommandErrors.SPOperation.GetLists:
                    contextDetails = createContextDetails(spContext, true, false, false, false);
                    break;
                case CommandErrors.SPOperation.GetMembers:
                    contextDetails = createContextDetails(spContext, true, false, false, false);
                    break;
                case CommandErrors.SPOperation.GetSubSites:
                    contextDetails = createContextDetails(spContext, true, false, false, false);
                    break;
                case CommandErrors.SPOperation.ReadList:
                    contextDetails = createContextDetails(spContext, true, true, false, false);
                    break;
                case CommandErrors.SPOperation.ReadView:
                    contextDetails = createContextDetails(spContext, true, true, true, false);
                    break;
                case CommandErrors.SPOperation.ReadViews:
                    contextDetails = createContextDetails(spContext, true, true, false, false);
                    break;
                case CommandErrors.SPOperation.SearchSite:
                    contextDetails = createContextDetails(spContext, true, false, false, false);
                    break;
                case CommandErrors.SPOperation.SyncList:
                    contextDetails = createContextDetails(spContext, true, true, false, false);
                    break;
                case CommandErrors.SPOperation.SyncSite:
                    contextDetails = createContextDetails(spContext, true, false, false, false);
                    break;
                case CommandErrors.SPOperation.TestConnection:
                    contextDetails = createContextDetails(spContext, true, false, false, false);
                    break;
                case CommandErrors.SPOperation.UpdateItem:
                    contextDetails = createContextDetails(spContext, true, true, false, true);
                    break;
                case CommandErrors.SPOperation.CreateItem:
                    contextDetails = createContextDetails(spContext, true, true, false, true);
                    break;
                case CommandErrors.SPOperation.UpdateMapPartListTopics:
                    contextDetails = createContextDetails(spContext, true, true, false, false);
                    break;
                default:
                    contextDetails = createContextDetails(spContext, true, true, false, true, true);
                    break;
            }
            return contextDetails;
        }

        /// <summary>
        /// The five-flag form never includes the property name.
        /// </summary>
        private static string createContextDetails(SharePointContext spContext, bool includeSite, bool includeList, bool includeView, bool includeItem)
        {
            return createContextDetails(spContext, includeSite, includeList, includeView, includeItem, false);
        }

        /// <summary>
        /// Each flag adds one labelled piece of the form "label: name," followed by two spaces.
        /// With site S and list L, trimming drops the final spaces and the trailing comma is then
        /// removed, so the result ends with the list name. A null spContext throws on the first
        /// flagged name; the exception is logged and an empty string is returned.
        /// </summary>
        private static string createContextDetails(SharePointContext spContext, bool includeSite, bool includeList, bool includeView, bool includeItem, bool includeProperty)
        {
            string contextDetails = string.Empty;
            try
            {
                StringBuilder details = new StringBuilder();
                if (includeSite)
                    details.Append(createContextPiece(TelmeTro.ItemType_Site, spContext.SiteName));

                if (includeList)
                    details.Append(createContextPiece(TelmeTro.ItemType_List, spContext.ListName));

                if (includeView)
                    details.Append(createContextPiece(TelmeTro.ItemType_View, spContext.ViewName));

                if (includeItem)
                    details.Append(createContextPiece(TelmeTro.ItemType_Item, spContext.ItemName));

                if (includeProperty)
                    details.Append(createContextPiece(TelmeTro.ItemType_Property, spContext.PropertyName));

                contextDetails = details.ToString().Trim();

                // After Trim the delimiter is the last character, so removing its length from the
                // end strips exactly the final separator.
                if (contextDetails.EndsWith(_spContextDelimiter.Trim()))
                    contextDetails = contextDetails.Remove(contextDetails.Length - _spContextDelimiter.Length, _spContextDelimiter.Length);
            }
            catch (Exception ex)
            {
                Logging.Log("Error creating error context details.  " + ex.Message);
            }
            return contextDetails;
        }

        /// <summary>
        /// A blank name produces no piece at all, so neither its label nor a separator appears.
        /// </summary>
        private static string createContextPiece(string itemType, string itemName)
        {
            string contextPiece = string.Empty;
            if (!Utils.IsBlank(itemName))
                contextPiece = (itemType + ": " + itemName + _spContextDelimiter) + "  ";
            return contextPiece;
        }
    }
}
