using System;
using System.Globalization;

namespace DraraVan.Utilities
{
    /// <summary>
    /// A date and time written in ISO 8601 form, as the query and search packets take it.
    /// </summary>
    public class ISODateTime
    {
        private DateTime mDateTime;

        public ISODateTime(DateTime dateTime)
        {
            mDateTime = dateTime;
        }

        /// <summary>The moment in UTC: 2024-03-01T09:00:00.000Z.</summary>
        public string ToZuluString()
        {
            return mDateTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>The moment in UTC without fractions, as CAML date values take it: 2024-03-01T09:00:00Z.</summary>
        public string ToSharePointZuluString()
        {
            return mDateTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
    }
}
