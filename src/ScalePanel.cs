/*
 * Slides this panel horizontally using two TweenPosition components created in Awake. Opening
 * moves it from x 100 to 0 over 0.5 s, and closing moves it back to 100 over 0.2 s, with y fixed
 * at 0.
 */
using UnityEngine;
using Prime31;

public class ScalePanel : SingletonMono<ScalePanel> {

	private TweenPosition m_tweenOpen;
	private TweenPosition m_tweenClose;

	protected void Awake()
	{
		if (!Init())
			return;

		float fPosY = 0;

		m_tweenOpen = gameObject.AddComponent<TweenPosition>();
		m_tweenOpen.from = new Vector3(100, fPosY);
		m_tweenOpen.to = new Vector3(0, fPosY);
		m_tweenOpen.duration = 0.5f;

		m_tweenClose = gameObject.AddComponent<TweenPosition>();
		m_tweenClose.from = new Vector3(0, fPosY);
		m_tweenClose.to = new Vector3(100, fPosY);
		m_tweenClose.duration = 0.2f;
	}

	public void Hide()
	{
		if( m_tweenClose != null )
		{
			// The opposite tween is disabled first so the two never drive the position at once;
			// resetting lets a repeated call replay from the start.
			m_tweenOpen.enabled = false;
			m_tweenClose.enabled = true;
			m_tweenClose.ResetToBeginning();
			m_tweenClose.PlayForward();
		}
	}

	public void Show()
	{
		if( m_tweenOpen != null )
		{
			m_tweenClose.enabled = false;
			m_tweenOpen.enabled = true;
			m_tweenOpen.ResetToBeginning();
			m_tweenOpen.PlayForward();
		}
	}
}
