/*
 * Bridges Unity to a native plugin and loads remote startup configuration. Request methods store
 * their completion and error callbacks in shared fields, then send a parameter object through the
 * PluginAndroid connector created in Awake. Native replies arrive as JSON strings in the onResonse
 * methods, which route them by action name to the stored callbacks. At startup, LoadCDNInfo
 * downloads an XML file over HTTP with automatic retries and OnLoadCDNInfo stores its text.
 * LoadCDNString later applies that text once, setting server addresses, feature flags and the
 * version limits that GetVersionCheck compares with the app version.
 */
using Boomlagoon.JSON;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

using System.Xml;
using CodeStage.AdvancedFPSCounter;
using Firebase.Analytics;
using BestHTTP;
using System;

public class ServiceManager : SingletonMonoDontDestroy<ServiceManager>
{
    /// <summary>
    /// Set from Application.temporaryCachePath in Awake.
    /// </summary>
    public static string g_strAppSavePath = string.Empty;

    /// <summary>
    /// Address of the XML configuration downloaded by LoadCDNInfo.
    /// </summary>
    private static string m_strCNDInfo = "https://cdn.example/info/info_android_noar3.xml";

    /// <summary>
    /// Stays -1 until LoadCDNStringReal runs GetVersionCheck, after which it holds 0, 1 or 2. It
    /// stays -1 when the open value is 0 or 100.
    /// </summary>
    public static int ms_iVersionCheck = -1;

    /// <summary>
    /// Read from the open attribute. LoadCDNStringReal treats 0 and 100 specially.
    /// </summary>
    public static int ms_iOpen = 1;
    public static int ms_iOpenAR = 1;

    /// <summary>
    /// Defaults used until the CDN XML supplies minversion and weakversion. Each must have three
    /// dot-separated numeric parts to be compared.
    /// </summary>
    private static string m_strMinVersion = "1.0.0";
    private static string m_strWeakVersion = "1.0.0";

    public static string ms_strPolicyURL1 = string.Empty;
    public static string ms_strPolicyURL2 = string.Empty;
    public static string ms_strApplicationURL = string.Empty;
    public static string ms_strBannerURL = string.Empty;

    public static bool ms_bUseAutoOff = true;

    public delegate void delegateError( string status, string message );
    public delegate void delegateJSONNodeCallback( JSONObject result );
    public delegate void delegateStringCallback( string result );
    public delegate void delegateVoidCallback();

    /// <summary>
    /// One slot per callback kind. Each request method overwrites the slot it uses, and the reply
    /// handlers clear it after calling, except for actions that fall into their final branches.
    /// </summary>
    private delegateJSONNodeCallback loginComplete = null;
    private delegateVoidCallback voidComplete = null;
    private delegateJSONNodeCallback voiceInputComplete = null;

    /// <summary>
    /// Collects reply chunks in onResonseComplete2 until a shorter chunk completes the message. It
    /// is reset to null after each dispatch.
    /// </summary>
    private string m_strResultString = null;

    private delegateJSONNodeCallback loginError = null;
    private delegateVoidCallback voidError = null;
    private delegateJSONNodeCallback voiceInputError = null;

    /// <summary>
    /// Created once by PluginInit. Every request method calls it, so PluginInit (run from Awake)
    /// has to come before any request.
    /// </summary>
    private static PluginBase m_PluginConnector;
    public static int g_iSceenTimeOut = 0;

    /// <summary>
    /// True once configuration text has been applied. LoadCDNInfo skips the download while it is
    /// set, and an open value of 0 sets it back to false.
    /// </summary>
    public static bool ms_bCDNLoaded = false;
    public static int ms_iDebugInfoLevel = 0;
    public static int ms_iLanguageEnable = 0;
    public static int ms_iVoiceEnable = 0;    
    public static bool ms_bOpenMainStore = false;
    public static bool ms_bUseUnityWeb = false;
    public static bool ms_bGlobalVoice = false;
    public static bool ms_bUseBundleString = false;
 
