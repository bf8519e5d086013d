using System.Collections.Generic;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Contains successful and failed record ids from a wildcat delete.
    /// </summary>
    public class DeleteWildcatRecordsResults
    {
        /// <summary>
        /// Both id lists are read by key from the delete response, "successfulItems" and
        /// "failedItems"; with private setters, this constructor is the only place they are set.
        /// </summary>
        internal DeleteWildcatRecordsResults(JObject jObject)
        {
            SuccessfulItems = jObject.JTokensToList<string>("successfulItems");
            FailedItems = jObject.JTokensToList<string>("failedItems");
        }

        /// <summary>
        /// List of successful wildcat ids
        /// </summary>
        public List<string> SuccessfulItems { get; private set; }

        /// <summary>
        /// List of failed wildcat ids
        /// </summary>
        public List<string> FailedItems { get; private set; }
    }
}
