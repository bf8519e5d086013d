/*
 * A WebRequestHandler subclass whose SendAsync override forwards the request and token unchanged
 * to the base handler.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;


namespace Elnerex.Wildcat.RestClient
{
   internal class RestRequestHandler : WebRequestHandler
   {
      protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
      {
         return base.SendAsync(request, cancellationToken);
      }
   }
}