    /// <summary>
    /// Downloaded XML text waiting for LoadCDNString. It is null when nothing is pending.
    /// </summary>
    public static string ms_strCDNString = null;

    /// <summary>
    /// Routes a successful native reply by action name. NativeInit, Login and VoiceInputStart call
    /// their callback and then clear it, so a second reply for the same action finds nothing to
    /// call. Any other action calls voidComplete without clearing it.
    /// </summary>
    void PlayComplete(string action, JSONObject requestResult)
    {
        if (string.Equals(action, PluginAction.NativeInit.ToString()))
        {
            if (voidComplete != null)
                voidComplete();

            voidComplete = null;
        }
        else if (string.Equals(action, PluginAction.Login.ToString()))
        {
            DebugLog.Log("login pre Call");

            if (loginComplete != null)
                loginComplete(requestResult);

            loginComplete = null;
        }
        else if (string.Equals(action, PluginAction.VoiceInputStart.ToString()))
        {
            DebugLog.Log("login pre Call");

            if (voiceInputComplete != null)
                voiceInputComplete(requestResult);

            voiceInputComplete = null;
        }
        else
        {
            if (voidComplete != null)
                voidComplete();
        }
    }

    /// <summary>
    /// Parses the full JSON reply, takes its action name and optional result object, and hands both
    /// to PlayComplete. requestResult stays null when the reply has no result key.
    /// </summary>
    public void onResonseComplete( string result )
    {
        if( result == null )
            return;

        JSONObject JSONResult = JSONObject.Parse( result );

        string action = JSONResult.GetString( PluginStringKey.action );
        JSONObject requestResult = null;

        if( JSONResult.ContainsKey( PluginStringKey.result ) == true )
            requestResult = JSONResult.GetObject( PluginStringKey.result );

        PlayComplete(action, requestResult);

        // Clears buffered chunks so the next message from onResonseComplete2 starts fresh.
        m_strResultString = null;
    }

    public void onResonseComplete2(string result)
    {
        // Chunk length is measured in UTF-8 bytes, not characters.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(result);
        
        // A chunk of exactly 1000 bytes is treated as part of a longer message and only buffered;
        // any other length ends the message. For example, a 2300-byte reply arriving as 1000, 1000
        // and 300 bytes is joined and parsed once, on the third call.
        if(data.Length == 1000)
        {
            if(m_strResultString == null)
                m_strResultString = result;
            else
                m_strResultString += result;
        }
        else
        {
            if (m_strResultString != null)
                m_strResultString += result;
            else
                m_strResultString = result;

            onResonseComplete(m_strResultString);

        }
    }

    /// <summary>
    /// Dispatches whatever onResonseComplete2 has buffered and ignores its own argument. With
    /// nothing buffered, onResonseComplete returns at its null check.
    /// </summary>
    public void onResonseComplete3(string result)
    {
        onResonseComplete(m_strResultString);
    }

    public void OnEvent(string result)
    {
        // Returns while a void-callback request is pending.
        if (voidComplete != null)
            return;

        if (result.Equals("StopRecord"))
        {
        }
    }

    /// <summary>
    /// Mirrors onResonseComplete for errors by routing on action name to the stored error callback.
    /// Login and VoiceInputStart callbacks receive the error object, or null when it is absent. The
    /// three named actions clear their callback after calling; other actions call voidError and
    /// leave it set.
    /// </summary>
    public void onResonseError( string error )
    {
        JSONObject JSONResult = JSONObject.Parse( error );

        string action = JSONResult.GetString( PluginStringKey.action );
        JSONObject requestError = null;

        if( JSONResult.ContainsKey( PluginStringKey.error ) == true )
            requestError = JSONResult.GetObject( PluginStringKey.error );

        if( string.Equals( action, PluginAction.NativeInit.ToString() ) == true )
        {
            if( voidError != null )
                voidError();

            voidError = null;
        }
        else if( string.Equals( action, PluginAction.Login.ToString() ) == true )
        {
            if( loginError != null )
                loginError( requestError );

            loginError = null;
        }
        else if( string.Equals( action, PluginAction.VoiceInputStart.ToString() ) == true )
        {
            if( voiceInputError != null )
                voiceInputError( requestError );

            voiceInputError = null;
        }
        else
        {
            if( voidError != null )
                voidError();
        }
    }

