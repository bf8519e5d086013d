/*
 * Typed request base that reads a 200 response body as a JArray or JObject, according to T. It
 * optionally logs the body and hands it to ConvertResults, whose value becomes the request's
 * result.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Elnerex.IO.Log;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;
using Task = System.Threading.Tasks.Task;

namespace Elnerex.Wildcat.RestClient
{
   public abstract class RestRequest<T> : RestRequest where T : class
   {
      internal abstract object ConvertResults(T response);


      protected RestRequest(RestRequestCallbacks callbacks)
         : base(callbacks) { }


      public string LogJsonCategory { get; set; }


      protected override Task<object> ProcessResponseAsync()
      {
         if (typeof(T) == typeof(JArray)) 
         {
            return Response.Content.ReadAsJArrayAsync()
               .ContinueWith(t =>
               {
                  LogJsonData(t.Result);
                  // If the read failed, t.Result throws and faults this task, which the base class
                  // turns into a RestRequestError.
                  return ConvertResults(t.Result as T);
               });
         }

         if (typeof(T) == typeof(JObject)) 
         {
            return Response.Content.ReadAsJObjectAsync()
               .ContinueWith(t =>
               {
                  LogJsonData(t.Result);
                  return ConvertResults(t.Result as T);
               });

         }
         return null;
      }


      private void LogJsonData(JToken jToken)
      {
         // Only whether the category is empty is checked here; the JSON is written as debug data
         // after the request line.
         if (!string.IsNullOrEmpty(LogJsonCategory))
         {
            ((ILogRecord)new RestRequestLogRecord(this, "Json response data").AppendRequestData())
               .Append("\r\n" + jToken, true)
               .LogDebugData();
         }
      }
   }
}
