/*
 * Runs one asynchronous HTTP GET or POST with HttpWebRequest and reports the outcome through a
 * single callback. DoRequest builds the request. For a POST it first writes the body in
 * GetRequestStreamCallback, and both paths then reach GetResponseAsync. GetResponseStreamCallback
 * opens the response stream, and GetResponseReadCallBack then reads it repeatedly in chunks of
 * WebConfig._BUFFER_SIZE, appending each chunk to the shared WebRequestState until a read returns
 * zero bytes. Any exception goes to OnRequestFail. The callback is cleared after its first call,
 * so success or failure is reported at most once.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.IO;

namespace LO_ClientNetwork
{

    public class WebAsyncClient
    {
        /// <summary>
        /// Headers last passed to DoRequest; they are copied onto the outgoing request.
        /// </summary>
        public NameValueCollection Header { get; set; }

        /// <summary>
        /// Completion callback; set to null once invoked, so later success or failure paths skip
        /// it.
        /// </summary>
        private Action<ResultArgs> _eventCallback;
        /// <summary>
        /// Single chunk buffer reused by every read callback; its contents are copied out before
        /// the next BeginRead overwrites them.
        /// </summary>
        private byte[] _readBuffer;
        /// <summary>
        /// Running count of response bytes appended so far, advanced by AppendBytes through its ref
        /// argument.
        /// </summary>
        protected int _bytesProcessed;
        private WebRequestState _webRequestState;

        /// <summary>
        /// Reset runs first so the read buffer exists before any request starts.
        /// </summary>
        public WebAsyncClient(WebRequestState webRequestState, Action<ResultArgs> eventCallback)
        {
            Reset();
            _webRequestState = webRequestState;
            _eventCallback = eventCallback;
        }
        /// <summary>
        /// Allocates a fresh 8 KB buffer and zeroes the byte count; needed before reusing the
        /// client after Release.
        /// </summary>
        public void Reset()
        {
            _readBuffer = new byte[WebConfig._BUFFER_SIZE];
            _bytesProcessed = 0;
        }
        /// <summary>
        /// Drops the read buffer; a later read callback would then have no buffer to fill.
        /// </summary>
        public void Release()
        {
            _readBuffer = null;
        }

        public void Cancel()
        {
            Release();
        }

        /// <summary>
        /// A null postParams means GET; otherwise POST with ContentLength set to the body size. For
        /// example, a 120-byte body gives ContentLength 120.
        /// </summary>
        internal void DoRequest(string url, NameValueCollection header, byte[] postParams)
        {
            Header = header;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            if (postParams == null)
            {
                request.Method = "GET";
            }
            else
            {
                request.Method = "POST";
            }

            // No content type is set and no proxy is used, so requests go directly to the server.
            request.ContentType = null;
            request.Proxy = null;
            request.Headers.Add(Header);

            _webRequestState.webRequest = request;
            // A POST must get the request stream and write the body before the response can be
            // requested; a GET skips straight to the response.
            if (postParams != null)
            {
                _webRequestState.postData = postParams;
                _webRequestState.webRequest.ContentLength = postParams.Length;
                IAsyncResult asyncResult = null;
                try
                {
                    asyncResult = request.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), _webRequestState);
                }
                catch (Exception e)
                {
                    OnRequestFail(_webRequestState, e);
                }
            }
            else
            {
                GetResponseAsync();
            }
        }

        /// <summary>
        /// Writes the stored post body into the request stream; the using block disposes the stream
        /// even if Write throws.
        /// </summary>
        private void GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            WebRequestState webRequestState = (WebRequestState)asyncResult.AsyncState;
            try
            {
                HttpWebRequest httpWebRequest = webRequestState.webRequest;
                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    if (webRequestState.postData != null)
                    {
                        stream.Write(webRequestState.postData, 0, webRequestState.postData.Length);
                        stream.Close();
                    }
                }
            }
            catch (Exception e)
            {
                OnRequestFail(webRequestState, e);
            }
            GetResponseAsync();
        }

        private void GetResponseAsync()
        {
            HttpWebRequest httpWebRequest = _webRequestState.webRequest;

            IAsyncResult asyncResult = null;
            try
            {
                asyncResult = httpWebRequest.BeginGetResponse(new AsyncCallback(GetResponseStreamCallback), _webRequestState);
            }
            catch (Exception e)
            {
                OnRequestFail(_webRequestState, e);
            }
        }

        /// <summary>
        /// Ends the response call, stores the response on the state, pre-sizes the state's byte
        /// store when the server sent a positive Content-Length, and starts the first chunk read.
        /// </summary>
        private void GetResponseStreamCallback(IAsyncResult asyncResult)
        {
            WebRequestState webRequestState = (WebRequestState)asyncResult.AsyncState;
            try
            {
                HttpWebResponse httpWebResponse = (HttpWebResponse)webRequestState.webRequest.EndGetResponse(asyncResult);
                webRequestState.webResponse = httpWebResponse;

                Stream readStream = webRequestState.webResponse.GetResponseStream();
                long length = httpWebResponse.ContentLength;

                if (length > 0)
                {
                    webRequestState.AllocateBytes(length);
                }

                asyncResult = readStream.BeginRead(_readBuffer, 0, WebConfig._BUFFER_SIZE, new AsyncCallback(GetResponseReadCallBack), webRequestState);
            }
            catch (Exception e)
            {
                OnRequestFail(webRequestState, e);
            }
        }

        private void GetResponseReadCallBack(IAsyncResult asyncResult)
        {
            WebRequestState webRequestState = (WebRequestState)asyncResult.AsyncState;
            Stream readStream = webRequestState.webResponse.GetResponseStream();
            try
            {
                int bytesRead = readStream.EndRead(asyncResult);
                // A positive count means more data may follow, so the chunk is appended and
                // another read is chained. Zero marks end of stream.
                if (bytesRead > 0)
                {
                    long length = webRequestState.webResponse.ContentLength;

                    webRequestState.AppendBytes(_readBuffer, bytesRead, ref _bytesProcessed);

                    asyncResult = readStream.BeginRead(_readBuffer, 0, WebConfig._BUFFER_SIZE, new AsyncCallback(GetResponseReadCallBack), webRequestState);
                }
                else
                {
                    // End of body: the stream is closed and OK is reported with no message; the
                    // data itself stays in webRequestState.
                    readStream.Close();

                    if (_eventCallback != null)
                    {
                        _eventCallback(new ResultArgs(WebStatusCode.OK, null));
                        _eventCallback = null;
                    }
                }
            }
            catch (Exception e)
            {
                OnRequestFail(webRequestState, e);
            }
        }

        /// <summary>
        /// Closes any error response and any stored response, then reports once. The status is the
        /// HTTP code for a WebException that carries an HTTP response, for example 404 cast to
        /// WebStatusCode; otherwise it is NO_RESPONSE with the exception message.
        /// </summary>
        private void OnRequestFail(WebRequestState webRequestState, Exception e)
        {
            HttpWebResponse errorResponse = e is WebException ? ((WebException)e).Response as HttpWebResponse : null;
            if (errorResponse != null)
            {
                errorResponse.Close();
            }
            if (webRequestState.webResponse != null)
            {
                webRequestState.webResponse.Close();
            }
            if (_eventCallback != null)
            {
                _eventCallback(new ResultArgs(errorResponse != null ? (WebStatusCode)errorResponse.StatusCode : WebStatusCode.NO_RESPONSE, e.Message));
                _eventCallback = null;
            }
        }

    }

}
