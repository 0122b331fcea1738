/*
 * Sends the game's login, stage-start and purchase requests to the web server through
 * WebPacketModule and applies each JSON reply to the shared RecvGlobalData singleton. Login is
 * sent only while the stored idx is 0, and a successful reply fills it in. Every other request
 * returns without sending until idx is nonzero, so login has to succeed first. Each request has a
 * success handler that parses the reply and a failure handler that either resends the same request
 * or opens an internet-error dialog whose retry reruns it. The purchase request keeps its
 * signature in a field so that resends carry it unchanged.
 */
using UnityEngine;
using Boomlagoon.JSON;

using System.Text;
using Firebase.Analytics;

public class CommonWebPacketProcess : SingletonMono<CommonWebPacketProcess>
{
    /// <summary>
    /// Signature for the purchase request. It is set by Send_Packet_Packet_IAP and reused by every
    /// resend through Send_Packet_Packet_IAP_Real. While it is null, the sign key is left out of
    /// the body.
    /// </summary>
    string m_strSign = null;

    /// <summary>
    /// Requests a login with the stored id. The reply handler writes idx and itemstate into
    /// RecvGlobalData.
    /// </summary>
    public void Send_Packet_Login()
    {
        //같은 로그인 패킷이고 로그인 상태가 아닐 경우에만
        if ((long)Singleton<RecvGlobalData>.Instance.m_lIdx != 0)
            return;

        string protocol = "Packet_Login";

        JSONObject body = new JSONObject();

        body.Add("id", Singleton<RecvGlobalData>.Instance.m_strID);

        SingletonMonoDontDestroy<WebPacketModule>.Instance.SendPacket(protocol, body,
            Recv_Packet_Login, Recv_Packet_Login_Failed, true);
    }

    void Recv_Packet_Login(string packet)
    {
        JSONObject Body = JSONObject.Parse(packet);

        // Only result 1 counts as success. Any other result, or text that parses to null, leaves
        // idx at 0, so later stage-start and purchase calls return without sending.
        if (Body != null && Body.GetNumber("result") == 1)
        {
            Singleton<RecvGlobalData>.Instance.m_lIdx = (long)Body.GetNumber("idx");

            Singleton<RecvGlobalData>.Instance.m_iItemState = (int)Body.GetNumber("itemstate");

            FirebaseAnalytics.LogEvent("ServerLogin", "idx", (long)Singleton<RecvGlobalData>.Instance.m_lIdx);
        }
    }

    void Recv_Packet_Login_Failed(string packet, int iParam1, int iParam2)
    {
        DebugLog.Log(packet + "\n" + iParam1.ToString() + " / " + iParam2.ToString());

        // iParam1 and iParam2 come from WebPacketModule. While iParam1 is below iParam2 the
        // request is resent at once; otherwise the internet dialog is shown and its retry calls
        // Send_Packet_Login again. Every failure handler in this class follows the same pattern.
        if (iParam1 < iParam2)
        {
            Send_Packet_Login();  //재요청                
        }
        else
        {
            WindowManager.OpenDialogPopup_Internet(Send_Packet_Login);
        }
    }

    public void Send_Packet_StageStart()
    {
        // Requires a completed login. With idx 0 nothing is sent and no callback fires.
        if ((long)Singleton<RecvGlobalData>.Instance.m_lIdx == 0)
            return;

        string protocol = "Packet_StageStart";

        JSONObject body = new JSONObject();

        long idx = (long)Singleton<RecvGlobalData>.Instance.m_lIdx;
        body.Add("idx", idx);

        // The current stage number is sent under the itemIndex key.
        body.Add("itemIndex", (int)Singleton<RecvGlobalData>.Instance.m_iNowStage);

        SingletonMonoDontDestroy<WebPacketModule>.Instance.SendPacket(protocol, body,
            Recv_Packet_StageStart, Recv_Packet_StageStart_Failed, true);
    }

    void Recv_Packet_StageStart(string packet)
    {
        JSONObject Body = JSONObject.Parse(packet);

        // No result field is checked here, so any reply that parses starts the stage.
        if (Body != null)
        {
            FirebaseAnalytics.LogEvent("GameStart", "idx", (long)Singleton<RecvGlobalData>.Instance.m_lIdx);

            Singleton<RecvGlobalData>.Instance.m_iItemState = (int)Body.GetNumber("itemstate");

            int iStage = (int)Singleton<RecvGlobalData>.Instance.m_iNowStage;
            // The scene name is the stage number appended to Demo0. For example, stage 3 gives
            // Demo03 and stage 12 gives Demo012.
            string scenename = "Demo0" + iStage;
            SceneChanger.ChangeScene(scenename);
        }
    }

    void Recv_Packet_StageStart_Failed(string packet, int iParam1, int iParam2)
    {
        DebugLog.Log(packet + "\n" + iParam1.ToString() + " / " + iParam2.ToString());

        if (iParam1 < iParam2)
        {
            Send_Packet_StageStart();  //재요청                
        }
        else
        {
            WindowManager.OpenDialogPopup_Internet(Send_Packet_StageStart);
        }
    }

    public void Send_Packet_Packet_IAP(string strSign = null)
    {
        if ((long)Singleton<RecvGlobalData>.Instance.m_lIdx == 0)
            return;

        // Stored before sending so that a resend from the failure handler carries the same
        // signature.
        m_strSign = strSign;

        Send_Packet_Packet_IAP_Real();
    }

