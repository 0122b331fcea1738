// Replacement of NGUI: a 0..1 bar; a change runs onChange with UIProgressBar.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float m_value = 1f;

    public float value
    {
        get { return m_value; }
        set
        {
            float v = value < 0f ? 0f : (value > 1f ? 1f : value);
            if (v == m_value)
                return;
            // Only the stored value and callbacks change; no foreground or thumb is redrawn,
            // unlike NGUI.
            m_value = v;
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}
