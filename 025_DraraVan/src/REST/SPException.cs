using System;

namespace DraraVan.REST
{
    /// <summary>
    /// An error the server reported: its SharePoint error code, and whether the server refused
    /// the query itself.
    /// </summary>
    public class SPException : Exception
    {
        public int SPCode { get; private set; }
        public bool IsInvalidClientQueryException { get; private set; }

        public SPException(string message, int spCode, bool isInvalidClientQueryException)
            : base(message)
        {
            SPCode = spCode;
            IsInvalidClientQueryException = isInvalidClientQueryException;
        }
    }
}
