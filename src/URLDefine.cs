using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
public class URLDefine 
{
    //true일 경우 UTF-8 인코딩일 처리 추가됨 (WWW, HttpWebRequest 에만 한정 적용)
    public static bool  g_bEncoding = false;

    /// <summary>
    /// The server address in use by the client.
    /// </summary>
    public static string g_strGameServerDomain = "http://192.168.0.77:8080/";
	public static string g_strReplayURL = "http://replay.example/";

}     
