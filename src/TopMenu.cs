/*
 * Top menu bar that handles the back key and back button, opens the settings and buy windows, and
 * runs a timed preview balloon. BalloonRefresh starts the preview when CheckItem on the shared
 * data returns false. Update then compares elapsed time with m_fMaxPreview and opens the buy popup
 * when the time runs out. Going back from a scene other than MainMenu during a recording first
 * stops it through RecordUI or RecordUIAR. m_bKeepMainMenu then holds the MainMenu load until the
 * record flag clears. On MainMenu, back asks for confirmation before quitting, and destroying the
 * menu clears the preview flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 상단 메뉴
/// </summary>
public class TopMenu : SingletonMono<TopMenu>
{       
    private Transform m_trBalloon = null;
    private UILabel m_labelDesc = null;
    /// <summary>
    /// Real-time timer that counts from its creation in Awake; its elapsed time is the preview time
    /// used, and BalloonRefresh does not reset it.
    /// </summary>
    private TimeHelperBase m_kTimer = null;
    /// <summary>
    /// Set when back stopped a recording; Update loads MainMenu once the shared record flag turns
    /// false.
    /// </summary>
    private bool m_bKeepMainMenu = false;
    void Awake()
    {
        // Nothing below runs when Init returns false.
        if(Init() == false)
        {
            return;
        }

        m_kTimer = new TimeHelperReal();
        m_trBalloon = transform.Find("Balloon");
        if (m_trBalloon != null)
        {
            Transform trDesc = m_trBalloon.Find("Description");
            if (trDesc != null)
            {
                m_labelDesc = trDesc.GetComponent<UILabel>();
                
            } 

            Transform trLabel = m_trBalloon.Find("BuyButton");
            if (trLabel != null)
            {
                UILabel labelText = trLabel.Find("Label").GetComponent<UILabel>();
                labelText.text = StringManager.GetString(20100013);
                // The balloon state is refreshed only when the buy button exists.
                BalloonRefresh();               
            }            
        }
    }

    public void SetBalloonText(string strText)
    {
        if(m_trBalloon == null)
        {
            return;
        }
        if(m_labelDesc == null)
        {
            return;
        }

        // A null text hides the balloon; any other text, even an empty one, shows it with that
        // description.
        if(strText == null)
        {
            m_trBalloon.gameObject.SetActive(false);
        }
        else
        {
            m_trBalloon.gameObject.SetActive(true);
            m_labelDesc.text = strText;
        }        
    }

    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            if (SingletonMonoDontDestroy<WindowManager>.Instance != null)
            {
                // Escape first lets WindowManager close an open window, and acts as the back
                // button only when CloseForBack returns false.
                if (SingletonMonoDontDestroy<WindowManager>.Instance.CloseForBack() == false)
                    OnClickBack();
            }
        }

        if (Singleton<RecvGlobalData>.Instance.m_bPreview)
        {
            float fTimer = m_kTimer.GetElapsedTime();
            // Example: with m_fMaxPreview at 30 and 12.4 seconds elapsed, 17.6 remain. A negative
            // remainder is clamped to 0, the preview flag is cleared so this block stops running,
            // and the buy popup opens.
            float fRemainder = (float)Singleton<RecvGlobalData>.Instance.m_fMaxPreview - fTimer;            
            if (fRemainder < 0.0f)
            {
                fRemainder = 0.0f;
                Singleton<RecvGlobalData>.Instance.m_bPreview = false;
                OnClickBuyPopup();                
            }

            if (m_labelDesc != null)
            {
                m_labelDesc.text = string.Format(StringManager.GetString(20200014), fRemainder, Singleton<RecvGlobalData>.Instance.m_fMaxPreview);
            }
        }

        if(m_bKeepMainMenu && !Singleton<RecvGlobalData>.Instance.m_bRecord)
        {
            m_bKeepMainMenu = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }

    }

    public void BalloonRefresh()
    {
        if (null != Singleton<RecvGlobalData>.Instance && m_trBalloon != null)
        {
            // The preview flag is cleared first and set again only when CheckItem returns false,
            // so a refresh after CheckItem turns true ends the countdown.
            Singleton<RecvGlobalData>.Instance.m_bPreview = false;
            {
                if (Singleton<RecvGlobalData>.Instance.CheckItem())
                {
                    m_trBalloon.gameObject.SetActive(false);
                }
                else
                {
                    Singleton<RecvGlobalData>.Instance.m_bPreview = true;
                    // The text starts with the full time in both slots, since no time has been
                    // counted yet.
                    m_labelDesc.text = string.Format(StringManager.GetString(20200014), Singleton<RecvGlobalData>.Instance.m_fMaxPreview, Singleton<RecvGlobalData>.Instance.m_fMaxPreview);
                    m_trBalloon.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 뒤로가기 버튼 클릭 이벤트 함수
    /// </summary>
    public void OnClickBack()
    {
        if (SingletonMonoDontDestroy<SoundManager>.Instance != null)
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayUISound(0);
        }

        if (false == SceneManager.GetActiveScene().name.Equals("MainMenu"))
        {
            // During a recording, a RecordUI or RecordUIAR instance is asked to stop through its
            // record button and the scene change is left to Update; if neither exists, MainMenu
            // loads at once.
            if (Singleton<RecvGlobalData>.Instance.m_bRecord)
            {
                if (SingletonMono<RecordUI>.Instance != null)
                {
                    SingletonMono<RecordUI>.Instance.OnRecordButtonClick();
                    m_bKeepMainMenu = true;
                }
                else if (SingletonMono<RecordUIAR>.Instance != null)
                {
                    SingletonMono<RecordUIAR>.Instance.OnRecordButtonClick();
                    m_bKeepMainMenu = true;
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
                }
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
            }
            
        }
        else
        {
            // On MainMenu, back opens a yes/no popup with OnClickQuit as the confirm callback.
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup(ePopupType.Popup_Yesno, 20200001, OnClickQuit, null, 20200018);
        }

        
    }

    /// <summary>
    /// 설정창 언기 버튼 클릭 이벤트 함수
    /// </summary>
    public void OnClickSetting()
    {
        if (null != SingletonMonoDontDestroy<WindowManager>.Instance)
        {
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenSettingWindow();
        }
    }

    public void OnClickBuyPopup()
    {
        if (null != SingletonMonoDontDestroy<WindowManager>.Instance)
        {
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenBuyPopup();
        }
    }

    void OnDestroy()
    {
        base.OnDestroy();
        // The shared preview flag outlives this menu, so it is cleared here to keep a countdown
        // from carrying on elsewhere.
        Singleton<RecvGlobalData>.Instance.m_bPreview = false;
    }

    void OnClickQuit()
    {
        Application.Quit();
    }
}
