// Replacement of NGUI: the base tween; while enabled it moves its factor each frame and stops at the end, running onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float m_factor;
    float m_dir = 1f;
    float m_delayLeft = -1f;

    public float tweenFactor
    {
        get { return m_factor; }
        set { m_factor = Clamp01(value); Sample(m_factor); }
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        m_dir = forward ? 1f : -1f;
        m_delayLeft = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        m_delayLeft = -1f;
        tweenFactor = m_dir > 0f ? 0f : 1f;
    }

    void Update()
    {
        if (m_delayLeft < 0f)
            m_delayLeft = delay;
        if (m_delayLeft > 0f)
        {
            m_delayLeft -= Time.deltaTime;
            return;
        }
        // Steps with scaled Time.deltaTime and samples the factor linearly, with no loop or
        // ping-pong style, while NGUI by default ignores time scale and can loop.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        m_factor = Clamp01(m_factor + m_dir * step);
        Sample(m_factor);
        if ((m_dir > 0f && m_factor >= 1f) || (m_dir < 0f && m_factor <= 0f))
        {
            enabled = false;
            m_delayLeft = -1f;
            UITweener prev = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = prev;
        }
    }

    static float Clamp01(float f) { return f < 0f ? 0f : (f > 1f ? 1f : f); }

    protected abstract void Sample(float factor);
}
