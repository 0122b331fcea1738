/*
 * Creates and destroys popups from serialized prefabs, tracking at most one instance each of the
 * settings window, buy popup, dialogue popup and policy popup. SetUIRoot must run first, because
 * every open method parents the new instance to that root. Opening a buy or policy popup closes
 * the settings window, and opening a dialogue closes the buy popup. The back-key, clear-all and
 * just-null methods decide which instances go and report whether anything was handled.
 */
using UnityEngine;

public class WindowManager : SingletonMonoDontDestroy<WindowManager>
{
    [SerializeField]
    private GameObject settingWindow;

    [SerializeField]
    private GameObject buyPopup;

    [SerializeField]
    private GameObject okPopup;

    [SerializeField]
    private GameObject yesnoPopup;

	[SerializeField]
	private GameObject policyPopup;

	//////////////////////////////////////////////////////
	private UIRoot		m_kUIRoot;
    /// <summary>
    /// Stored only so that GetUICamera can hand it out.
    /// </summary>
    private Camera      m_kUICamera;
	//////////////////////////////////////////////////////
	private GameObject  m_kSettingWindow;
	private GameObject  m_kBuyPopup;
	/// <summary>
	/// Holds either the OK instance or the yes/no instance; m_eLastDialoguePopupType tells which.
	/// </summary>
	private GameObject  m_kDialoguePopup;
	private GameObject  m_kPolicyPopup;

	/// <summary>
	/// Lets CloseDialoguePopup tell an OK dialogue from a yes/no one.
	/// </summary>
	private ePopupType  m_eLastDialoguePopupType = ePopupType.Popup_None;
	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	public void SetUIRoot(UIRoot kUIRoot, Camera kCamera)
	{
		m_kUIRoot = kUIRoot;
        m_kUICamera = kCamera;
    }
    //////////////////////////////////////////////////
    public Camera GetUICamera(){
        return m_kUICamera;
    }
	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	public bool ClearAll()
	{
		// Each close runs regardless of the others, so all three get closed; the policy popup is
		// not touched here.
		bool bSettingClosed = CloseSettingWindow();
		bool bBuyClosed = CloseBuyPopup();
		bool bDialogueClosed = CloseDialoguePopup();

		return (bSettingClosed || bBuyClosed || bDialogueClosed);
	}

	//////////////////////////////////////////////////////
	public bool CloseForBack()
	{
		bool bSettingClosed = CloseSettingWindow();
		// The buy popup is not closed on back, but its presence still counts as handled.
		bool bBuyOpen = (m_kBuyPopup != null);
		// With bOnlyYesno, only a yes/no dialogue is actually closed.
		bool bDialogueHandled = CloseDialoguePopup(true);//yes no popup close

		return (bSettingClosed || bBuyOpen || bDialogueHandled);
	}

	//////////////////////////////////////////////////////
	public void ClearAllJustNull()
	{
		// Drops references without calling Destroy, for instances that are already gone, so the
		// next Open calls can create new ones.
		if (m_kSettingWindow != null)
		{
			m_kSettingWindow = null;
		}
		if (m_kBuyPopup != null)
		{
			m_kBuyPopup = null;
		}
		if (m_kDialoguePopup != null)
		{
			m_kDialoguePopup = null;
		}
		// Reset even when the dialog was already destroyed with its scene.
		m_eLastDialoguePopupType = ePopupType.Popup_None;
		if (m_kPolicyPopup != null)
		{
			m_kPolicyPopup = null;
		}
	}

