// Stand-in for BestHTTP: HTTPRequest done with HttpClient; the callback runs on the loop's main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch, Merge, Options }

    // response is null when the request could not be done (as in the library).
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        /// <summary>
        /// A 304 Not Modified response counts as no success in this stub, unlike BestHTTP, whose
        /// IsSuccess also accepts 304.
        /// </summary>
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string DataAsText { get; internal set; }
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public Exception Exception { get; private set; }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void SetHeader(string name, string value) => headers[name] = value;

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public HTTPRequest Send()
        {
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
                    if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
                    foreach (var h in headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                        {
                            message.Content.Headers.Remove(h.Key);
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using HttpResponseMessage r = await client.SendAsync(message);
                    byte[] data = await r.Content.ReadAsByteArrayAsync();
                    response = new HTTPResponse
                    {
                        StatusCode = (int)r.StatusCode,
                        Message = r.ReasonPhrase,
                        DataAsText = System.Text.Encoding.UTF8.GetString(data),
                    };
                }
                catch (Exception e)
                {
                    Exception = e;
                }
                Loop.Post(() => Callback?.Invoke(this, response));
            });
            return this;
        }
    }
}
