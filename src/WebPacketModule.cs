/*
 * Turns a protocol name and JSON body into a POST to the game server domain and sends the reply
 * text or an error message to the caller's callbacks. SendPacket packs its arguments into a
 * WebProtocol, and Send encodes it, optionally gzips it, and posts it. OnResponse, run from the
 * request's callback, decides success or failure. Failure counts are kept per protocol name in one
 * dictionary shared by all requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;
using BestHTTP;

// Posts game server packets and reports the reply or the failure with the try count of that protocol.
public class WebPacketModule : SingletonMonoDontDestroy<WebPacketModule>
{
    public static string m_strBillingWebServer = "";
    public static bool ms_useCompress = false;

    // Callers resend while the try count is below this, then ask the user.
    public const int MAX_TRY_COUNT = 3;

    // Consecutive failures per protocol; reset on success and once the limit is reported.
    Dictionary<string, int> m_mapTryCount = new Dictionary<string, int>();

    public void SendPacket(string strProtocol, JSONObject body, RecvCallbackFun func, RecvFailCallbackFun funcFail, bool needLoadingIcon, bool forceNoEncoding = false)
    {
        WebProtocol kProtocol = new WebProtocol();
        kProtocol.strProtocol = strProtocol;
        // A null body is sent as an empty JSON object.
        kProtocol.strBody = body != null ? body.ToString() : "{}";
        kProtocol.func = func;
        kProtocol.funcFail = funcFail;
        kProtocol.needLoadingIcon = needLoadingIcon;
        kProtocol.forceNoEncoding = forceNoEncoding;

        Send(kProtocol);
    }

    void Send(WebProtocol kProtocol)
    {
        // With encoding off, the body goes out as ASCII, so any non-ASCII character becomes a
        // question mark.
        byte[] data = (URLDefine.g_bEncoding && !kProtocol.forceNoEncoding) ? Encoding.UTF8.GetBytes(kProtocol.strBody) : Encoding.ASCII.GetBytes(kProtocol.strBody);

        HTTPRequest req = new HTTPRequest(new Uri(URLDefine.g_strGameServerDomain + kProtocol.strProtocol), HTTPMethods.Post,
            (request, response) => OnResponse(kProtocol, request, response));
        req.AddHeader("Content-Type", "application/json");
        // Compression runs after encoding and before RawData is set, so the gzip header matches
        // the bytes actually sent.
        if (ms_useCompress)
        {
            data = Compress(data);
            req.AddHeader("Content-Encoding", "gzip");
        }
        req.RawData = data;
        req.Send();
        DebugLog.Log("Send " + kProtocol.strProtocol);
    }

    void OnResponse(WebProtocol kProtocol, HTTPRequest req, HTTPResponse resp)
    {
        if (req.State == HTTPRequestStates.Finished && resp != null && resp.IsSuccess)
        {
            m_mapTryCount[kProtocol.strProtocol] = 0;
            if (kProtocol.func != null)
                kProtocol.func(resp.DataAsText);
            return;
        }

        string strMessage;
        // A finished non-2xx reply reports its status code and message; otherwise the message
        // gives the request state, plus the exception text if there is one.
        if (req.State == HTTPRequestStates.Finished && resp != null)
            strMessage = kProtocol.strProtocol + " " + resp.StatusCode + " " + resp.Message;
        else if (req.Exception != null)
            strMessage = kProtocol.strProtocol + " " + req.State + " " + req.Exception.Message;
        else
            strMessage = kProtocol.strProtocol + " " + req.State;

        int iTry;
        // Starting from 0, failures report 1, then 2, then 3. The third is stored as 0, so the
        // next failure reports 1 again.
        m_mapTryCount.TryGetValue(kProtocol.strProtocol, out iTry);
        iTry++;
        m_mapTryCount[kProtocol.strProtocol] = iTry >= MAX_TRY_COUNT ? 0 : iTry;

        if (kProtocol.funcFail != null)
            kProtocol.funcFail(strMessage, iTry, MAX_TRY_COUNT);
    }

    static byte[] Compress(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                gz.Write(data, 0, data.Length);
            return ms.ToArray();
        }
    }
}
