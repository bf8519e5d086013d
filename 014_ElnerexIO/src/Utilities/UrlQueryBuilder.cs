/*
 * Builds a URL string step by step. Path segments are joined with "/", and query items get "?"
 * before the first and "&" before each later one. Nothing is escaped, so callers pass text that is
 * already encoded. The builder converts implicitly to its Url string.
 */
namespace Elnerex.IO.Utilities
{
    public class UrlQueryBuilder
    {
        public string Url { get; private set; }
        /// <summary>
        /// Only items added here are counted, so a starting path that already has a query gets a
        /// second "?": "a?x=1" plus item "y=2" gives a?x=1?y=2.
        /// </summary>
        private int _queryItemsCount;

        public UrlQueryBuilder(string path)
        {
            Url = path;
        }

        public UrlQueryBuilder AppendPath(string token)
        {
            // Always adds one "/" and appends after anything already present. Base "api/" plus
            // "v1" gives api//v1, and a segment added after a query item lands after the query.
            Url = Url + "/" + token;
            return this;
        }

        public UrlQueryBuilder AppendPath(params string[] list)
        {
            // Segments are added in order, so AppendPath("a", "b") on base "x" gives x/a/b.
            foreach (var token in list)
                AppendPath(token);
            return this;
        }

        public UrlQueryBuilder AppendQueryItem(string queryItemString)
        {
            var delimeter = _queryItemsCount == 0 ? "?" : "&";
            Url = Url + delimeter + queryItemString;
            _queryItemsCount++;
            return this;
        }

        public UrlQueryBuilder AppendQueryItem(string name, string value)
        {
            return AppendQueryItem(name + "=" + value);
        }

        public UrlQueryBuilder AppendQueryItem(string name, string value, bool convertNullOrEmptyValue)
        {
            if (convertNullOrEmptyValue && string.IsNullOrEmpty(value))
            {
                // With the flag set, a null or empty value becomes the literal text null, so
                // ("id", "", true) adds id=null. Without the flag it adds id=.
                value = "null";
            }

            return AppendQueryItem(name, value);
        }

        /// <summary>
        /// Converting a null builder throws NullReferenceException, because Url is read from it.
        /// </summary>
        public static implicit operator string(UrlQueryBuilder builder) => builder.Url;
    }
}
