// Replacement of the BestHTTP library: an HTTP request sent through the stand-in network; the callback runs on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch, Merge, Options }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public bool IsKeepAlive { get; set; }
        public bool DisableCache { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public HTTPResponse Response { get; private set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, true, false, callback) { }

        public HTTPRequest(Uri uri, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, isKeepAlive, disableCache, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) : this(uri, methodType, true, false, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            IsKeepAlive = isKeepAlive;
            DisableCache = disableCache;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public void AddHeader(string name, string value)
        {
            // A repeated name overwrites the earlier value here, while BestHTTP's AddHeader keeps
            // both values.
            m_headers[name] = value;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            // Timeouts, keep-alive and cache settings are not passed on, so no TimedOut state can
            // occur here; the state also goes straight to Processing, skipping Queued.
            StubNetwork.Send(MethodType.ToString().ToUpperInvariant(), Uri.ToString(), RawData, m_headers, OnDone);
            return this;
        }

        void OnDone(int status, byte[] data, string error)
        {
            if (status == 0)
            {
                State = HTTPRequestStates.Error;
                Exception = new Exception(error ?? "connection error");
                Response = null;
            }
            else
            {
                State = HTTPRequestStates.Finished;
                Response = new HTTPResponse(status, data, error);
            }
            if (Callback != null)
                Callback(this, Response);
        }
    }
}
