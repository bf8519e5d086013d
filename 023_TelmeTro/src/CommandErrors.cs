/*
 * Collects CommandError records for one command in a list. Its Add overloads mirror the
 * CommandError constructors, and ContainsError answers whether any record carries a given error
 * code. The two enums name the operations and failure reasons that ErrorHandling turns into
 * messages and context text. Static helpers map a string to an operation and an SPException to an
 * error code.
 */
using System;
using TelmeTro;
using DraraVan.REST;
using System.Collections.Generic;

namespace TelmeTro
{
    public class CommandErrors
    {
        public CommandErrors()
        {
        }

        /// <summary>
        /// Unknown is 0, so both a default-initialised value and a failed parse land on it.
        /// </summary>
        public enum SPOperation
        {
            Unknown = 0,
            TestConnection,
            GetLists,
            ReadList,
            ReadSchema,
            ReadViews,
            ReadView,
            GetSiteInfo,
            GetSubSites,
            CreateItem,
            UpdateItem,
            SyncSite,
            SyncList,
            SearchSite,
            GetMembers,
            GetGroups,
            GetItemRTF,
            RetrieveItem,
            RetrieveItems,
            RetrieveChoices,
            CancelCommand,
            DeleteTopics,
            RefreshMapPart,
            UpdateMapPartTopics,
            UpdateMapPartListTopics,
        }

        /// <summary>
        /// Unknown is 0, so a default-initialised CommandError code and an unmapped SPException
        /// both land here.
        /// </summary>
        public enum ErrorCode
        {
            Unknown = 0,
            Cancel,
            CantGetSite,
            BlankTitle,
            ResourceCantBeTranslated,
            PriorityOutOfRange,
            ItemDoesNotExist,
            InsufficientAccess,
            ListDataValidationException,
            InvalidClientQueryException
        }

        public void Add(global::TelmeTro.CommandErrors.SPOperation operation, global::TelmeTro.CommandErrors.ErrorCode errorCode, string errorDetails,
                                    global::TelmeTro.Data.SharePointContext spContext, object[] errorData)
        {
            CommandError newError = new CommandError(operation, errorCode, errorDetails, spContext, errorData);
            this.Add(newError);
        }

        public void Add(string errorDetails, global::TelmeTro.Data.SharePointContext spContext, object[] errorData)
        {
            CommandError newError = new CommandError(errorDetails, spContext, errorData);
            this.Add(newError);
        }

        /// <summary>
        /// Every Add overload ends here. Records keep their insertion order and duplicates are
        /// kept, which matters because ErrorHandling summarises only Items[0].
        /// </summary>
        public void Add(CommandError newError)
        {
            _errors.Add(newError);
        }

        public int Count
        {
            get { return _errors.Count; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it show up in Count
        /// and ContainsError.
        /// </summary>
        public List<CommandError> Items
        {
            get { return _errors; }
        }

        public int MaxErrorCount
        {
            get { return _maxErrorCount; }
            set { _maxErrorCount = value; }
        }

        /// <summary>
        /// Linear scan that stops at the first record whose Error matches; an empty collection
        /// returns false.
        /// </summary>
        public bool ContainsError(global::TelmeTro.CommandErrors.ErrorCode errCode)
        {
            bool bFound = false;
            foreach (CommandError err in _errors)
            {
                if (err.Error == errCode)
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Parsing ignores case, so "readlist" gives ReadList. Null or blank input skips parsing
        /// and returns Unknown. Enum.Parse also accepts a numeric string, so "3" gives ReadList. A
        /// name that matches nothing throws; the exception is logged and Unknown is returned.
        /// </summary>
        public static SPOperation StringToOperation(string operationStr)
        {
            global::TelmeTro.CommandErrors.SPOperation spOperation = global::TelmeTro.CommandErrors.SPOperation.Unknown;
            try
            {
                if (!Utils.IsBlank(operationStr))
                {
                    spOperation =
                        (global::TelmeTro.CommandErrors.SPOperation)System.Enum.Parse(typeof(global::TelmeTro.CommandErrors.SPOperation), operationStr, true);
                }
            }
            catch (Exception exUnknownPartType)
            {
                Logging.LogException(exUnknownPartType, "The listPartType string value = '" + operationStr + "' does not resolve into a valid listPartType enum value");
                spOperation = global::TelmeTro.CommandErrors.SPOperation.Unknown;
            }
            return spOperation;
        }

        /// <summary>
        /// A null exception yields Unknown. The SPCode comparison is tested before the
        /// invalid-client-query flag, so an exception that matches both maps to
        /// ListDataValidationException; anything else stays Unknown.
        /// </summary>
        internal static ErrorCode SpErrorToCommandError(SPException spException)
        {
            var result = ErrorCode.Unknown;
            if (spException != null)
                if (spException.SPCode == -2130575163)
                    result = ErrorCode.ListDataValidationException;
                else if (spException.IsInvalidClientQueryException)
                    result = ErrorCode.InvalidClientQueryException;
            return result;
        }

        private int _maxErrorCount = 100;
        private List<CommandError> _errors = new List<CommandError>();
    }
}
