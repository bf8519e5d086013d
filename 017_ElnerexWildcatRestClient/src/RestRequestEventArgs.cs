/*
 * Event arguments wrapping a RestRequest; the implicit conversion lets RestRequest raise events by
 * passing itself.
 */
using System;

namespace Elnerex.Wildcat.RestClient
{
   public class RestRequestEventArgs : EventArgs
   {
      public RestRequest Request { get; private set; }


      public static implicit operator RestRequestEventArgs(RestRequest request)
      {
         return new RestRequestEventArgs { Request = request };
      }
   }
}
