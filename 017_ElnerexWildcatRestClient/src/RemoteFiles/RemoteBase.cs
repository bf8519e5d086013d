/*
 * Holds an identifier and a name for a remote item.
 */
namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    public class RemoteBase
    {
        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Only Id is set here; Name stays null until assigned.
        /// </summary>
        public RemoteBase(string id)
        {
            Id = id;
        }
    }
}
