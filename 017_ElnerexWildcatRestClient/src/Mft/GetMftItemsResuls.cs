/*
 * Splits a JSON array of MFT items into two typed lists by each element's "itemType": "CATEGORY"
 * entries become MftCategory objects and "MAP" entries become MftMap objects, each list keeping
 * the array's order.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Elnerex.Wildcat.RestClient.Mft
{
    public class GetMftItemsResuls
    {
        internal GetMftItemsResuls(JArray jArray)
        {
            Categories = new List<MftCategory>();
            Maps = new List<MftMap>();
            foreach (var token in jArray)
            {
                var itemType = (string)token["itemType"];
                // The match is exact and case-sensitive. Elements with any other type, or with no
                // "itemType", are skipped without error.
                if (itemType == "CATEGORY")
                {
                    Categories.Add(new MftCategory(token as JObject));
                }
                else if (itemType == "MAP")
                {
                    Maps.Add(new MftMap(token as JObject));
                }
            }
        }

        public List<MftCategory> Categories { get; private set; }
        public List<MftMap> Maps { get; private set; }


    }
}
