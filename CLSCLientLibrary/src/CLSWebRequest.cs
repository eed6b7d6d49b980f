/*
 * Posts string data by HTTP POST to a logging service and turns the reply text into a Status.
 * Subclasses supply only the request headers, which are fetched anew for each request. The sync
 * path blocks on WebClient.UploadData. The async path starts an upload whose completion handler
 * decodes the reply, logs it through CLSLogger and hands the Status to the caller's callback.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using CLSCLientLibrary.Interface;

namespace CLSCLientLibrary
{
    internal abstract class CLSWebRequest : ICLSWebRequest
    {
        protected Configuration m_configuration;

        protected CLSWebRequest(Configuration configuration)
        {
            m_configuration = configuration;
        }

        public void SendDataAsync(Uri url, string data, Action<Status> responseCallBack)
        {
            SendToCloudLoggingServiceAsync(url, data, responseCallBack);
        }

        public Status SendDataSync(Uri url, string data)
        {
            using (var webClient = new WebClient())
            {
                var requestHeaders = GetHeaders();
                AddHeaders(webClient, requestHeaders);

                // The payload is encoded as ASCII, while the reply is decoded as UTF-8.
                var contentBytes = Encoding.ASCII.GetBytes(data);
                var responseByte = webClient.UploadData(url, Method, contentBytes);

                return GetStatus(Encoding.UTF8.GetString(responseByte));
            }
        }

        private void AddHeaders(WebClient webClient, NameValueCollection requestHeaders)
        {
            foreach (var key in requestHeaders.AllKeys)
            {
                webClient.Headers.Add(key, requestHeaders[key]);
            }
        }

        private void SendToCloudLoggingServiceAsync(Uri url, string data, Action<Status> responseCallBack)
        {
            using (var webClient = new WebClient())
            {
                var requestHeaders = GetHeaders();
                AddHeaders(webClient, requestHeaders);

                webClient.UploadDataCompleted += UploadDataCallback;
                var contentBytes = Encoding.ASCII.GetBytes(data);
                // The callback is passed as the userState argument, and UploadDataCallback reads
                // it back from e.UserState.
                webClient.UploadDataAsync(url, Method, contentBytes, responseCallBack);
            }
        }

        private void UploadDataCallback(object sender, UploadDataCompletedEventArgs e)
        {
            var responseCallBack = (Action<Status>)e.UserState;
            // A transport or HTTP error is logged and reported to the callback as Failed.
            if (e.Error != null)
            {
                CLSLogger.LogMessage(MessageType.Error, $"Cloud Logging Service post message returned an error: {e.Error}");
                InvokeResponseCallBackFailure(responseCallBack);
            }
            else
            {
                var returnBytes = e.Result;

                // A null result is only logged, and the callback is not invoked in this case.
                if (returnBytes == null)
                {
                    CLSLogger.LogMessage(MessageType.Error,
                        "Response from Cloud Logging Service is null.");
                }
                else
                {
                    var response = Encoding.UTF8.GetString(returnBytes);
                    var status = GetStatus(response);
                    CLSLogger.LogMessage(MessageType.Info, "Response from Cloud Logging Service: {0}", response);
                    InvokeResponseCallBack(responseCallBack, status);
                }
            }
        }

        private void InvokeResponseCallBack(Action<Status> responseCallBack, Status status)
        {
            // A null callback is allowed, for callers who don't need the status.
            if (responseCallBack != null)
            {
                responseCallBack(status);
            }
        }

        private void InvokeResponseCallBackFailure(Action<Status> responseCallBack)
        {
            InvokeResponseCallBack(responseCallBack, Status.Failed);
        }

        private Status GetStatus(string response)
        {
            // This is a case-insensitive substring test. A reply such as "Status tracking
            // succeeded" gives Succeeded, and any other text, empty included, gives Failed.
            return response.ToUpperInvariant().Contains("STATUS TRACKING SUCCEEDED") ? Status.Succeeded : Status.Failed;
        }

        /// <summary>
        /// Called once per request, sync or async, so the headers can differ between requests.
        /// </summary>
        protected abstract NameValueCollection GetHeaders();
        private const string Method = "POST";
    }
}
