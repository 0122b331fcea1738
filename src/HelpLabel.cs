/*
 * Cycles a help hint between two strings every 32 seconds and replays its position tween on each
 * change; when ServiceManager.ms_iOpenAR is 0 it destroys itself in Start.
 */
using UnityEngine;
using System.Collections;

public class HelpLabel : MonoBehaviour 
{
	private UILabel		m_kLabel;
	private TweenPosition m_kTween;
	private int			m_iIndex;

	void Awake()
	{
		m_kTween = GetComponent<TweenPosition>();
		m_kLabel = GetComponent<UILabel>();
		m_kLabel.text = StringManager.GetString(20200046);
	}

	void Start()
	{
		if (ServiceManager.ms_iOpenAR == 0)
		{
			Destroy( gameObject );
			return;
		}
		StartCoroutine (Process ());
	}

	IEnumerator Process()
	{
		while (true)
		{
			yield return new WaitForSeconds (32.0f);
			++m_iIndex;
			// The first change raises the count to 1, which shows the second string.
			int iIndex = m_iIndex % 2;
			if( iIndex == 0 )
			{
				m_kLabel.text = StringManager.GetString(20200046);
			}
			else
			{
				m_kLabel.text = StringManager.GetString(20200047);
			}
			m_kTween.ResetToBeginning();
			m_kTween.PlayForward();
		}
	}
}
