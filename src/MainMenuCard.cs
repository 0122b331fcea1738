/*
 * Main menu stage card: Awake hides the Free, Premium and AR badges, then BuildIcon styles the
 * card by its type and AR flag and names its icon and label after m_iIndex. A click stores the
 * stage in RecvGlobalData, plays the UI sound and starts GoScene. GoScene waits for a nonzero
 * m_lIdx, fades the card and picks background music by index. It then opens an AR world, asks the
 * server to start the stage or loads a Demo scene directly. A static flag blocks clicks on every
 * card until some card's Awake runs again.
 */
using UnityEngine;
using System.Collections;

public class MainMenuCard : MonoBehaviour
{
	static private bool ms_bClickButton = false;
	[SerializeField] int m_iIndex;
	[SerializeField] eMainMenuCardType eType;
	[SerializeField] bool isAR;
	public TweenAlpha	tween;

	Transform m_trIcon;
	Transform m_trFree;
	Transform m_trPremium;
	Transform m_trAR;
	UISprite  m_spriteApp;
	UILabel   m_labelAppName;

	void Awake()
	{
		ms_bClickButton = false;

		m_trIcon		= transform.Find("Icon");
		m_trFree		= m_trIcon.Find("Free");
		m_trPremium		= m_trIcon.Find("Premium");
		m_trAR			= m_trIcon.Find("AR");
		m_spriteApp		= m_trIcon.GetComponent<UISprite>();
		m_labelAppName	= transform.Find("TextBG").Find("Label").GetComponent<UILabel>();

		m_trFree.gameObject.SetActive(false);
		m_trPremium.gameObject.SetActive(false);
		m_trAR.gameObject.SetActive(false);

		BuildIcon();

		if( isAR && ServiceManager.ms_iOpenAR == 0 )
		{
			gameObject.SetActive(false);
		}

	}

	void BuildIcon()
	{
		UISprite	textBG		= transform.Find("TextBG").GetComponent<UISprite>();
		UISprite	iconLine	= m_trIcon.Find("Line").GetComponent<UISprite>();
		UISprite	iconBG		= m_trIcon.Find("BG").GetComponent<UISprite>();

		if (eType == eMainMenuCardType.ECT_FREE)
		{
			if( !isAR )
			{
				textBG.spriteName = "main_label_bg_01free";
				iconLine.spriteName = "FreeLine";
				iconBG.spriteName = "bg_free";
				m_trFree.gameObject.SetActive(true);

				m_labelAppName.effectColor = new Color(0.0f, 53.0f / 255.0f, 158.0f / 255.0f);
			}
		}
		else
		{
			if( !isAR )
			{
				textBG.spriteName = "main_label_bg_02premium";
				iconLine.spriteName = "PremiumLine";
				iconBG.spriteName = "bg_premium";

				m_labelAppName.effectColor = new Color(167.0f / 255.0f, 0.0f / 255.0f, 59.0f / 255.0f);
			}
			// The Premium badge shows on every non-free card, AR or not, while the Free badge
			// stays hidden on AR cards.
			m_trPremium.gameObject.SetActive(true);
		}

		if (m_spriteApp != null)
		{
			m_spriteApp.spriteName = m_iIndex.ToString();
		}
		if (m_labelAppName != null)
		{
			long iStringID = 20100000 + m_iIndex;
			m_labelAppName.text = StringManager.GetString(iStringID);
		}

		// AR cards get their sprites and outline colour only here, since the branches above skip
		// them.
		if (isAR)
		{
			m_trAR.gameObject.SetActive(true);
			textBG.spriteName = "main_label_bg_03ar";
			iconLine.spriteName = "ARLine";
			iconBG.spriteName = "bg_ar";

			m_labelAppName.effectColor = new Color(50.0f / 255.0f, 103.0f / 255.0f, 0.0f / 255.0f);
		}
	}

	public void OnClick()
	{
		if (ms_bClickButton == true)
			return;

		if (SoundManager.Instance != null)
			SoundManager.Instance.PlayUISound(0);

		ms_bClickButton = true;
		RecvGlobalData.Instance.ChoiseStage(m_iIndex);

		StartCoroutine(GoScene ());
	}

	IEnumerator GoScene()
	{
		while (true)
		{
			// Waits each frame until the server login has given a nonzero idx.
			if (RecvGlobalData.Instance.m_lIdx == 0)
				yield return null;
			else
				break;
		}

		if (tween != null)
		{
			tween.enabled = true;
			tween.PlayForward();
		}

		yield return new WaitForSeconds(0.5f);

		// Indexes without a case keep the current background music.
		switch (m_iIndex)
		{
			case 2:
			case 3:
				{
					SoundManager.Instance.PlayBGM("bgm02");
				}
				break;
			case 4:
				{
					SoundManager.Instance.PlayBGM("bgm03");
				}
				break;
			case 5:
				{
					SoundManager.Instance.PlayBGM("bgm04");
				}
				break;
			case 7:
				{
					SoundManager.Instance.PlayBGM("bgm05");
				}
				break;
		}

        if ( isAR )
        {
            GoAR();
        }
        else if( RecvGlobalData.Instance.m_bCheck )
		{
			CommonWebPacketProcess.Instance.Send_Packet_StageStart();
		}
		else
		{
            Firebase.Analytics.FirebaseAnalytics.LogEvent("GameStart NoCheck", "idx", RecvGlobalData.Instance.m_lIdx);


			int iStage = (int)RecvGlobalData.Instance.m_iNowStage;
			string strScene = "Demo0" + iStage.ToString();
			SceneChanger.ChangeScene(strScene);
		}
				
	}

    public void GoAR()
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent("GameStart AR", "idx", RecvGlobalData.Instance.m_lIdx);

        // Only indexes 6 and 7 have AR scenes; any other index logs the event and changes no
        // scene.
        if ( m_iIndex == 6 )
        {
            SceneChanger.ChangeScene("World_Toy_AOS");
        }
        else if ( m_iIndex == 7 )
        { 
            SceneChanger.ChangeScene("World_Toy_AOS2");
        }
    }
}
