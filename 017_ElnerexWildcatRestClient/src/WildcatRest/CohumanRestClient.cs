namespace Elnerex.Wildcat.RestClient.WildcatRest
{
    /// <summary>
    /// The client that sends the Cohuman requests: one shared instance. Every Cohuman request posts
    /// to the service's Cohuman endpoint under baseUrl.
    /// </summary>
    public sealed class CohumanRestClient : RestClient
    {
        private static readonly CohumanRestClient _cohumanClient = new CohumanRestClient();

        private CohumanRestClient()
        {
        }

        public static CohumanRestClient GetRestClient()
        {
            return _cohumanClient;
        }

        public void Initialize(string baseUrl)
        {
            base.Initialize(baseUrl);
        }

        public new void Terminate()
        {
            ClearRequestQueues();
            base.Terminate();
        }
    }
}
