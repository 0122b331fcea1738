/*
 * Generic yes/no dialog: callers set two texts and a pair of callbacks, and a button press runs
 * its callback and then asks WindowManager to close the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialoguePopup : MonoBehaviour
{
	private UILabel		m_labelMainDesc;
	private UILabel		m_labelSubDesc;
	private DialoguePopupCallback m_callbackYes;
	private DialoguePopupCallback m_callbackNo;
	/// <summary>
	/// Set by either button so OnDestroy can tell an answered dialog from one closed some other
	/// way.
	/// </summary>
	private bool m_bCallbackCall;

	private void Awake()
	{
		Transform tr = transform.Find("Window").Find("MainDesc");
		m_labelMainDesc = tr.GetComponent<UILabel>();
		// Texts start empty so a dialog opened without SetMainDesc or SetSubDesc shows no prefab
		// text.
		m_labelMainDesc.text = string.Empty;

		tr = transform.Find("Window").Find("Desc");
		m_labelSubDesc = tr.GetComponent<UILabel>();
		m_labelSubDesc.text = string.Empty;

		tr = transform.Find("Button_Yes");
		if (tr != null)
		{
			UILabel yesLabel = tr.Find("Price").GetComponent<UILabel>();
			yesLabel.text = StringManager.GetString(20100011);
		}

		tr = transform.Find("Button_No");
		if (tr != null)
		{
			UILabel noLabel = tr.Find("Price").GetComponent<UILabel>();
			noLabel.text = StringManager.GetString(20100012);
		}
	}

	public void SetCallback(DialoguePopupCallback yes, DialoguePopupCallback no)
	{
		m_callbackYes = yes;
		m_callbackNo = no;
	}

	public void SetMainDesc(string strMessage)
	{
		m_labelMainDesc.text = strMessage;
	}

	public void SetSubDesc(string strMessage)
	{
		m_labelSubDesc.text = strMessage;
	}

	public void OnButtonYes()
	{
		m_bCallbackCall = true;

		if (m_callbackYes != null)
			m_callbackYes();

		if (WindowManager.Instance != null)
			WindowManager.Instance.CloseDialoguePopup();
	}

	public void OnButtonNo()
	{
		m_bCallbackCall = true;

		if (m_callbackNo != null)
			m_callbackNo();

		if (WindowManager.Instance != null)
			WindowManager.Instance.CloseDialoguePopup();
	}

	void OnDestroy()
	{
		// A dialog destroyed without any button press counts as No, so the caller's No callback
		// still runs.
		if (m_bCallbackCall == false)
		{
			if (m_callbackNo != null)
				m_callbackNo();
		}
	}
}
