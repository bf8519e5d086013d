// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro
{
    public static partial class SPUtils
    {
        /// <summary>The SharePoint internal column names the filters and groupings name.</summary>
        public enum SPColumnName { Unknown, Title, Body, Description, AssignedTo, Author, Editor, Created, Modified, Categories, Category,
            CheckedOut, CheckoutUser, DueDate, EventDate, EndDate, FileLeafRef, FileType, ImageCreateDate, Keywords, PercentComplete,
            Priority, Status, URL }
        /// <summary>The kind of value a column holds, which decides the comparisons offered.</summary>
        public enum GeneralDataType { Unknown, Text, Numeric, Date, Boolean }
        /// <summary>How a site connection signs in.</summary>
        public enum SPloginType { LOGIN_TYPE_UNKNOWN, LOGIN_TYPE_WINDOWS, LOGIN_TYPE_FORMS, LOGIN_TYPE_OFFICE365 }
    }
}
