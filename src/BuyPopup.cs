/*
 * Fills a purchase prompt for the currently chosen stage in RecvGlobalData and hands the Yes/No
 * choice back. Awake walks a fixed child hierarchy to find the icon, name and price widgets, names
 * the icon sprite after the stage number and loads localized texts through StringManager. Yes
 * closes the popup through WindowManager before starting the purchase; No closes it and returns to
 * the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuyPopup : MonoBehaviour
{
	private UISprite		m_spriteIcon;
	private UILabel			m_labelAppName;
	private UILabel			m_labelPrice;

	private void Awake()
	{
		// Find Icon
		Transform icon		= transform.Find("Window").Find("AppIcon").Find("Icon");
		m_spriteIcon		= icon.GetComponent<UISprite>();
		
		// Find Label
		Transform labelName = transform.Find("Window").Find("AppIcon").Find("LabelBG").Find("AppName");
		m_labelAppName		= labelName.GetComponent<UILabel>();
		Transform labelPrice= transform.Find("Window").Find("LabelPrice").Find("Price");
		m_labelPrice		= labelPrice.GetComponent<UILabel>();

		// Set Icon
		m_spriteIcon.spriteName = RecvGlobalData.Instance.m_iNowStage.ToString();

		// Set Label
		long iStringID		= 20100000 + (int)RecvGlobalData.Instance.m_iNowStage;
		m_labelAppName.text = StringManager.GetString(iStringID);
		m_labelPrice.text	= RecvGlobalData.Instance.GetNowStagePrice();

		UILabel subdesc = transform.Find("Window").Find("MainDesc").GetComponent<UILabel>();
		subdesc.text = StringManager.GetString(20200033);
		UILabel mainDesc = transform.Find("Window").Find("Desc").GetComponent<UILabel>();
		mainDesc.text = StringManager.GetString(20200032);

		Transform tr = transform.Find("Button").Find("Button_Yes");
		// Each button label is set only when that button child exists, so a missing Button_Yes or
		// Button_No is skipped instead of throwing.
		if (tr != null)
		{
			UILabel yesLabel = tr.Find("Price").GetComponent<UILabel>();
			yesLabel.text = StringManager.GetString(20100013);
		}

		Transform tr2 = transform.Find("Button").Find("Button_No");
		if (tr2 != null)
		{
			UILabel noLabel = tr2.Find("Price").GetComponent<UILabel>();
			noLabel.text = StringManager.GetString(20100014);
		}
	}

	public void OnClickYes()
	{
		// 창 닫고 결제 코드 실행
		WindowManager.Instance.CloseBuyPopup();
		RecvGlobalData.Instance.PurchaseStart();
	}

	public void OnClickNo()
	{
		// 창 닫고 메인메뉴 ㄱㄱㄱ
		WindowManager.Instance.CloseBuyPopup();
		// Loading is skipped when MainMenu is already active, so closing the popup there only
		// dismisses it.
		if ( !SceneManager.GetActiveScene().name.Equals("MainMenu") )
		{
			SceneManager.LoadScene("MainMenu");
		}
	}
}
