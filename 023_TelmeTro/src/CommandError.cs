/*
 * Holds one failed command's record: the operation, the error code, free-text details, the
 * SharePoint context and format arguments, plus a Key taken from a counter shared by every
 * instance. ToLogString turns the record into readable text through the ErrorHandling summary
 * builder.
 */
using TelmeTro;

namespace TelmeTro
{
    public class CommandError
    {
        public CommandError(CommandErrors.SPOperation operation, CommandErrors.ErrorCode error, string errorDetails, global::TelmeTro.Data.SharePointContext spContext, object[] errorData)
        {
            _operation = operation;
            _errorCode = error;
            _details = errorDetails;
            _spContext = spContext;
            _errorData = errorData;
            // initialize runs last in both constructors, so every instance gets a key whichever
            // constructor built it.
            initialize();
        }

        /// <summary>
        /// Used when the failing operation and reason are not known. Both enums are set to Unknown,
        /// so the summary carries only the details text and the context chosen for the default
        /// case.
        /// </summary>
        public CommandError(string errorDetails, global::TelmeTro.Data.SharePointContext spContext, object[] errorData)
        {
            _operation = CommandErrors.SPOperation.Unknown;
            _errorCode = CommandErrors.ErrorCode.Unknown;
            _details = errorDetails;
            _spContext = spContext;
            _errorData = errorData;
            initialize();
        }

        private void initialize()
        {
            // The counter is static, so keys run in sequence across every CommandError in the
            // process: the first gets "1" and the next "2". Key has a setter, so callers can
            // replace it afterward.
            counter++;
            _key = counter.ToString();
        }

        public CommandErrors.SPOperation Operation
        {
            get { return _operation; }
            set { _operation = value; }
        }

        public CommandErrors.ErrorCode Error
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        public global::TelmeTro.Data.SharePointContext SPContext
        {
            get { return _spContext; }
            set { _spContext = value; }
        }

        public object[] ErrorData
        {
            get { return _errorData; }
            set { _errorData = value; }
        }

        public string Details
        {
            get { return _details; }
            set { _details = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _details = "";
        private string _key = "";
        private CommandErrors.SPOperation _operation;
        private CommandErrors.ErrorCode _errorCode;
        private global::TelmeTro.Data.SharePointContext _spContext;
        private object[] _errorData;

        private static int counter;

        public string ToLogString()
        {
            // Produces operation text, reason text, details and context, laid out by
            // ErrorHandling.GetErrorSummary(CommandError).
            return ErrorHandling.GetErrorSummary(this);
        }

    }
}