	//////////////////////////////////////////////////////
	public void OpenSettingWindow()
	{
		if (settingWindow == null)
		{
			return;
		}

		// A second call while the window is open does nothing.
		if (m_kSettingWindow != null)
		{
			return;
		}

		m_kSettingWindow = Instantiate(settingWindow);
		// m_kUIRoot must have been set through SetUIRoot before this.
		m_kSettingWindow.transform.parent = m_kUIRoot.transform;
		m_kSettingWindow.transform.localPosition = Vector3.zero;

        // The sound plays only when a SoundManager exists.
        if ( SingletonMonoDontDestroy<SoundManager>.Instance != null)
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayUISound(0);
		}
	}

	//////////////////////////////////////////////////////
	public bool CloseSettingWindow()
	{
		// Returns whether a window was actually destroyed, which ClearAll and CloseForBack
		// combine.
		if (m_kSettingWindow != null)
		{
			Destroy(m_kSettingWindow);
			m_kSettingWindow = null;
			return true;
		}

		return false;
	}

	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	public void OpenBuyPopup()
	{
		if (buyPopup == null)
		{
			return;
		}

		if (m_kBuyPopup != null)
		{
			return;
		}

		// The settings window is closed so it never shows together with the buy popup.
		CloseSettingWindow();

		m_kBuyPopup = Instantiate(buyPopup);
		m_kBuyPopup.transform.parent = m_kUIRoot.transform;
		m_kBuyPopup.transform.localPosition = Vector3.zero;

        if ( SingletonMonoDontDestroy<SoundManager>.Instance != null)
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayUISound(0);
		}
	}

	//////////////////////////////////////////////////////
	public bool CloseBuyPopup()
	{
		if (m_kBuyPopup != null)
		{
			// ProcessPurchase also closes it as soon as a purchase result arrives.
			Destroy(m_kBuyPopup);
			m_kBuyPopup = null;
			return true;
		}

		return false;
	}

	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	public void OpenPolicyPopup( Panel_Policy.delegateVoidCallback func)
	{
		if (policyPopup == null)
		{
			return;
		}

		if (m_kPolicyPopup != null)
		{
			return;
		}

		CloseSettingWindow();

		m_kPolicyPopup = Instantiate(policyPopup);
		m_kPolicyPopup.transform.parent = m_kUIRoot.transform;
		m_kPolicyPopup.transform.localPosition = Vector3.zero;

		// Passes the server's policy URL and the caller's callback to the panel when the instance
		// has a Panel_Policy.
		Panel_Policy kPolicy = m_kPolicyPopup.GetComponent<Panel_Policy>();
		if(kPolicy != null)
		{
			kPolicy.SetUIPolicy(ServiceManager.ms_strPolicyURL2, func);		
		}

        if ( SingletonMonoDontDestroy<SoundManager>.Instance != null)
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayUISound(0);
		}
	}

	//////////////////////////////////////////////////////
	public bool ClosePolicyPopup()
	{
		if (m_kPolicyPopup != null)
		{
			Destroy(m_kPolicyPopup);
			m_kPolicyPopup = null;
			return true;
		}

		return false;
	}
	//////////////////////////////////////////////////////
	public static void OpenDialogPopup_Internet( DialoguePopupCallback yesCallback)
	{
        // Shows an OK dialogue with a fixed message ID and only a yes callback.
        SingletonMonoDontDestroy<WindowManager>.Instance.OpenDialogPopup( ePopupType.Popup_OK,20200015, yesCallback);
	}
	public void OpenDialogPopup(ePopupType eType, long lMessageID, DialoguePopupCallback yesCallback = null, DialoguePopupCallback noCallback = null, long lSubMessageID = 0)
    {
        // lSubMessageID defaults to 0, for which GetString returns null, so the sub text ends up
        // empty.
        OpenDialogPopup(eType, StringManager.GetString(lMessageID), StringManager.GetString(lSubMessageID), yesCallback, noCallback);
    }

    public void OpenDialogPopup(ePopupType eType, string strMessage, string strSubMessage, DialoguePopupCallback yesCallback, DialoguePopupCallback noCallback = null)
    {
		// The buy popup is closed even when a dialogue is already open and this call then returns.
		CloseBuyPopup();

        if (m_kDialoguePopup != null)
        {
            return;
        }

        DialoguePopup kDialogue = null;
        // Types other than OK and yes/no create nothing, and the method returns at the null check
        // below.
        switch (eType)
        {
            case ePopupType.Popup_OK:
                if (okPopup == null)
                {
                    return;
                }
                m_kDialoguePopup = Instantiate(okPopup);
                break;
            case ePopupType.Popup_Yesno:
                if (yesnoPopup == null)
                {
                    return;
                }
                m_kDialoguePopup = Instantiate(yesnoPopup);
                break;
        }

        if (m_kDialoguePopup == null)
        {
            return;
        }

		// Recorded only once an instance exists, so a failed open leaves the previous type in
		// place.
		m_eLastDialoguePopupType = eType;

		kDialogue = m_kDialoguePopup.GetComponent<DialoguePopup>();
		if(kDialogue != null)
		{
			kDialogue.SetCallback(yesCallback, noCallback);
			// Null messages are shown as empty text.
			if (strMessage != null)
			{
				kDialogue.SetMainDesc(strMessage);
			}
			else
			{
				kDialogue.SetMainDesc(string.Empty);
			}
			if (strSubMessage != null)
			{
				kDialogue.SetSubDesc(strSubMessage);
			}
			else
			{
				kDialogue.SetSubDesc(string.Empty);
			}
		}
		
			
		// Parenting happens after the callbacks and text are set.
		m_kDialoguePopup.transform.parent = m_kUIRoot.transform;
		m_kDialoguePopup.transform.localPosition = Vector3.zero;

        if (SingletonMonoDontDestroy<SoundManager>.Instance != null)
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayUISound(0);
        }
    }

	//////////////////////////////////////////////////////
	public bool CloseDialoguePopup(bool bOnlyYesno = false)
	{
		// With bOnlyYesno, an open OK dialogue stays and true is returned, so an OK popup on back
		// is reported as handled but not closed.
		if(bOnlyYesno
			&& m_eLastDialoguePopupType != ePopupType.Popup_None 
			&& m_eLastDialoguePopupType != ePopupType.Popup_Yesno)
			return true;

		if (m_kDialoguePopup != null)
		{
			Destroy(m_kDialoguePopup);
			m_kDialoguePopup = null;
			// Resets the type so that a later back press is not mistaken for an OK dialogue.
			m_eLastDialoguePopupType = ePopupType.Popup_None;
			return true;
		}

		return false;
	}


    //////////////////////////////////////////////////
    //////////////////////////////////////////////////
    //////////////////////////////////////////////////
}
