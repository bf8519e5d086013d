/*
 * Wraps an MFT category object. The base MftItem reads the shared fields, this class adds the
 * parent category reference and icon URL, and IconUrl returns that icon URL.
 */
using Elnerex.IO.Utilities;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Mft
{
    public class MftCategory : MftItem
    {
        internal MftCategory(JObject jObject) : base(jObject)
        {
            ParentCategoryItemRef = (string)jObject["parentCategoryItemRef"];
            CategoryIconUrl = (string)jObject["categoryIconUrl"];
        }

        public string ParentCategoryItemRef { get; private set; }

        public string CategoryIconUrl { get; private set; }

        public override string IconUrl => CategoryIconUrl;
    }
}
