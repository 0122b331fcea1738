// Replacement of NGUI: a drop-down list; a change to a non-null value runs onChange with UIPopupList.current set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setting a changed, non-null value runs onChange with current pointing here, then restores the
/// previous current.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool separatePanel = true;
    string m_value;

    public string value
    {
        get { return m_value; }
        set
        {
            if (m_value == value)
                return;
            m_value = value;
            if (value == null)
                return;
            UIPopupList prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    public void AddItem(string text)
    {
        items.Add(text);
    }

    public void Clear()
    {
        items.Clear();
    }
}