    /// <summary>
    /// Skips the idx check done by Send_Packet_Packet_IAP and rebuilds the body from current
    /// RecvGlobalData values, so a resend uses the stage number in effect at resend time.
    /// </summary>
    public void Send_Packet_Packet_IAP_Real()
    {
        string protocol = "Packet_IAP";

        JSONObject body = new JSONObject();

        long idx = (long)Singleton<RecvGlobalData>.Instance.m_lIdx;
        body.Add("idx", idx);

        int num2 = (int)Singleton<RecvGlobalData>.Instance.m_iNowStage;
        body.Add("itemIndex", num2);

        if (m_strSign != null)
            body.Add("sign", m_strSign);

        SingletonMonoDontDestroy<WebPacketModule>.Instance.SendPacket(protocol, body,
            Recv_Packet_IAP, Recv_Packet_IAP_Failed, true);
    }

    void Recv_Packet_IAP(string packet)
    {
        JSONObject Body = JSONObject.Parse(packet);

        if (Body != null)
        {
            if (Body.ContainsKey("result"))
            {
                var result = (int)Body.GetNumber("result");
                // On result 1: store the new item state, show the confirmation, refresh the top
                // menu balloon and re-enable RecordUI if one exists.
                if (result == 1)
                {
                    Singleton<RecvGlobalData>.Instance.m_iItemState = (int)Body.GetNumber("itemstate");

                    SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200020, null);

                    SingletonMono<TopMenu>.Instance.BalloonRefresh();

                    if (SingletonMono<RecordUI>.Instance != null)
                        SingletonMono<RecordUI>.Instance.gameObject.SetActive(true);

                    FirebaseAnalytics.LogEvent("IAP", "item", (int)Singleton<RecvGlobalData>.Instance.m_iNowStage);
                }
                else if(result == 400)
                {
                    // Result 400 gets its own message, and the dialog's callback opens the buy
                    // popup.
                    SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200030, SingletonMonoDontDestroy<WindowManager>.Instance.OpenBuyPopup);
                }
                else 
                {
                    // Any other code is shown to the user together with string 20200031, again
                    // leading back to the buy popup.
                    SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, result.ToString(), StringManager.GetString(20200031), SingletonMonoDontDestroy<WindowManager>.Instance.OpenBuyPopup);
                }
            }
            else
            {
                //정상적으로 실패
                SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200019,
                    SingletonMonoDontDestroy<WindowManager>.Instance.OpenBuyPopup);
            }
        }
    }

    void Recv_Packet_IAP_Failed(string packet, int iParam1, int iParam2)
    {
        DebugLog.Log(packet + "\n" + iParam1.ToString() + " / " + iParam2.ToString());

        if (iParam1 < iParam2)
        {
            Send_Packet_Packet_IAP_Real();  //재요청                
        }
        else
        {
            WindowManager.OpenDialogPopup_Internet(Send_Packet_Packet_IAP_Real);
        }
    }


    /// <summary>
    /// Sends the purchase request without a sign field. Its reply handler applies the item state
    /// but shows no confirmation dialog.
    /// </summary>
    public void Send_Packet_IAPSign()
    {
        if ((long)Singleton<RecvGlobalData>.Instance.m_lIdx == 0)
            return;

        string protocol = "Packet_IAPSign";

        JSONObject body = new JSONObject();

        long idx = (long)Singleton<RecvGlobalData>.Instance.m_lIdx;
        body.Add("idx", idx);

        int num2 = (int)Singleton<RecvGlobalData>.Instance.m_iNowStage;
        body.Add("itemIndex", num2);

        SingletonMonoDontDestroy<WebPacketModule>.Instance.SendPacket(protocol, body,
            Recv_Packet_IAPSign, Recv_Packet_IAPSign_Failed, true);
    }

    void Recv_Packet_IAPSign(string packet)
    {
        JSONObject Body = JSONObject.Parse(packet);

        if (Body != null)
        {
            if (Body.ContainsKey("result"))
            {
                var result = (int)Body.GetNumber("result");
                // Unlike Recv_Packet_IAP, only result 1 is acted on here; any other result value
                // passes with no dialog.
                if (result == 1)
                {
                    Singleton<RecvGlobalData>.Instance.m_iItemState = (int)Body.GetNumber("itemstate");

                    SingletonMono<TopMenu>.Instance.BalloonRefresh();

                    if (SingletonMono<RecordUI>.Instance != null)
                        SingletonMono<RecordUI>.Instance.gameObject.SetActive(true);


                    FirebaseAnalytics.LogEvent("IAP NoSign", "item", (int)Singleton<RecvGlobalData>.Instance.m_iNowStage);
                }
            }
            else
            {
                //정상적으로 실패
                SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200019,
                     SingletonMonoDontDestroy<WindowManager>.Instance.OpenBuyPopup);
            }
        }
    }

    void Recv_Packet_IAPSign_Failed(string packet, int iParam1, int iParam2)
    {
        DebugLog.Log(packet + "\n" + iParam1.ToString() + " / " + iParam2.ToString());

        if (iParam1 < iParam2)
        {
            Send_Packet_IAPSign();  //재요청                
        }
        else
        {
            WindowManager.OpenDialogPopup_Internet(Send_Packet_IAPSign);
        }
    }
}
