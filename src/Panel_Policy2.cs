/*
 * Shows two policy pages in embedded web views, each paired with a checkbox, and runs a
 * caller-supplied continuation once both boxes are checked. SetUIPolicy is the entry point. It
 * runs Init lazily, unchecks both toggles, measures each web view area once as cached screen
 * margins, and loads both URLs. The toggle handlers persist each choice; when both are on, they
 * hide and blank the views and fire the continuation a single time.
 */
using UnityEngine;

public class Panel_Policy2 : MonoBehaviour {

	/// <summary>
	/// GetWebViewMargin uses this camera to project widget corners to screen pixels, so it must be
	/// assigned before SetUIPolicy first runs.
	/// </summary>
	public Camera m_kCamera;

	UIToggle m_toggle_1;
	UIToggle m_toggle_2;
	WebViewObject m_kWebViewObject_1;
	WebViewObject m_kWebViewObject_2;
	/// <summary>
	/// Left, top, right and bottom margins in default-resolution units, reused by later SetUIPolicy
	/// calls; null when the matching widget is absent.
	/// </summary>
	int[] m_iWebViewMargins_1;
	int[] m_iWebViewMargins_2;
		
	public delegate void delegateVoidCallback();
	
	/// <summary>
	/// One-shot continuation; it is cleared after it runs so a later re-check does not call it
	/// again.
	/// </summary>
	delegateVoidCallback m_funcAgreeNext;

	bool	m_bInit = false;

	public void Init()
	{		
		m_toggle_1 = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Group_Button/Toggle_Check_1");
		m_toggle_2 = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Group_Button/Toggle_Check_2");

		m_kWebViewObject_1 = GameUtil.FindChildRecursiveType<WebViewObject>(transform, "WebViewBG_1");
		m_kWebViewObject_2 = GameUtil.FindChildRecursiveType<WebViewObject>(transform, "WebViewBG_2");

		if (m_kWebViewObject_1 != null)
		{
			m_kWebViewObject_1.Init(null, false, string.Empty, null, null, false);
		}
		if (m_kWebViewObject_2 != null)
		{
			m_kWebViewObject_2.Init(null, false, string.Empty, null, null, false);
		}
		
		m_bInit = true;

		// Must follow the toggle lookups, because SetUIString reads the toggles' transforms.
		SetUIString();
	}

	public void SetUIPolicy(string _strURL1, string _strURL2, delegateVoidCallback _nextFunc)
	{
		if (!m_bInit)
			Init();

		m_toggle_1.Set(false, true);
		m_toggle_2.Set(false, true);

		// A missing widget leaves its entry null, so the measurement is retried on the next call.
		if (m_iWebViewMargins_1 == null || m_iWebViewMargins_2 == null)
			SetWebViewMargin();

		m_funcAgreeNext = _nextFunc;

		OpenURL(m_kWebViewObject_1, _strURL1, m_iWebViewMargins_1);
		OpenURL(m_kWebViewObject_2, _strURL2, m_iWebViewMargins_2);
	}

	void SetWebViewMargin()
	{
		UISprite kBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_BG");
		kBG.Update();

		UIWidget kWebViewBG_1 = GameUtil.FindChildRecursiveType<UIWidget>(transform, "WebViewBG_1");
		m_iWebViewMargins_1	= GetWebViewMargin(kWebViewBG_1);

		UIWidget kWebViewBG_2 = GameUtil.FindChildRecursiveType<UIWidget>(transform, "WebViewBG_2");
		m_iWebViewMargins_2 = GetWebViewMargin(kWebViewBG_2);		
	}

