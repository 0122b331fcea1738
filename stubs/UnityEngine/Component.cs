// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return (object)go != null ? go.transform : null; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour) PlayerLoop.EnabledChanged((MonoBehaviour)this);
            }
        }
        public bool isActiveAndEnabled
        {
            get { return this is MonoBehaviour ? ((MonoBehaviour)this).enabledState : enabledField && (object)go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started;
        Messages msgs;
        internal Messages Msgs { get { return msgs ?? (msgs = Messages.Of(GetType())); } }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0) ?? Messages.Find(GetType(), methodName, value != null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = PlayerLoop.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return e == null ? null : PlayerLoop.StartRoutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { PlayerLoop.StopRoutines(this, c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopRoutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopRoutines(this, c => c == routine); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }

    }
}
