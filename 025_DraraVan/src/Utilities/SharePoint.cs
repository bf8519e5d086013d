using System;
using System.Globalization;

namespace DraraVan.Utilities
{
    /// <summary>
    /// SharePoint value formats: server dates, member values ("12;#Name") and form addresses.
    /// </summary>
    public static class SharePoint
    {
        /// <summary>Date and time as the server takes it in a batch: yyyy-MM-ddTHH:mm:ssZ.</summary>
        public static string ToDateFormat(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>A date alone: midnight of that day.</summary>
        public static string ToDateOnlyFormat(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd'T'00:00:00'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "12;#Jane Doe" gives "Jane Doe"; a value without ";#" is returned as it is.
        /// </summary>
        public static string ParseSPMemberToDisplayName(string member)
        {
            if (member == null)
                return "";
            int index = member.IndexOf(";#", StringComparison.Ordinal);
            if (index < 0)
                return member;
            string name = member.Substring(index + 2);
            int end = name.IndexOf(";#", StringComparison.Ordinal);
            return end < 0 ? name : name.Substring(0, end);
        }

        /// <summary>
        /// The list's create form, opened in the given folder; a folder is created through the
        /// new-item form with the folder content type.
        /// </summary>
        public static Uri BuildCreateUri(Uri createUri, string folderPath, bool isFolder)
        {
            if (createUri == null)
                return null;
            string query = "";
            if (!string.IsNullOrEmpty(folderPath))
                query = "RootFolder=" + Uri.EscapeDataString(folderPath);
            if (isFolder)
                query += (query.Length > 0 ? "&" : "") + "Type=1";
            if (query.Length == 0)
                return createUri;
            UriBuilder b = new UriBuilder(createUri);
            b.Query = (b.Query.Length > 1 ? b.Query.Substring(1) + "&" : "") + query;
            return b.Uri;
        }
    }
}
