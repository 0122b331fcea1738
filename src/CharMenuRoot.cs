/*
 * Slides the character menu with its TweenPosition: forward hides it, reverse shows it, and
 * without a tween both calls do nothing.
 */
using UnityEngine;

public class CharMenuRoot : SingletonMono<CharMenuRoot>
{
	private UITweener	m_tween;

	void Awake()
	{
		if (!Init ())
			return;

		m_tween = GetComponent<TweenPosition>();
	}

	public void Hide()
	{
		if( m_tween != null )
		{
			m_tween.enabled = true;
			m_tween.PlayForward();
		}
    }

	public void Show()
	{
		if( m_tween != null )
		{
			m_tween.enabled = true;
			m_tween.PlayReverse();
		}
	}
}