	int[] GetWebViewMargin(UIWidget _kTargetWidget)
	{
		if (_kTargetWidget == null)
			return null;

		_kTargetWidget.Update();

		// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right; after
		// projection they are screen pixels with the origin at the bottom-left.
		Vector3[] v3Corners = _kTargetWidget.worldCorners;
		for(int i = 0; i < v3Corners.Length; ++i)
		{
			v3Corners[i] = m_kCamera.WorldToScreenPoint(v3Corners[i]);
		}

		//left, top, right, bottom
		float fScreenWidthRatio = (float)GlobalVersionDefine.g_iDeviceDefaultScreenWidth / Screen.width;
		float fScreenHeightRatio = (float)GlobalVersionDefine.g_iDeviceDefaultScreenHeight / Screen.height;

		// Top and right are distances from the top and right screen edges, rounded up before
		// subtracting; every value is then rescaled and truncated. Example: default width 1080 on
		// a 2160 screen gives ratio 0.5, so a left edge at x 200 becomes 100, and a right edge at
		// 1959.4 becomes (2160 - 1960) * 0.5 = 100.
		int[] iMargin = new int[4]{
			(int)(v3Corners[0].x * fScreenWidthRatio),
			(int)((Screen.height - Mathf.Ceil(v3Corners[1].y)) * fScreenHeightRatio),
			(int)((Screen.width - Mathf.Ceil(v3Corners[3].x)) * fScreenWidthRatio),
			(int)(v3Corners[0].y * fScreenHeightRatio)
		};

		return iMargin;
	}

	public void OpenURL(WebViewObject _kWebView, string strURL, int[] _iMargins = null)
	{
		// Without an embedded view, the URL goes to Application.OpenURL instead, and no margins
		// apply.
		if (_kWebView == null)
		{
			Debug.Log("Webview NULL");
			Application.OpenURL(strURL);
			return;
		}
		// Missing or malformed margins fall back to zero insets.
		if (_iMargins == null || _iMargins.Length != 4)
			_kWebView.SetMargins(0, 0, 0, 0);
		else
			_kWebView.SetMargins(_iMargins[0], _iMargins[1], _iMargins[2], _iMargins[3]);

		Debug.Log("Webview Ok");
		_kWebView.LoadURL(strURL);
		_kWebView.SetVisibility(true);
	}

	public void CloseWebview(WebViewObject _kWebView)
	{
		// Only a visible view is touched; after hiding it, loading about:blank discards the policy
		// page.
		if (_kWebView != null && _kWebView.GetVisibility())
		{
			_kWebView.SetVisibility(false);
			_kWebView.LoadURL("about:blank");
		}
	}

	public void OnChangeToggle_1(UIToggle _toggle)
	{
		// The choice is stored whether the box is checked or unchecked, but only checking can
		// complete the agreement.
		PlayerPrefs.SetInt(GameUtil.REG_POLICY_CHECK + "1", _toggle.value ? 1 : 0);
		if (_toggle.value)
		{
			CheckPolicyAgree();
		}
	}

	public void OnChangeToggle_2(UIToggle _toggle)
	{
		PlayerPrefs.SetInt(GameUtil.REG_POLICY_CHECK + "2", _toggle.value ? 1 : 0);
		if (_toggle.value)
		{
			CheckPolicyAgree();
		}
	}

	void CheckPolicyAgree()
	{
		// Both boxes must be on, and both views are closed before the continuation runs.
		if (m_toggle_1.value && m_toggle_2.value)
		{
			CloseWebview(m_kWebViewObject_1);
			CloseWebview(m_kWebViewObject_2);

			if (m_funcAgreeNext != null)
			{
				m_funcAgreeNext();
				m_funcAgreeNext = null;
			}
		}
	}

	void SetUIString()
	{
		UILabel kWebViewBGText1 = GameUtil.FindChildRecursiveType<UILabel>(transform, "WebViewBG_1/Label");
		GameUtil.SetLabelText(kWebViewBGText1, StringManager.GetString( 210346));

		UILabel kWebViewBGText2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "WebViewBG_2/Label");
		GameUtil.SetLabelText(kWebViewBGText2, StringManager.GetString( 210347));

		UILabel kToggle1Text = GameUtil.FindChildRecursiveType<UILabel>(m_toggle_1.transform, "Label");
		GameUtil.SetLabelText(kToggle1Text, StringManager.GetString( 240159));
		
		UILabel kToggle2Text = GameUtil.FindChildRecursiveType<UILabel>(m_toggle_2.transform, "Label");
		GameUtil.SetLabelText(kToggle2Text, StringManager.GetString( 240159));

		UILabel kCancelText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Cancel/Label");
		GameUtil.SetLabelText(kCancelText, StringManager.GetString( 220037));
	}
}
