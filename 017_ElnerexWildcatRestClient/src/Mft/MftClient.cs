/*
 * Holds one shared MftClient. The private constructor blocks other instances, so every
 * GetRestClient call returns the same object and an Initialize call affects all callers.
 */
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Mft
{
    /// <summary>
    /// Mft RestClient client class.</summary>
    public sealed class MftClient : RestClient
    {
        private MftClient()
        {
        }

        private static readonly MftClient _mftClient = new MftClient();

        public static MftClient GetRestClient()
        {
            return _mftClient;
        }

        public void Initialize(string baseUrl)
        {
            base.Initialize(baseUrl);
        }
    }
}
