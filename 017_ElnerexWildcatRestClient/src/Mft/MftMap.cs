/*
 * Builds an MFT map from its JSON object after MftItem has read the shared fields. Text and URL
 * fields are copied as strings, both dates pass through ToDateTime, the rating is turned into
 * text, and categories become a list of strings. IconUrl returns the thumbnail URL.
 */
using System;
using System.Collections.Generic;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Mft
{
    public class MftMap : MftItem
    {
        internal MftMap(JObject jObject) : base(jObject)
        {
            Description = (string) jObject["description"];
            MMapUrl = (string) jObject["mMapUrl"];
            PreviewImageUrl = (string)jObject["previewImageUrl"];
            ThumbnailImageUrl = (string)jObject["thumbnailImageUrl"];
            Language = (string)jObject["language"];

            CreatedBy = (string)jObject["createdBy"];
            CreatedDate = jObject["createdDate"].ToDateTime();
            // The JSON key is "lastUpdateDate", without the "d" found in the property name.
            LastUpdatedDate = jObject["lastUpdateDate"].ToDateTime();
            // "as JValue" yields null when "rating" is missing, an object or an array; a JSON null
            // gives a JValue whose Value is null. Both cases produce an empty string, while a
            // number such as 4 produces "4".
            var value = jObject["rating"] as JValue;
            if (value == null || value.Value == null)
            {
                Rating = string.Empty;
            }
            else
            {
                Rating = value.ToString();
            }
            Categories = jObject.JTokensToList<string>("categories");
        }

        public List<string> Categories { get; private set; }
        public string Description { get; private set; }
        public string MMapUrl { get; private set; }
        public string PreviewImageUrl { get; private set; }
        public string ThumbnailImageUrl { get; private set; }
        public string Language { get; private set; }
        public string Rating { get; private set; }
        public string CreatedBy { get; private set; }
        public DateTime CreatedDate { get; private set; }
        public DateTime LastUpdatedDate { get; private set; }


        public override string IconUrl => ThumbnailImageUrl;
    }
}
