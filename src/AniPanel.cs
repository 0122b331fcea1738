/*
 * Slides a singleton panel in and out horizontally and passes a character change on to each of its
 * items. Awake adds two TweenPosition components to the same object: open moves x from 100 to 0
 * over 0.5 s, and close moves it back over 0.2 s. Show and Hide disable the other tween before
 * restarting their own, so the two never drive the position in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AniPanel : SingletonMono<AniPanel>
{
    private TweenPosition m_tweenOpen = null;
    private TweenPosition m_tweenClose = null;

    public List<AniPanelItem> items;

    void Awake()
    {
        if( !Init() )
        {
            return;
        }

        float y = 0.0f;
        m_tweenOpen = this.gameObject.AddComponent<TweenPosition>();
        m_tweenOpen.from = new Vector3(100, y);
        m_tweenOpen.to = new Vector3(0, y);
        m_tweenOpen.duration = 0.5f;

        m_tweenClose = this.gameObject.AddComponent<TweenPosition>();
        m_tweenClose.from = new Vector3(0, y);
        m_tweenClose.to = new Vector3(100, y);
        m_tweenClose.duration = 0.2f;
    }

    public void Hide()
    {
        // Both tweens stay null when Init fails, so the panel then ignores Show and Hide.
        if (m_tweenClose != null)
        {
            m_tweenOpen.enabled = false;
            m_tweenClose.enabled = true;
            m_tweenClose.ResetToBeginning();
            m_tweenClose.PlayForward();
        }
    }

    public void Show()
    {
        if (m_tweenOpen != null)
        {
            m_tweenClose.enabled = false;
            m_tweenOpen.enabled = true;
            m_tweenOpen.ResetToBeginning();
            m_tweenOpen.PlayForward();
        }
    }

    public void ChangeCharacter( int iType )
    {
        for (int i = 0; i < items.Count; ++i)
        {
            items[i].ChangeType(iType);
        }
    }
}
