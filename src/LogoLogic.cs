/*
 * Drives the startup scene: it loads service data, signs in to the social platform, downloads the
 * asset bundles, then fades out and opens the main menu. Start waits for CDN data, starts music
 * and bundle setup, then polls m_iSocialLoginResult until an authentication callback sets it; only
 * a result of 1 continues to the patch step. StartPatch may show a policy popup first, and
 * StartPatchReal passes the bundle list to LoadBundle. LoadBundle's coroutine fetches the bundles
 * one at a time while Update drives the gauge, then reloads strings and voices and runs
 * CoGoMainMenu.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using UnityEngine.SocialPlatforms;


public class LogoLogic : MonoBehaviour
{
    private TweenAlpha m_alphaTwin;
    private Transform  m_trGoogleLogin;
    private Transform  m_trLogining;

    /// <summary>
    /// m_bLogining blocks a second manual login while one is in flight. m_bLoadDone stops Update
    /// from reading download progress once every bundle is loaded.
    /// </summary>
    private bool       m_bLogining = false;
    private bool       m_bLoadDone = false;

    private UILabel    m_labelLoading;
    private UILabel    m_labelVer;
    public Transform    LoadingGauge;
    private CommonBar   m_kPatchGauge;
    private string      m_strLoadingBundle;

    /// <summary>
    /// Social login state: -1 means waiting, 0 failed and 1 signed in. Start polls this value.
    /// </summary>
    private int        m_iSocialLoginResult = -1;
    private TimeHelperReal m_kTimer;

    // Use this for initialization
    void Awake()
    {
        m_alphaTwin = GetComponent<TweenAlpha>( );

        m_trGoogleLogin = transform.Find("GoogleAuth");
        if( null != m_trGoogleLogin )
        {
            m_trGoogleLogin.gameObject.SetActive(false);
        }
        m_trLogining = transform.Find("LoadingLabel");
        if (null != m_trLogining)
        {
            m_trLogining.gameObject.SetActive(true);
        }

        m_labelLoading = transform.Find( "LoadingLabel" ).GetComponent<UILabel>( );
        m_labelLoading.text = StringManager.GetString( 20100010 );

        m_labelVer = transform.Find("ver").Find("ver").GetComponent<UILabel>();
        m_labelVer.text = Application.version; 

        m_kPatchGauge = LoadingGauge.GetComponent<CommonBar>();
        LoadingGauge.gameObject.SetActive(false);

        m_kTimer = new TimeHelperReal(true);
    }

    IEnumerator Start()
    {
        Singleton<RecvGlobalData>.Instance.Init();
        Singleton<RecvGlobalData>.Instance.InitIAP();
        // The loop below yields one frame at a time until ms_bCDNLoaded is set or LoadCDNString
        // returns true.
        SingletonMonoDontDestroy<ServiceManager>.Instance.LoadCDNInfo();
        while (!ServiceManager.ms_bCDNLoaded && !ServiceManager.LoadCDNString()) yield return null;
        // When ms_iOpen is 0 the coroutine ends here, so no strings, music or login follow.
        if (ServiceManager.ms_iOpen == 0) yield break;
        StringManager.InitManager();

        SingletonMonoDontDestroy<SoundManager>.Instance.PlayBGM("bgm01", true);		// 아가야배경음악 재생

        if ( BundleManager.ms_bUseBundle )
        {
            yield return BundleManager.instance.Initialize();
        }
        else
        {
            yield return new WaitForSeconds(1);
        }

        Singleton<RecvGlobalData>.Instance.g_eLoginSocialType = eSocialDefine.Social_Google;

        // A user who is already authenticated counts as success at once; otherwise the result
        // arrives through Google_AuthenticateHandler.
        if ( Singleton<RecvGlobalData>.Instance.g_eLoginSocialType == eSocialDefine.Social_Google )
        {
            if (Social.localUser.authenticated )
            {
                m_iSocialLoginResult = 1;
            }
            else
            {
                if (Social.localUser != null )
                {
                    Social.localUser.Authenticate( Google_AuthenticateHandler );
                }                
            }
        }
        else if ( Singleton<RecvGlobalData>.Instance.g_eLoginSocialType == eSocialDefine.Social_Apple )
        {
            //doing nothing here.
        }
		else
        {
            m_iSocialLoginResult = 1;
        }

        // Polls every half second. A failed sign-in sets 0, which ends this coroutine and leaves
        // retrying to the login button and OnClickGoogleLogin.
        while( m_iSocialLoginResult == -1 )
		{
			yield return new WaitForSeconds( 0.5f );
		}

		if ( m_iSocialLoginResult == 1 )
		{
            yield return new WaitForSeconds(0.8f);

            StartPatch();
        }
        
    }

    IEnumerator CoGoMainMenu()
	{
        if (null != m_trLogining)
        {
            if (true == m_trLogining.gameObject.activeSelf)
            {
                m_trLogining.gameObject.SetActive(false);
            }
        }

		// 인트로 화면 투명도 조절
		m_alphaTwin.PlayReverse( );
		
		yield return new WaitForSeconds( 1f );

        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Callback for the automatic sign-in started in Start. Success stores the user id and sets the
    /// result to 1. Failure sets 0 so Start stops waiting, and swaps the loading label for the
    /// login button.
    /// </summary>
    void Google_AuthenticateHandler(bool result)
    {
        if (result)
        {
            Singleton<RecvGlobalData>.Instance.m_strID = Social.localUser.id;
            
            m_iSocialLoginResult = 1;
        }
        else
        {
            DebugLog.Log("Google_AuthenticateHandler false");

            m_iSocialLoginResult = 0;
            if (null != m_trGoogleLogin)
            {
                if (false == m_trGoogleLogin.gameObject.activeSelf)
                {
                    m_trGoogleLogin.gameObject.SetActive(true);
                }
            }
            if (null != m_trLogining)
            {
                if (true == m_trLogining.gameObject.activeSelf)
                {
                    m_trLogining.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Callback for the manual sign-in. It clears m_bLogining first so a failed attempt can be
    /// tried again. On success it hides the button and calls StartPatch itself.
    /// </summary>
    void Google_AuthenticateHandler2(bool result)
    {
        m_bLogining = false;

        if (result)
        {
            if (null != m_trGoogleLogin)
            {
                if (true == m_trGoogleLogin.gameObject.activeSelf )
                {
                    m_trGoogleLogin.gameObject.SetActive(false);
                }
            }

            Singleton<RecvGlobalData>.Instance.m_strID = Social.localUser.id;

            m_iSocialLoginResult = 1;
            StartPatch();
        }
        else
        {
            DebugLog.Log("Google_AuthenticateHandler false");

            if (null != m_trLogining)
            {
                if (true == m_trLogining.gameObject.activeSelf)
                {
                    m_trLogining.gameObject.SetActive(false);
                }
            }
        }
    }
    
    public void OnClickGoogleLogin()
    {
        if( m_bLogining == true )
        {
            return;
        }

        if (null != m_trLogining)
        {
            if( false == m_trLogining.gameObject.activeSelf )
            {
                m_trLogining.gameObject.SetActive(true);
            }
        }

        // Set before Authenticate, whose callback may run before it returns.
        m_bLogining = true;

        if (Social.localUser != null)
        {
            Social.localUser.Authenticate(Google_AuthenticateHandler2);
        }
    }

    void StartPatch()
	{
        // The policy popup is skipped when 1 is stored under REG_POLICY_CHECK or when the language
        // is not Korean. Otherwise StartPatchReal runs as the popup's callback.
        int iCheckNotify = PlayerPrefs.GetInt( GameUtil.REG_POLICY_CHECK, 0 );
        if ( ( iCheckNotify == 1 ) || ( StringManager.g_eCurrLanguage != SystemLanguage.Korean ) )
        {
            StartPatchReal();
        }
        else
        {
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenPolicyPopup( StartPatchReal );
        }
    }


    void StartPatchReal()
    {
        BundleManager.instance.LoadInfo( LoadBundle );
    }

    void Update( )
    {
        // While bundles load and the gauge is shown, the gauge follows the WWW progress of the
        // current bundle. Once that bundle leaves the downloading map, the gauge shows full.
        if( !m_bLoadDone )
        {
            if ( null != m_strLoadingBundle )
            {
                if ( true == LoadingGauge.gameObject.activeSelf )
                {
                    WWW check = null;
                    if ( AssetBundleManager.m_DownloadingWWWs.TryGetValue( m_strLoadingBundle, out check ) )
                    {
                        if (null != m_kPatchGauge)
                        {
                            m_kPatchGauge.SetPercent(check.progress);
                        }
                    }
                    else
                    {
                        if (null != m_kPatchGauge)
                        {
                            m_kPatchGauge.SetPercent(1.0f);
                        }
                    }
                }
            }
        }

        // Escape first lets WindowManager close its top window; the quit dialog opens only when
        // nothing was closed.
        if ( Input.GetKeyUp(KeyCode.Escape) )
        {
            if (null != SingletonMonoDontDestroy<WindowManager>.Instance)
            {
                if (SingletonMonoDontDestroy<WindowManager>.Instance.CloseForBack() == false)
                {
                    OnClickBack();
                }
            }
        }
    }

    public void OnClickBack()
    {
        if ( null != SingletonMonoDontDestroy<SoundManager>.Instance )
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayUISound(0);
        }
        // 종료 
        SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup( ePopupType.Popup_Yesno, 20200001L,
            new DialoguePopupCallback(OnClickQuit), null, 20200018L );
    }

    void OnClickQuit()
    {
        Application.Quit();
    }

    public void LoadBundle( string strXml )
	{
        StartCoroutine(CoLoadBundle(strXml) );
    }

    void CleanCache()
    {
        Caching.ClearCache( );
    }

    IEnumerator CoLoadBundle( string strXml )
	{
		XmlDocument doc = new XmlDocument( );
		doc.LoadXml( strXml );

		// Entries are the children of the document's second top-level node, for example the root
		// element that follows an XML declaration.
		XmlNodeList nodeList = doc.FirstChild.NextSibling.ChildNodes;

        // The total shown is the child count minus two, floored at zero. For example, 12 children
        // show progress out of 10.
        int iTotalCount = nodeList.Count-2;
        if (iTotalCount < 0)
        {
            iTotalCount = 0;
        }
        // iFileIndex is the number of finished bundles plus one. bRetry and errorString carry a
        // failure into the next caption. fDelayNextCheck is the polling interval, which TryVer can
        // lower.
        int iFileIndex  = 1;
        bool bRetry = false;
        float fDelayNextCheck = 0.1f;
		string errorString = null;
		for (int i = 0; i < nodeList.Count; i++)
		{
			XmlNode node = nodeList[ i ];

			XmlAttributeCollection attCollection = node.Attributes;

			string strFileName = null;

			// Nodes with a FileName are bundles to fetch. Nodes without one are settings handled
			// below and end with continue, so they get no caption and no progress count.
			XmlAttribute attCheck = attCollection["FileName"];
			if( null != attCheck )
			{
				strFileName = attCheck.Value;

                // The names "0" to "5" and "cmd" get the voice bundle prefix; for example, "3"
                // becomes ms_strBundleVoiceStart + "3".
                if( ( strFileName.Equals( "0" ) == true )
                  ||  ( strFileName.Equals( "1" ) == true )
                  || (strFileName.Equals("2") == true)
                  || (strFileName.Equals("3") == true)
                  || (strFileName.Equals("4") == true )
                  || (strFileName.Equals("5") == true )
                  || (strFileName.Equals("cmd") == true ) )
                {
                    strFileName = SoundManager.ms_strBundleVoiceStart + strFileName;
                }
			}
            else
            {
                attCheck = attCollection["CleanVer"];
                if( null != attCheck )
                {
					// CleanVer clears the cache once for each higher version: the stored
					// CachingCleanVer is raised first, then the cache is cleared and the coroutine
					// pauses two seconds. A target that is not above the stored value does
					// nothing.
					int iCleantargetVer = System.Convert.ToInt32( attCheck.Value );
					int iNowVer = PlayerPrefs.GetInt( "CachingCleanVer", 0 );
					if( iNowVer < iCleantargetVer )
					{
						PlayerPrefs.SetInt( "CachingCleanVer", iCleantargetVer );

						// cleaning
						CleanCache();

						yield return new WaitForSeconds( 2.0f );
                    }
                }
                else
                {
                    attCheck = attCollection["TryVer"];
                    if (null != attCheck)
                    {
                        // TryVer: if the stored BundleTryVer already reaches a positive target,
                        // polling speeds up to 0.01 s and the gauge stays hidden. Otherwise the
                        // target is stored and the gauge is shown. For example, stored 3 with
                        // target 3 takes the fast path, while stored 2 with target 3 shows the
                        // gauge.
                        int iTrytargetVer = System.Convert.ToInt32(attCheck.Value);
                        int iTryVer = PlayerPrefs.GetInt("BundleTryVer", 0);
                        if ((iTryVer >= iTrytargetVer) && (0 < iTrytargetVer))
                        {
                            fDelayNextCheck = 0.01f;

                            SetPatchDesc(StringManager.GetString(20200035L));

                            yield return new WaitForSeconds(0.1f);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("BundleTryVer", iTrytargetVer);

                            LoadingGauge.gameObject.SetActive(true);

                            SetPatchDesc(StringManager.GetString(20200034L));
                        }
                    }
                }

                continue;
            }
			
			// Produces a caption such as "2 / 10". After a failed attempt, "(retry) -  " and the
			// last error are appended.
			string strCaption = iFileIndex.ToString( ) + " / " + iTotalCount.ToString( );
			if( true == bRetry )
			{
				strCaption += "(retry) -  ";
				if( null != errorString )
				{
					strCaption += errorString;
				}
			}
			
            if( ( true == LoadingGauge.gameObject.activeSelf ) && ( null != m_kPatchGauge ) )
            {
                m_kPatchGauge.SetLabel( strCaption );
            }

			// Update reads m_strLoadingBundle for the gauge, so it is set before the load starts.
			m_bLoadDone = false;
			m_strLoadingBundle = strFileName;
			
			AssetBundleManager.LoadAssetBundle( strFileName );

			// Polls until the bundle appears as loaded or as failed. If it is neither, polling
			// continues with no limit.
			while( true )
			{
                yield return new WaitForSeconds(fDelayNextCheck);
			
				LoadedAssetBundle loadedCheck = null;
				if( AssetBundleManager.m_LoadedAssetBundles.TryGetValue( m_strLoadingBundle, out loadedCheck ) )
				{
					errorString = null;
					bRetry = false;

                    if ((true == LoadingGauge.gameObject.activeSelf) && (null != m_kPatchGauge))
                    {
                        m_kPatchGauge.SetPercent(0);
                    }

					iFileIndex++;
					
					break;
				}
				else if( AssetBundleManager.m_DownloadingErrors.TryGetValue( m_strLoadingBundle, out errorString ) )
				{
					bRetry = true;
                    if ((true == LoadingGauge.gameObject.activeSelf) && (null != m_kPatchGauge))
                    {
                        m_kPatchGauge.SetPercent(0);
                    }

					// Removing the old error keeps the next attempt's poll from reading it as a
					// new failure.
					AssetBundleManager.m_DownloadingErrors.Remove( m_strLoadingBundle );

					// 같은 파일을 다시 받는다.
					i--;

					break;
				}
			}
		}

		m_bLoadDone = true;

		if( true == LoadingGauge.gameObject.activeSelf )
		{
            LoadingGauge.gameObject.SetActive(false);
		}

        m_kTimer.Reset();


        // Strings and voices are loaded from bundles only after every bundle is in.
        // ms_bUseBundleString decides whether strings are reloaded.
        if( true == ServiceManager.ms_bUseBundleString )
        {
            StringManager.LoadStrings( StringManager.g_eCurrLanguage, false );
        }
        SingletonMonoDontDestroy<SoundManager>.Instance.InitVoiceFromBundle();
        

        yield return CoGoMainMenu( );
	}

	public void SetPatchDesc( string strDesc )
	{
        m_labelLoading.text = strDesc;
 	}
}
