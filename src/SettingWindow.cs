/*
 * Settings window that loads the saved volume, drag-speed and quality values into its sliders and
 * writes slider changes back to PlayerPrefs and to the systems that use them. It also runs a
 * Google Play Games sign-in followed by a Firebase sign-in. Awake hides the Google button, and
 * Start shows it after a short delay with a label that matches the current sign-in state.
 * OnClickGoogle either signs out of both services or starts Authenticate. On success the handler
 * waits, sends the login packet, polls for an ID token and signs in to Firebase, and m_bLogining
 * blocks repeat clicks during that chain. Update shows the Firebase marker once the shared flag
 * turns on. Closing after a language change, or destroying the window while signed out, reloads
 * the Logo scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using Firebase.Extensions;

/// <summary>
/// 환경설정 창
/// </summary>
public class SettingWindow : MonoBehaviour
{
    private UILabel m_labelAuth = null;
    private UILabel m_labelToken = null;
    /// <summary>
    /// Throttles the Google button: a click less than a second after the last accepted click is
    /// ignored.
    /// </summary>
    private TimeHelper m_kDelayTimer = null;
    /// <summary>
    /// Marker that is shown only while the shared Firebase login flag is set.
    /// </summary>
    private Transform m_trFireBaseLogined = null;

    /// <summary>
    /// Firebase login state as last shown by the window; Update compares it with the shared flag so
    /// that it turns the marker on only once.
    /// </summary>
    private bool m_bFirstFirebaseLogin = false;

    /// <summary>
    /// Set from the start of a Google sign-in until that sign-in fails or the Firebase sign-in
    /// finishes; OnClickGoogle ignores clicks while it is set.
    /// </summary>
    private bool m_bLogining = false;

    Transform m_trGoogleAuth = null;

    /// <summary>
    /// Language at the moment the window opened; OnClickClose compares it with the current language
    /// to decide whether to show the restart prompt.
    /// </summary>
    private SystemLanguage m_eOpenLanguage = SystemLanguage.Unknown;

    /// <summary> 배경 음악 볼륨 슬라이더 </summary>
    public UISlider bgmSlider = null;
    /// <summary> 효과음 볼륨 슬라이더 </summary>
    public UISlider sfxSlider = null;

    /// <summary> 드래그 속도 </summary>
    public UISlider dragSlider = null;

    /// <summary> 퀄리티 레벨 슬라이더 </summary>
    public UISlider qualitySlider = null;

    public Transform policyButton = null;
    void Awake()
    {
        m_eOpenLanguage = StringManager.g_eCurrLanguage;
        m_kDelayTimer = new TimeHelper();
        m_trGoogleAuth = transform.Find("Window/Body/GoogleAuth");
        Transform trLabel = transform.Find("Window/Body/GoogleAuth/Label");
        if (trLabel != null)
        {
            m_labelAuth = trLabel.GetComponent<UILabel>();
        }


        Transform trToken = transform.Find("Window/Body/Token");
        if (trToken != null)
        {
            m_labelToken = trToken.GetComponent<UILabel>();
        }
        m_trFireBaseLogined = transform.Find("Window/Body/FirebaseLogin");

        // This path is not null-checked, unlike the other lookups, so the window must contain it.
        UILabel labelVer = transform.Find("Window/Body/ver/ver").GetComponent<UILabel>();
        labelVer.text = Application.version;

        if(m_trGoogleAuth != null)
        {
            m_trGoogleAuth.gameObject.SetActive(false);
        }
        

        float fBGM = PlayerPrefs.GetFloat("bgm", 0.5f);
        float fSFX = PlayerPrefs.GetFloat("sfx", 0.5f);
        float fDrag = PlayerPrefs.GetFloat("drag", 0.5f);
        // Quality is stored as an integer level of 0 to 2, which the slider shows as 0, 0.5 or 1;
        // the default of 2 puts the slider at 1.0.
        int iQuality = PlayerPrefs.GetInt("quality", 2);
        if (bgmSlider != null)
        {
            bgmSlider.value = fBGM;
        }
        if (sfxSlider != null)
        {
            sfxSlider.value = fSFX;
        }

        if (dragSlider != null)
        {
            dragSlider.value = fDrag;
        }
        if (qualitySlider != null)
        {
            qualitySlider.value = iQuality * 0.5f;
        }

        // The policy button stays visible only when the window opened in Korean.
        if (m_eOpenLanguage != SystemLanguage.Korean && policyButton != null)
        {
            policyButton.gameObject.SetActive(false);
        }
    }

    IEnumerator Start()
    {       
        // Waits 0.1 seconds before showing the Google button and reading the sign-in state.
        yield return new WaitForSeconds(0.1f);

        m_trGoogleAuth.gameObject.SetActive(true);

        if (Social.localUser.authenticated)
        {
            if (m_labelAuth != null)
            {
                m_labelAuth.text = "Google Logout";
            }

            if (Singleton<RecvGlobalData>.Instance.m_strID != null && m_labelToken != null)
            {
                m_labelToken.text = Singleton<RecvGlobalData>.Instance.m_strID;
            }
            
            
                // Records the current flag so that Update does not repeat the marker activation
                // when Firebase is already logged in.
                m_bFirstFirebaseLogin = Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase;
                if (Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase)
                {
                    if (m_trFireBaseLogined != null)
                    {
                        m_trFireBaseLogined.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (m_trFireBaseLogined != null)
                    {
                        m_trFireBaseLogined.gameObject.SetActive(false);
                    }
                }
            
        }        
        else
        {
            if (m_labelAuth != null)
            {
                m_labelAuth.text = "Google Login";
            }

            if (m_trFireBaseLogined != null)
            {
                m_trFireBaseLogined.gameObject.SetActive(false);
            }
        }        
    }

    void OnDestroy()
    {
        // Destroying the window while not signed in to Google reloads the Logo scene, whatever
        // caused the window to be destroyed.
        if(Social.localUser.authenticated == false)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Logo");
        }        
    }

    void Update()
    {
        if(!m_bFirstFirebaseLogin && Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase)
        {
            m_bFirstFirebaseLogin = true;
            if (m_trFireBaseLogined != null)
            {
                m_trFireBaseLogined.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 창 닫기 버튼 클릭 이벤트 함수
    /// </summary>
    public void OnClickClose()
    {
        SingletonMonoDontDestroy<WindowManager>.Instance.CloseSettingWindow();
        
        // If the language changed while the window was open, an OK popup is shown with
        // ChangeLanguage as its callback, which reloads the Logo scene.
        if (m_eOpenLanguage != StringManager.g_eCurrLanguage) 
        {
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_OK, 20200026, ChangeLanguage);    
        }
    }

    void ChangeLanguage()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Logo");
    }

    /// <summary>
    /// 배경 음악의 볼륨 조절 값이 변경됐을때의 이벤트 함수
    /// </summary>
    public void OnSliderChange_BGM()
    {
        if (null != bgmSlider)
        {
            // A value is saved and applied only when it differs from the current static BGM
            // volume.
            if (SoundManager.m_fBGMVolume != bgmSlider.value)
            {
                PlayerPrefs.SetFloat("bgm", bgmSlider.value);
                SoundManager.m_fBGMVolume = bgmSlider.value;
                if(SingletonMonoDontDestroy<SoundManager>.Instance != null)
                {
                    SingletonMonoDontDestroy<SoundManager>.Instance.SetBGMVolume(SoundManager.m_fBGMVolume);
                }
                
            }
        }       
    }

    /// <summary>
    /// 효과음의 볼륨 조절 값이 변경됐을때의 이벤트 함수
    /// </summary>
    public void OnSliderChange_SFX()
    {
        if (null != sfxSlider)
        {
            // Only the static UI sound volume changes here; SoundManager's instance is not called
            // for effects.
            if (SoundManager.m_fUISoundVolume != sfxSlider.value)
            {
                PlayerPrefs.SetFloat("sfx", sfxSlider.value);
                SoundManager.m_fUISoundVolume = sfxSlider.value;
            }
        }
    }

    public void OnSliderChange_CameraSpeed()
    {
        if (null != dragSlider)
        {
            PlayerPrefs.SetFloat("drag", dragSlider.value);
            // Drag speed scales linearly with the slider: the default of 0.5 gives 0.3 × 0.5 =
            // 0.15.
            const float c_fBaseDragSpeed = 0.3f;
            CameraBase.ms_fDragSpeed = c_fBaseDragSpeed * dragSlider.value;
        }
    }

    public void OnSliderChange_Quality()
    {
        if (null != qualitySlider)
        {
            // Truncation maps the slider value 0 to level 0, 0.5 to 1 and 1.0 to 2; a value
            // between steps, such as 0.7, gives (int)1.4 = 1.
            int iQuality = (int)(qualitySlider.value * 2.0f);
            // A level is saved and applied only when it differs from the active one.
            if(QualitySettings.GetQualityLevel() != iQuality)
            {
                PlayerPrefs.SetInt("quality", iQuality);
                ServiceManager.SetQualityLevel(iQuality);
            }
            
        }
    }

    public void OnClickPolicy()
    {
        Application.OpenURL(ServiceManager.ms_strPolicyURL2);
    }

    public void OnClickGoogle()
    {
        // Allows one accepted click per second; the timer resets only when a click gets past this
        // check.
        if(m_kDelayTimer.GetElapsedTime() < 1.0f)
        {
            return;
        }
        m_kDelayTimer.Reset();

        if (m_bLogining)
            return;

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SignOut();
            if (m_labelAuth != null)
            {
                m_labelAuth.text = "Google Login";
            }
            
            if (m_labelToken != null)
            {
                m_labelToken.text = string.Empty;
            }

            // Firebase sign-out, the cleared index and the cleared flag happen only when Firebase
            // was logged in; the marker is hidden to match.
            if (Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase)
            {
                var auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
                if (auth.CurrentUser != null) auth.SignOut();

                Singleton<RecvGlobalData>.Instance.m_lIdx = 0;
                Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase = false;
                if (m_trFireBaseLogined != null)
                {
                    m_trFireBaseLogined.gameObject.SetActive(false);
                }
            }
        }
        else
        {                                                
            // Set before Authenticate, whose callback may run before it returns; it is cleared
            // only in Google_AuthenticateHandler on failure or in the Firebase continuation.
            m_bLogining = true;            
            if(Social.localUser != null)
            {
                Social.localUser.Authenticate(Google_AuthenticateHandler);
            }
        }
    }

    void Google_AuthenticateHandler(bool result)
    {
        if (result)
        {
            // The Google user id goes into the shared data before the coroutine shows it and sends
            // the login packet.
            Singleton<RecvGlobalData>.Instance.m_strID = Social.localUser.id;
            StartCoroutine(coGoogleLoginAfter());
        }
        else
        {
            DebugLog.Log("Google_AuthenticateHandler false");
            m_bLogining = false;
        }
    }

    IEnumerator coGoogleLoginAfter()
    {
        // A half-second delay comes before the label updates and the login packet.
        yield return new WaitForSeconds(0.5f);

        if (m_labelToken != null)
        {
            m_labelToken.text = Singleton<RecvGlobalData>.Instance.m_strID;
        }

        if (m_labelAuth != null)
        {
            m_labelAuth.text = "Google Logout";
        }

        SingletonMono<CommonWebPacketProcess>.Instance.Send_Packet_Login();
        // The Firebase sign-in runs only when the shared flag shows Firebase is not logged in yet.
        if (Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase == false)
        {                        
            var auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
            string idToken = PlayGamesPlatform.Instance.GetIdToken();
            // The ID token may be empty right after Authenticate, so the loop polls every 0.1
            // seconds until a non-empty token appears.
            if(string.IsNullOrEmpty(idToken))
            {
                yield return new WaitForSeconds(0.1f);
                while (true)
                {
                    idToken = PlayGamesPlatform.Instance.GetIdToken();
                    if (!string.IsNullOrEmpty(idToken))
                    {
                        DebugLog.Log("coGoogleLoginAfter : Token break");
                        break;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
            // The Google credential is built from the ID token alone; the access token argument is
            // null.
            Firebase.Auth.Credential credential =
                Firebase.Auth.GoogleAuthProvider.GetCredential(idToken, null);
            // The continuation runs on the main thread, as it touches Unity objects and the shared
            // flags.
            auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => 
            {
                // Cancellation or failure clears m_bLogining so the button can try again; success
                // also sets the shared Firebase flag and shows the marker before clearing it.
                if (task.IsCanceled || task.IsFaulted)
                {
                    DebugLog.Log("coLogin auth error");
                    m_bLogining = false;
                }
                else if (task.IsCompleted)
                {
                    Singleton<RecvGlobalData>.Instance.m_bLoginedFirebase = true;
                    if (m_trFireBaseLogined != null)
                    {
                        m_trFireBaseLogined.gameObject.SetActive(true);
                    }
                    m_bLogining = false;
                }                               
                return;
            });
        }
    }
}