    /// <summary>
    /// Creates the Android plugin connector only once; later calls keep the existing one.
    /// </summary>
    public void PluginInit()
    {
        if (m_PluginConnector == null)
        {
            m_PluginConnector = ScriptableObject.CreateInstance<PluginAndroid>();
        }
    }

    /// <summary>
    /// Overwrites the shared void callbacks, so a request still pending from another void-callback
    /// method would report to these callbacks instead.
    /// </summary>
    public void NativeInit( delegateVoidCallback completeFunc, delegateVoidCallback errorFunc )
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new PluginParamBase( PluginAction.NativeInit );

        m_PluginConnector.request( request );
    }

    /// <summary>
    /// Only stores the callbacks and sends no plugin request. They run when a Login action reply or
    /// error reaches onResonseComplete or onResonseError.
    /// </summary>
    public void Login( delegateJSONNodeCallback completeFunc, delegateJSONNodeCallback errorFunc )
    {
        loginComplete = completeFunc;
        loginError = errorFunc;
    }

    public void SharePicture( string uri, delegateVoidCallback completeFunc, delegateVoidCallback errorFunc )
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new Param_URI( uri, PluginAction.SharePicture );
        m_PluginConnector.request( request );
    }

    public void ShareMovie( string uri, delegateVoidCallback completeFunc, delegateVoidCallback errorFunc )
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new Param_URI( uri, PluginAction.ShareMovie );
        m_PluginConnector.request( request );
    }

    /// <summary>
    /// Passes no callbacks, so the shared callback slots are left unchanged.
    /// </summary>
    public void Toast(string strCaption, int iLong = 0)
    {
        PluginParamBase request = new Param_Toast(strCaption, iLong);
        m_PluginConnector.request(request);
    }

    public void ScreenShot(string uri, delegateVoidCallback completeFunc, delegateVoidCallback errorFunc)
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new Param_URI(uri, PluginAction.ScreenShot);
        m_PluginConnector.request(request);
    }

    public void RecordingStart( string uri, int iSource, delegateVoidCallback completeFunc, delegateVoidCallback errorFunc )
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new Param_Record( uri, iSource );
        m_PluginConnector.request( request );
    }

    public void RecordingStop(delegateVoidCallback completeFunc, delegateVoidCallback errorFunc)
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new PluginParamBase(PluginAction.RecordingStop);
        m_PluginConnector.request(request);
    }

    /// <summary>
    /// Uses its own callback pair, so it does not overwrite the slots of a pending void-callback
    /// request.
    /// </summary>
    public void VoiceInputStart(delegateJSONNodeCallback completeFunc, delegateJSONNodeCallback errorFunc)
    {
        voiceInputComplete = completeFunc;
        voiceInputError = errorFunc;

        PluginParamBase request = new PluginParamBase(PluginAction.VoiceInputStart);
        m_PluginConnector.request(request);
    }

    public void VoiceInputStop(delegateVoidCallback completeFunc, delegateVoidCallback errorFunc)
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new PluginParamBase(PluginAction.VoiceInputStop);
        m_PluginConnector.request(request);
    }

    public void PermissionRequest( string strPermission, delegateVoidCallback completeFunc, delegateVoidCallback errorFunc )
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new Param_ReqPermission( strPermission );
        m_PluginConnector.request( request );
    }

    public void PermissionSettingOpen( delegateVoidCallback completeFunc, delegateVoidCallback errorFunc )
    {
        voidComplete = completeFunc;
        voidError = errorFunc;

        PluginParamBase request = new PluginParamBase( PluginAction.PermissionSettingOpen );
        m_PluginConnector.request( request );
    }


    /////////////////////////////전처리 부분

    void Awake()
    {
        // Stops early when Init reports false, leaving the cache path, sleep timeout and plugin
        // untouched.
        if (!Init()) { return; }

        g_strAppSavePath = Application.temporaryCachePath;

        // Keeps the starting sleep timeout in g_iSceenTimeOut. SetSleepTimeOut changes only
        // Screen.sleepTimeout.
        g_iSceenTimeOut = Screen.sleepTimeout;

        PluginInit();
    }

    /// <summary>
    /// Applies the text stored by OnLoadCDNInfo once, then clears it. Returns false while no
    /// download has finished.
    /// </summary>
    public static bool LoadCDNString()
    {
        if (ms_strCDNString != null)
        {
            LoadCDNStringReal(ms_strCDNString);
            ms_strCDNString = null;

            return true;
        }

        return false;
    }

    static void LoadCDNStringReal(string realText)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops LoadXml from fetching external DTDs or entities referenced by the
        // text.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(realText);

        // The root is taken as the second top-level node, for example the element after an XML
        // declaration. If no node is there, all attribute reads are skipped, but execution still
        // reaches the open check below.
        XmlNode root = xmlDoc.FirstChild.NextSibling;

        if (root != null)
        {
            var attr = root.Attributes;
            if (attr != null)
            {
                // Every attribute read in this block must be present. A missing one gives null
                // from the indexer and the Value access throws; fields already assigned keep their
                // new values and ms_bCDNLoaded is not set. Non-numeric text makes Convert.ToInt32
                // throw as well.
                ms_iOpen = System.Convert.ToInt32(attr["open"].Value);
                ms_iOpenAR = System.Convert.ToInt32(attr["openar"].Value);
                m_strWeakVersion = attr["weakversion"].Value;
                m_strMinVersion = attr["minversion"].Value;
                BundleManager.ms_strInfoPath = attr["bundleinfo"].Value;
                BundleManager.ms_strURL = attr["bundleurl"].Value;
                ms_strPolicyURL1 = attr["policyurl1"].Value;
                ms_strPolicyURL2 = attr["policyurl2"].Value;
                Singleton<RecvGlobalData>.Instance.m_bIsDev = System.Convert.ToInt32(attr["dev"].Value) > 0;
                ms_bGlobalVoice = System.Convert.ToInt32(attr["globalvoice"].Value) > 0;
                ms_iLanguageEnable = System.Convert.ToInt32(attr["lang"].Value);
                ms_iVoiceEnable = System.Convert.ToInt32(attr["voice"].Value);
                ms_bUseBundleString = System.Convert.ToInt32(attr["bundlestring"].Value) > 0;
                ms_bUseAutoOff = System.Convert.ToInt32(attr["autooff"].Value) > 0;
                Singleton<RecvGlobalData>.Instance.m_bCheck = System.Convert.ToInt32(attr["check"].Value) > 0;

                // The dev flag, set just above from the same element, decides whether the game
                // server address comes from gamedns or realgamedns.
                if (Singleton<RecvGlobalData>.Instance.m_bIsDev)
                {
                    URLDefine.g_strGameServerDomain = attr["gamedns"].Value;
                }
                else
                {
                    URLDefine.g_strGameServerDomain = attr["realgamedns"].Value;
                }

                ms_strApplicationURL = attr["updateurl"].Value;
                ms_strBannerURL = attr["bannerurl"].Value;
                string strBillingServerURL = attr["billingserver"].Value;
                // An empty billingserver attribute keeps the existing WebPacketModule billing
                // address.
                if (strBillingServerURL != null && strBillingServerURL.Length > 0)
                    WebPacketModule.m_strBillingWebServer = strBillingServerURL;

                ms_bOpenMainStore = System.Convert.ToInt32(attr["openmainstore"].Value) > 0;

                ms_bUseUnityWeb = System.Convert.ToInt32(attr["useunityweb"].Value) > 0;
                URLDefine.g_bEncoding = System.Convert.ToInt32(attr["encode"].Value) > 0;
                WebPacketModule.ms_useCompress = System.Convert.ToInt32(attr["compress"].Value) > 0;

                // Parsed with the invariant culture so that a value like 0.5 reads the same on
                // devices whose locale uses a comma as the decimal separator.
                Singleton<RecvGlobalData>.Instance.m_fMaxPreview = System.Convert.ToSingle(attr["preview"].Value, System.Globalization.CultureInfo.InvariantCulture);

                ms_iDebugInfoLevel = System.Convert.ToInt32(attr["debuginfo"].Value);
                // Any debuginfo level above 0 turns on both the memory counter and the FPS
                // counter.
                AFPSCounter.Instance.memoryCounter.Enabled = ms_iDebugInfoLevel > 0;
                AFPSCounter.Instance.fpsCounter.Enabled = ms_iDebugInfoLevel > 0;

            }

        }

        // Open value 0 marks the configuration as not loaded and shows message 20200021. Value 100
        // shows message 20200022 but keeps it loaded. Any other value runs the version check.
        ms_bCDNLoaded = true;
        if (ms_iOpen == 0)
        {
            ms_bCDNLoaded = false;
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200021, null);
        }
        else if (ms_iOpen == 100)
        {
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200022, null);
        }
        else
        {
            ms_iVersionCheck = GetVersionCheck();
        }
    }

    /// <summary>
    /// Downloads only while no configuration has been applied. The response is handled by
    /// OnLoadCDNInfo.
    /// </summary>
    public void LoadCDNInfo()
    {
        if (ms_bCDNLoaded == false)
        {
            HTTPRequest request = new HTTPRequest(new Uri(m_strCNDInfo), false, true, OnLoadCDNInfo);
            request.ConnectTimeout = TimeSpan.FromSeconds(3000);
            request.Timeout = TimeSpan.FromSeconds(3000);
            request.Send();
        }
    }

    private void OnLoadCDNInfo(HTTPRequest req, HTTPResponse resp)
    {
        // Every outcome except a successful finished response leads to a retry below.
        bool bRetry = true;

        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    // Success resets the retry count so a later download starts again with
                    // automatic retries.
                    m_iAutoRetryCount = 0;
                    // Everything went fine!"
                    DebugLog.Log("Download CDN File!");
                    // The text is only stored here; LoadCDNString applies it.
                    ms_strCDNString = resp.DataAsText;
                    bRetry = false;
                }
                else
                {   // Something went wrong!
                    string error = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                            resp.StatusCode,
                            resp.Message,
                            resp.DataAsText);
                    DebugLog.LogWarning(error);
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:

                DebugLog.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                DebugLog.LogWarning("Request Aborted!");
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:

                DebugLog.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                DebugLog.Log("Processing the request Timed Out!");
                break;
        }

        // While the count is below 3, the download restarts at once. After that, a dialog (message
        // 20200015) offers LoadCDNInfo as its action, or the download restarts directly when no
        // WindowManager exists. For example, failures at counts 0, 1 and 2 retry without a dialog,
        // and the fourth failure, at count 3, shows the dialog.
        if( bRetry == true )
        {
            if (m_iAutoRetryCount < 3)
            {
                LoadCDNInfo();
            }
            else if (SingletonMonoDontDestroy<WindowManager>.Instance != null)
            {
                SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200015,
                    LoadCDNInfo, null, 20200017);
            }
            else
            {
                LoadCDNInfo();
            }

            // Counts every failed attempt, including those that opened the dialog.
            m_iAutoRetryCount++;
        }
    }

    int m_iAutoRetryCount = 0;

    /// <summary>
    /// Returns 1 when the app version is below minversion, and 2 when it is at or above minversion
    /// but below weakversion. Returns 0 otherwise, or when a version does not have exactly three
    /// dot-separated parts. Parts compare as integers from left to right and the first unequal part
    /// decides. For example, app 1.2.9 against min 1.3.0 is equal at 1, then 2 &lt; 3 gives 1.
    /// </summary>
    public static int GetVersionCheck()
    {
        int iResult = 0;

        var strVersions = Application.version.Split('.');
        if (strVersions.Length != 3)
        {
            return iResult;
        }

        var strMinV = m_strMinVersion.Split('.');
        if (strMinV.Length != 3)
        {
            return iResult;
        }

        bool bOlder = false;
        for (int i = 0; i < 3; ++i)
        {
            int iAppVersion = System.Convert.ToInt32(strVersions[i]);
            int iMinVersion = System.Convert.ToInt32(strMinV[i]);
            if (iAppVersion > iMinVersion)
            {
                break;
            }
            else if (iAppVersion < iMinVersion)
            {
                bOlder = true;
                break;
            }
        }

        //강제 업데이트
        if (bOlder)
        {
            iResult = 1;
            return iResult;
        }

        var strWeakV = m_strWeakVersion.Split('.');
        if (strWeakV.Length != 3)
        {
            return iResult;
        }

        bOlder = false;
        for (int i = 0; i < 3; ++i)
        {
            int iAppVersion = System.Convert.ToInt32(strVersions[i]);
            int iWeakVersion = System.Convert.ToInt32(strWeakV[i]);
            if (iAppVersion > iWeakVersion)
            {
                break;
            }
            else if (iAppVersion < iWeakVersion)
            {
                bOlder = true;
                break;
            }
        }

        //일반 업데이트
        if (bOlder)
        {
            iResult = 2;
        }

        return iResult;
    }

    public void SetSleepTimeOut(int _iSleepTimeout)
    {
        Screen.sleepTimeout = _iSleepTimeout;
    }

    /// <summary>
    /// Applies the quality level, then, when an FPS counter exists, sets a matching forced frame
    /// rate and physics step. Levels 0 and 1 use 50 fps and a 0.02 s step; level 2 uses 60 fps and
    /// about 0.0167 s. Other levels change only the quality setting.
    /// </summary>
    public static void SetQualityLevel(int iLevel)
    {
        QualitySettings.SetQualityLevel(iLevel);

        if (AFPSCounter.Instance == null) return;

        switch (iLevel)
        {
            case 0:
                AFPSCounter.Instance.ForcedFrameRate = 50;
                Time.fixedDeltaTime = 1.0f / 50.0f;
                break;
            //중간 품질(AR, 스틸, 스톱모션, 녹화 전용 - 50프레임)
            case 1:
                AFPSCounter.Instance.ForcedFrameRate = 50;
                Time.fixedDeltaTime = 1.0f / 50.0f;
                break;
            case 2:
                AFPSCounter.Instance.ForcedFrameRate = 60;
                Time.fixedDeltaTime = 1.0f / 60.0f;
                break;
        }
    }

    /// <summary>
    /// Logs the event in every build. Only when the dev flag is off does the app quit: through the
    /// dialog's callback when a WindowManager exists, otherwise at once.
    /// </summary>
    public void CheatDetect()
    {
        FirebaseAnalytics.LogEvent("CheatDetect");

        if(Singleton<RecvGlobalData>.Instance.m_bIsDev == false)
        {
            if (SingletonMonoDontDestroy<WindowManager>.Instance != null)
            {
                SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, "Cheat Dectect !!", null , QuitApp);
            }
            else
            {
                QuitApp();
            }
        }
    }

    public void QuitApp()
    {
        Application.Quit();
    }
}
