/*
 * Shows a policy page in an embedded web view and moves on once the agree toggle is ticked.
 * SetUIPolicy initializes lazily, unticks the toggle, computes web view margins, stores the
 * next-step callback and opens the URL. Ticking saves the toggle to PlayerPrefs. After one second
 * it runs the callback, blanks and hides the web view and closes the popup.
 */
using UnityEngine;
using System.Collections;

public class Panel_Policy : MonoBehaviour
{
	public delegate void delegateVoidCallback();

	private UIToggle								m_toggle;
	private WebViewObject							m_kWebViewObject;
	private int[]									m_iWebViewMargins;
	private Panel_Policy.delegateVoidCallback		m_funcAgreeNext;
	private bool									m_bInit;

	public void Init()
	{
		m_toggle = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Group_Button/Toggle_Check");
		m_kWebViewObject = GameUtil.FindChildRecursiveType<WebViewObject>(transform, "WebViewBG");
		if (m_kWebViewObject != null)
			m_kWebViewObject.Init();

		m_bInit = true;

		SetUIString();
	}

	public void SetUIPolicy( string _strURL, delegateVoidCallback _nextFunc )
	{
		if (m_bInit == false)
			Init();

		m_toggle.Set(false, true);
		// Margins are computed on the first call only and reused by later calls.
		if (m_iWebViewMargins == null)
			SetWebViewMargin();

		m_funcAgreeNext = _nextFunc;

		OpenURL(m_kWebViewObject, _strURL, m_iWebViewMargins);
	}

	private void SetWebViewMargin()
	{
		var kBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_BG");
		kBG.Update();

		var targetWidget = GameUtil.FindChildRecursiveType<UIWidget>(transform, "WebViewBG");
		m_iWebViewMargins = GetWebViewMargin(targetWidget);
	}

	private int[] GetWebViewMargin(UIWidget _kTargetWidget)
	{
		// A null result here makes OpenURL fall back to zero margins.
		if (_kTargetWidget == null)
			return null;

		_kTargetWidget.Update();
		Vector3[] corners = _kTargetWidget.worldCorners;
		// 카메라 null 체크
		Camera kCamera = WindowManager.Instance.GetUICamera();
		if (kCamera == null)
			return null;

		// Corners become screen pixels, then scale to the default design resolution; on a
		// 2160-wide screen with a 1080 default, a left corner at x 200 gives a left margin of 100.
		for (int i = 0; i < corners.Length; i++)
		{
			corners[i] = kCamera.WorldToScreenPoint(corners[i]);
		}

		float fRatioX = (float)GlobalVersionDefine.g_iDefaultScreenWidth / Screen.width;
		float fRatioY = (float)GlobalVersionDefine.g_iDefaultScreenHeight / Screen.height;

		// Order is left, top, right, bottom: left and bottom come from the first corner, top from
		// the second corner's distance below the screen top, right from the fourth corner's
		// distance to the right edge.
		int[] iMargins =
		{
			(int)(corners[0].x * fRatioX),
			(int)((Screen.height - Mathf.Ceil(corners[1].y)) * fRatioY),
			(int)((Screen.width - Mathf.Ceil(corners[3].x)) * fRatioX),
			(int)(corners[0].y * fRatioY)
		};

		return iMargins;
	}

	public void OpenURL(WebViewObject _kWebView, string strURL, int[] _iMargins = null)
	{
		// Without a web view the URL goes to Application.OpenURL instead, and no margins apply.
		if (_kWebView == null)
		{
			Debug.Log("Webview NULL");
			Application.OpenURL(strURL);
			return;
		}

		if (_iMargins != null && _iMargins.Length == 4)
		{
			_kWebView.SetMargins(_iMargins[0], _iMargins[1], _iMargins[2], _iMargins[3]);
		}
		else
		{
			_kWebView.SetMargins(0, 0, 0, 0);
		}

		Debug.Log("Webview Ok");
		_kWebView.LoadURL(strURL);
		_kWebView.SetVisibility(true);
	}

	public void CloseWebview(WebViewObject _kWebView)
	{
		if (_kWebView != null)
		{
			if (_kWebView.GetVisibility())
			{
				_kWebView.SetVisibility(false);
				// Loading about:blank after hiding drops the current page from the view.
				_kWebView.LoadURL("about:blank");
			}
		}
	}

	public void OnChangeToggle(UIToggle _toggle)
	{
		PlayerPrefs.SetInt(GameUtil.REG_POLICY_CHECK, (_toggle.value == true) ? 1 : 0);

		if (_toggle.value == true)
			CheckPolicyAgree();
	}

	private void CheckPolicyAgree()
	{
		if (m_toggle.value == true)
			StartCoroutine(GoNext());
	}

	IEnumerator GoNext()
	{
		yield return new WaitForSeconds(1.0f);
		if (m_funcAgreeNext != null)
		{
			m_funcAgreeNext();
			// Clearing the callback after it runs stops a repeated GoNext from calling it twice.
			m_funcAgreeNext = null;
		}

		CloseWebview(m_kWebViewObject);

		WindowManager.Instance.ClosePolicyPopup();
	}

	private void SetUIString()
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "WebViewBG/Label");
		GameUtil.SetLabelText(label, StringManager.GetString(210346));

		label = GameUtil.FindChildRecursiveType<UILabel>(m_toggle.transform, "Label");
		GameUtil.SetLabelText(label, StringManager.GetString(240159));
	}
}
