/*
 * Per-request callback object. RestRequest's constructor links itself here, so Result and
 * IsSuccessful read that request's state. CancelRequest only records a flag that callers can poll.
 */
namespace Elnerex.Wildcat.RestClient
{
   public class RestRequestCallbacks
   {
      internal RestRequest RestRequest { get; set; }
      public object Result => RestRequest.Result;
      public bool IsSuccessful => RestRequest.IsSuccessful;


      private bool _cancellationRequested;
      public bool CancellationRequested => _cancellationRequested;


      public void CancelRequest()
      {
         new RestRequestLogRecord(RestRequest, "Cancellation requested for request").AppendRequestData().LogInfo();
         _cancellationRequested = true;
      }


      /// <summary>
      /// Empty hooks by default; subclasses override the ones they need.
      /// </summary>
      public virtual void OnRequestCompleted(){}
      public virtual void OnRequestCanceled(bool taskWasCanceled = false){}
      public virtual void OnRequestFailed(IRestRequestError restError, bool retrying = false){}
   }
}
