/*
 * Extension helpers over Json.NET tokens. They read the object or array stored under a key and
 * pass each JObject to a factory the caller supplies, pull primitive values into lists, turn
 * millisecond Unix timestamps into DateTime, and wrap a JObject as UTF-8 JSON HTTP content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Elnerex.IO.Utilities
{
    public static class NewtonsoftJsonExtensions
    {
        public static T Convert<T>(this JObject jObject, string key, Func<JObject, T> CreateItemDelegate)
        {
            // A missing key, or a value that isn't an object, passes null to the delegate, which
            // must handle it.
            return CreateItemDelegate(jObject[key] as JObject);
        }

        public static List<T> JObjectsToList<T>(this JObject jObject, string key, Func<JObject, T> CreateItemDelegate)
        {
            return JObjectsToList(jObject[key] as JArray, CreateItemDelegate);
        }

        public static List<T> JObjectsToList<T>(this JArray jarray, Func<JObject, T> CreateItemDelegate)
        {
            // Array elements that aren't objects reach the delegate as null. A missing key in the
            // key overload makes jarray null, and Select then throws.
            return jarray.Select(t => CreateItemDelegate(t as JObject)).ToList();
        }

        public static List<T> JTokensToList<T>(this JObject jObject, string key)
        {
            // Unlike the JArray overload, a missing key or a value that isn't an array gives an
            // empty list.
            return (jObject[key] as JArray)?.Values<T>().ToList() ?? new List<T>();
        }

        public static List<T> JTokensToList<T>(this JArray jarray)
        {
            return jarray.Values<T>().ToList();
        }

        public static DateTime ToDateTime(this JToken jToken)
        {
            if (!(jToken is JValue jValue) || jValue.Value == null || jValue.Type != JTokenType.Integer)
                throw new InvalidDataException("Invalid timestamp value");

            var unixTimeStamp = (long)jToken;
            // Timestamps at or above this millisecond value return DateTime.MaxValue instead of
            // being added to the epoch.
            if (unixTimeStamp >= 253370764800000L)
                return DateTime.MaxValue;

            // Milliseconds are divided by 1000.0 and added as seconds, so 1500 adds 1.5 seconds to
            // the epoch. The result has Unspecified kind.
            return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(unixTimeStamp / 1000.0);
        }

        public static HttpContent ToHttpContent(this JObject jObject)
        {
            return new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
        }
    }
}
