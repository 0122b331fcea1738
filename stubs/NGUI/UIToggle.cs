// Replacement of NGUI: a check box; a change runs onChange with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool m_value;

    public bool value
    {
        get { return m_value; }
        set { Set(value, true); }
    }

    public void Set(bool state, bool notify)
    {
        if (m_value == state)
            return;
        m_value = state;
        if (!notify)
            return;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}
