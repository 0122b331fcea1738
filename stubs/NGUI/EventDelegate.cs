// Replacement of NGUI: a callback entry in a UI event list (button click, value change).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback m_callback;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    // As a scene wires it: a public method without parameters on a component, by name.
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        MethodInfo mi = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        m_callback = () => { if (target) mi.Invoke(target, null); };
    }

    public void Execute()
    {
        if (m_callback != null)
            m_callback();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate del in list.ToArray())
            del.Execute();
    }
}
