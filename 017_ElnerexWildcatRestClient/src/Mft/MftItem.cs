/*
 * Base for MFT categories and maps. It reads itemRef, name and itemType from the JSON object, and
 * each subclass chooses which of its URLs IconUrl returns.
 */
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Mft
{
    public abstract class MftItem
    {
        protected MftItem(JObject jObject)
        {
            ItemRef = (string)jObject["itemRef"];
            Name = (string)jObject["name"];
            ItemType = (string)jObject["itemType"];
   
        }
     
        public string ItemRef { get; private set; }
        public string Name { get; private set; }

        public string ItemType { get; private set; }

        public abstract string IconUrl { get; }
    }
}
