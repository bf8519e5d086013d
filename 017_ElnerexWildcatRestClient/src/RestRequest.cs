/*
 * Base class for one HTTP call: Execute dispatches on HttpMethod, builds an HttpRequestMessage
 * (with CreateContent's body for POST and PUT), sends it through the given HttpClient, and turns
 * the reply into a result object or a RestRequestError. The returned task's value is that result
 * or the error itself, and PostProcessResponseMessage copies it into Result or RestError and sets
 * IsSuccessful. Subclasses adjust behaviour by overriding CreateContent, ProcessResponseAsync and
 * GetErrorInfo. The static events and the CreateLogRecord factory are shared by all requests, and
 * CreateLogRecord must be assigned before content is built or a response finishes processing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Task = System.Threading.Tasks.Task;
using System.Net;
using System.Net.Http;


namespace Elnerex.Wildcat.RestClient
{
   public abstract class RestRequest
   {
      /// <summary>
      /// Links the callbacks back to this request so their Result and IsSuccessful read from it;
      /// resending starts at zero attempts.
      /// </summary>
      protected RestRequest(RestRequestCallbacks callbacks)
      {
         Callbacks = callbacks;
         if (Callbacks != null) { Callbacks.RestRequest = this; }
         MaximumResendAttempts = 0;
      }


      /// <summary>
      /// RestRequestLogRecord checks this before writing a StringContent body to the log.
      /// </summary>
      internal virtual bool AllowContentLogging => true;


      private bool _isRequestCancelled;


      /// <summary>
      /// Raised for every request around SendAsync; handlers get args made by the implicit
      /// conversion from RestRequest.
      /// </summary>
      public static event EventHandler<RestRequestEventArgs> OnBeforeRestRequestSent;
      public static event EventHandler<RestRequestEventArgs> OnAfterRestRequestSent;


      /// <summary>
      /// Shared log-record factory, invoked without a null check.
      /// </summary>
      internal static Func<RestRequest, string, IRestRequestLogRecord> CreateLogRecord { get; set; }
      internal Guid? SessionId { get; set; }
      internal RestRequestCallbacks Callbacks { get; private set; }
      internal bool ThrottleRequest { get; set; }
      public int MaximumResendAttempts { get; set; }
      internal int ResendAttempts { get; set; }
      internal bool ExecutedDirectly { get; set; }
      internal abstract string Url { get; }
      internal abstract HttpMethod HttpMethod { get; }
      internal Dictionary<string, string> CustomHeaders { get; set; }

      internal static void ClearEvents()
      {
         OnBeforeRestRequestSent = null;
         OnAfterRestRequestSent = null;
      }


      /// <summary>
      /// Runs PostExecute after a successful or canceled send, and yields the request's task value,
      /// or null when canceled.
      /// </summary>
      internal Task<object> Execute(HttpClient httpClient, Action<RestRequest> PostExecute)
      {
         return Execute(httpClient).ContinueWith(t =>
         {
            if (t.IsFaulted) { return null; }
            if (t.IsCanceled) { PostExecute(this); return null;}
            PostExecute(this);
            return t.Result;
         });
      }


      /// <summary>
      /// Dispatches on HttpMethod; any other method sends nothing and returns the task built from
      /// an InvalidOperationException.
      /// </summary>
      internal Task<object> Execute(HttpClient httpClient)
      {
         if (HttpMethod == HttpMethod.Get)
         {
            return SendGetRequest(httpClient);
         }


         if (HttpMethod == HttpMethod.Delete)
         {
            return SendDeleteRequest(httpClient);
         }


         if (HttpMethod == HttpMethod.Post)
         {
            return SendPostRequest(httpClient);
         }


         if (HttpMethod == HttpMethod.Put)
         {
            return SendPutRequest(httpClient);
         }


         return TaskUtilities.CreateTaskFromException<object>(new InvalidOperationException(), true);
      }

      public bool IsSuccessful { get; private set; }

      public object Result { get; private set; }
      public IRestRequestError RestError { get; internal set; }
      internal DateTime? RequestSentTime { get; private set; }
      internal DateTime? ResponseReceivedTime { get; private set; }
      internal DateTime? ResponseProcessedTime { get; private set; }
      internal HttpResponseMessage Response { get; private set; }
      internal HttpRequestMessage RequestMessage { get; private set; }


      /// <summary>
      /// Resets the outcome fields to their initial values so data from an earlier send is not read
      /// as current.
      /// </summary>
      internal void ClearResponseResults()
      {
         Response = null;
         RestError = null;
         Result = null;
         IsSuccessful = false;
      }


      /// <summary>
      /// Needs RequestMessage to exist, so SendRequestAsync calls it after the message is built; a
      /// header that Headers.Add rejects throws into SendRequestAsync's catch.
      /// </summary>
      private void OnBeforeRequestSent()
      {
         if (CustomHeaders != null)
         {
            foreach (var h in CustomHeaders) { RequestMessage.Headers.Add(h.Key, h.Value); }
         }
         if (OnBeforeRestRequestSent != null) { OnBeforeRestRequestSent(this, this); }
      }


      private void OnAfterRequestSent()
      {
         if (OnAfterRestRequestSent != null) { OnAfterRestRequestSent(this, this); }
      }


      /// <summary>
      /// Reads IsSuccessful, so it must follow PostProcessResponseMessage.
      /// </summary>
      private void OnResponseProcessingEnded()
      {
         if (IsSuccessful) { CreateLogRecord(this, "Finished processing request").AppendRequestData().LogInfo(); }
         else { CreateLogRecord(this, "Finished processing failed request").AppendRequestData().AppendErrorInfo().LogError(); }
      }


      /// <summary>
      /// ParseErrorAsJObject picks how ProcessResponseErrorAsync reads a non-200 body;
      /// ProcessHttpNotFoundResponse lets a 404 reach that path instead of the fixed -1 error.
      /// </summary>
      protected virtual bool ParseErrorAsJObject => false;
      protected virtual bool ProcessHttpNotFoundResponse => false;


      protected virtual HttpContent CreateContent()
      {
         return null;
      }


      /// <summary>
      /// The default yields null, which PostProcessResponseMessage treats as success because it is
      /// not a RestRequestError.
      /// </summary>
      protected virtual Task<object> ProcessResponseAsync()
      {
         return new TaskFactory<object>().StartNew(() => null);
      }


      /// <summary>
      /// Turns an error body into a code, tagged with the response status. For example, "42" gives
      /// code 42 and "Not Found" gives -1. An empty, null or non-string body, such as a JObject,
      /// gives an ArgumentNullException error.
      /// </summary>
      protected virtual RestRequestError GetErrorInfo(object responseData)
      {
         var dataString = responseData as string;
         if (string.IsNullOrEmpty(dataString)) { return new RestRequestError(Response.StatusCode, new ArgumentNullException("responseData")); }

         int errorNumber;
         if (!int.TryParse(dataString, out errorNumber)) { errorNumber = -1; }

         return new RestRequestError(Response.StatusCode, errorNumber);
      }


      private Task<object> SendGetRequest(HttpClient httpClient)
      {
         RequestMessage = new HttpRequestMessage(HttpMethod.Get, Url);
         return SendRequestAsync(httpClient);
      }


      private Task<object> SendPostRequest(HttpClient httpClient)
      {
         return SendRequestWithContent(httpClient, HttpMethod.Post);
      }


      private Task<object> SendPutRequest(HttpClient httpClient)
      {
         return SendRequestWithContent(httpClient, HttpMethod.Put);
      }


      private Task<object> SendDeleteRequest(HttpClient httpClient)
      {
         RequestMessage = new HttpRequestMessage(HttpMethod.Delete, Url);
         return SendRequestAsync(httpClient);
      }


      /// <summary>
      /// Builds content on a background task. If CreateContent throws, the error is stored in
      /// RestError, and the returned task carries it as its value without sending anything.
      /// </summary>
      private Task<object> SendRequestWithContent(HttpClient httpClient, HttpMethod method)
      {
         return Task<HttpContent>.Factory.StartNew(() => 
         {
            try
            {
               CreateLogRecord(this, "Preparing content data for request").AppendRequestData().LogInfo();
               return CreateContent();
            }
            catch (Exception e)
            {
               RestError = new RestRequestError(e);
               CreateLogRecord(this, "Failed create content for request").AppendRequestData().AppendErrorInfo().LogError();
               CreateLogRecord(this, "Finished processing failed request").AppendRequestData().LogInfo();
               return null;
            }
         }).ContinueWith(t =>
         {
            // ExecuteSynchronously runs this check on the thread that finished building the
            // content; Unwrap flattens the nested send task.
            if (t.Result == null)
            {
               return TaskUtilities.CreateTaskFromObject<object>(RestError);
            }
            RequestMessage = new HttpRequestMessage(method, Url) { Content = t.Result };
            return SendRequestAsync(httpClient);
         }, TaskContinuationOptions.ExecuteSynchronously).Unwrap();
      }


      /// <summary>
      /// Order matters here. Headers and before-send handlers run before SendAsync. The after-send
      /// event fires as soon as the send starts, not when the reply arrives. An exception thrown on
      /// the way is returned as a task instead of propagating.
      /// </summary>
      private Task<object> SendRequestAsync(HttpClient httpClient)
      {
         try
         {
            OnBeforeRequestSent();
            RequestSentTime = DateTime.Now;
            new RestRequestLogRecord(this, "Sending request").AppendRequestData().LogInfo();
            var task = httpClient.SendAsync(RequestMessage).ContinueWith((Task<HttpResponseMessage> t) =>
            {
               ResponseReceivedTime = DateTime.Now;

               if (t.IsFaulted)
               {
                  // The task's AggregateException wraps the HttpClient exception;
                  // ProcessFailedHttpRequest unwraps one more level.
                  var error = ProcessFailedHttpRequest(t.Exception.InnerException);
                  ResponseProcessedTime = DateTime.Now;
                  RequestMessage.Dispose();
                  RequestMessage = null;
                  return TaskUtilities.CreateTaskFromObject<object>(error);
               }
               if (t.IsCanceled)
               {
                  new RestRequestLogRecord(this, "Request task was canceled, request").AppendRequestData().LogInfo();
                  RequestMessage.Dispose();
                  RequestMessage = null;
                  // Marks a canceled send; this is separate from RequestCancelled, which
                  // CancelRequest sets.
                  TaskCanceled = true;
                  ResponseProcessedTime = DateTime.Now;
                  return (Task<object>)TaskUtilities.CreateCanceledTask();
               }
            
               // Response must be set before ProcessResponseMessageAsync, which reads its status
               // and content.
               Response = t.Result;
               new RestRequestLogRecord(this, "Begin processing response message for request").AppendRequestData().LogInfo();
               return ProcessResponseMessageAsync().ContinueWith(t1 =>
               {
                  // Stores the outcome first so the completion log sees IsSuccessful and
                  // RestError.
                  PostProcessResponseMessage(t1.Result);
                  ResponseProcessedTime = DateTime.Now;
                  OnResponseProcessingEnded();
                  return t1.Result;
               });
            }).Unwrap();
            OnAfterRequestSent();
            return task;
         }
         catch (Exception e) { return TaskUtilities.CreateTaskFromException<object>(e, true); }
      }


      /// <summary>
      /// Only 200 goes to ProcessResponseAsync. A 404 without opt-in becomes code -1 without
      /// reading the body. Every other status, including 201 or 204, goes to the error path.
      /// </summary>
      private Task<object> ProcessResponseMessageAsync()
      {
         if (Response.StatusCode == HttpStatusCode.NotFound && !ProcessHttpNotFoundResponse)
         {
            var error = new RestRequestError(HttpStatusCode.NotFound, -1);
            return TaskUtilities.CreateTaskFromObject<object>(error);
         }

         if (Response.StatusCode == HttpStatusCode.OK)
         {
            // A fault in subclass processing is returned as an error value rather than a faulted
            // task.
            return ProcessResponseAsync().ContinueWith(t => t.IsFaulted ? new RestRequestError(t.Exception.InnerException) : t.Result);
         }
         return ProcessResponseErrorAsync().ContinueWith(t => (object)t.Result);
      }


      /// <summary>
      /// Stores the inner exception when there is one: an HttpRequestException wrapping a
      /// WebException is stored as the WebException.
      /// </summary>
      private RestRequestError ProcessFailedHttpRequest(Exception exception)
      {
         var error = new RestRequestError(exception.InnerException ?? exception);
         IsSuccessful = false;
         RestError = error;
         new RestRequestLogRecord(this, "Failure info for request").AppendRequestData().AppendErrorInfo().LogInfo();
         return error;
      }


      /// <summary>
      /// Any RestRequestError means failure, and anything else, null included, means success. The
      /// response is always disposed, while its request message is disposed only when the request
      /// succeeded or ran directly.
      /// </summary>
      private void PostProcessResponseMessage(object result)
      {
         var error = result as RestRequestError;
         if (error != null)
         {
            IsSuccessful = false;
            RestError = error;
         }
         else
         {
            IsSuccessful = true;
            Result = result;
         }

         if (ExecutedDirectly || IsSuccessful) { Response.RequestMessage.Dispose(); }
         Response.Dispose();
      }


      private Task<RestRequestError> ProcessResponseErrorAsync()
      {
         Task readErrorInfoTask;
         if (ParseErrorAsJObject) { readErrorInfoTask = Response.Content.ReadAsJObjectAsync(); }
         else { readErrorInfoTask = Response.Content.ReadAsStringAsync(); }

         return readErrorInfoTask.ContinueWith(t =>
         {
            // A failed body read becomes an error built from the read's exception, and
            // GetErrorInfo is skipped.
            if (t.IsFaulted) { return new RestRequestError(t.Exception.InnerException); }

            object jsonData;
            if (ParseErrorAsJObject) { jsonData = (readErrorInfoTask as Task<JObject>).Result; }
            else { jsonData = (readErrorInfoTask as Task<string>).Result; }

            return GetErrorInfo(jsonData);
         });
      }


      internal bool TaskCanceled { get; private set; }
      internal bool RequestCancelled => _isRequestCancelled;


      /// <summary>
      /// Without callbacks this does nothing; otherwise it sets RequestCancelled before notifying
      /// the callbacks.
      /// </summary>
      internal void CancelRequest()
      {
         if (Callbacks != null)
         {
            _isRequestCancelled = true;
            new RestRequestLogRecord(this, "Processed cancellation for request").AppendRequestData().LogInfo();
            Callbacks.OnRequestCanceled();
         }
      }

      /// <summary>
      /// Marked Conditional on DEBUG, so calls disappear in builds without that symbol; the body is
      /// empty.
      /// </summary>
      [System.Diagnostics.Conditional("DEBUG")] public void VerifyFailedRequestState() { }
   }
}
