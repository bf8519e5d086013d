/*
 * Carries an id and a name as two settable string properties.
 */
namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class SearchType
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
