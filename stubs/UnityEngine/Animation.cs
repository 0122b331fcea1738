// Stand-in for the Unity engine: legacy Animation whose clips run for their length in simulated time (computed when queried).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Defaults to one second and can be set, whereas Unity's AnimationClip.length is read-only
        /// and comes from the clip's curves.
        /// </summary>
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationState
    {
        internal float m_Start, m_Base, m_Speed = 1f;
        internal bool m_Playing;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get => Playing; set { if (value && !m_Playing) Start(); else if (!value) m_Playing = false; } }
        bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;

        float Raw => m_Playing ? m_Base + (Time.time - m_Start) * m_Speed : m_Base;

        public float time
        {
            get { return Playing ? Raw : m_Base; }
            set { m_Base = value; m_Start = Time.time; }
        }


        public float speed
        {
            get => m_Speed;
            set { m_Base = Raw; m_Start = Time.time; m_Speed = value; }
        }

        // A non-looping clip stops once its time leaves [0, length]; it then rewinds.
        internal bool Playing
        {
            get
            {
                if (!m_Playing) return false;
                if (Loops || m_Speed == 0) return true;
                float t = Raw;
                if ((m_Speed > 0 && t >= length) || (m_Speed < 0 && t <= 0)) { m_Playing = false; m_Base = 0; }
                return m_Playing;
            }
        }

        internal void Start()
        {
            if (m_Speed < 0 && m_Base <= 0) m_Base = length;
            m_Start = Time.time;
            m_Playing = true;
        }
        internal void Stop() { m_Playing = false; m_Base = 0; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        Dictionary<string, AnimationState> m_States;
        List<string> m_Order;
        int m_Owner;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        // A copied component gets its own states (fresh, not playing) built from the same clips.
        Dictionary<string, AnimationState> States
        {
            get
            {
                int me = RuntimeHelpers.GetHashCode(this);
                if (m_States != null && m_Owner == me) return m_States;
                var old = m_States; var order = m_Order;
                m_States = new Dictionary<string, AnimationState>();
                m_Order = new List<string>();
                m_Owner = me;
                if (old != null)
                    foreach (string n in order)
                    {
                        var o = old[n];
                        m_States[n] = new AnimationState(o.clip, n) { wrapMode = o.wrapMode, m_Speed = o.m_Speed };
                        m_Order.Add(n);
                    }
                return m_States;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var s = States;
            if (!s.ContainsKey(newName)) m_Order.Add(newName);
            s[newName] = new AnimationState(clip, newName) { wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode };
            if (this.clip == null) this.clip = clip;
        }

        public AnimationClip GetClip(string name) => States.TryGetValue(name, out var s) ? s.clip : null;
        public AnimationState this[string name] => States.TryGetValue(name, out var s) ? s : null;

        public bool isPlaying { get { foreach (var s in States.Values) if (s.Playing) return true; return false; } }
        public bool IsPlaying(string name) => States.TryGetValue(name, out var s) && s.Playing;

        public bool Play() => clip != null && Play(DefaultName());
        /// <summary>
        /// The mode is ignored here and in Play(name, mode), and every other state is stopped,
        /// whereas Unity's default StopSameLayer stops only states on the same layer.
        /// </summary>
        public bool Play(PlayMode mode) => Play();
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (!States.TryGetValue(name, out var st)) return false;
            foreach (var s in States.Values) if (s != st) s.Stop();
            if (!st.Playing) { st.m_Base = st.m_Speed < 0 ? st.length : 0; st.Start(); }
            return true;
        }

        /// <summary>
        /// There is no blending: the named state starts at once and the others stop immediately,
        /// unlike Unity, which fades weights over fadeLength.
        /// </summary>
        public void CrossFade(string name) => Play(name);
        public void CrossFade(string name, float fadeLength, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
        public void Stop() { foreach (var s in States.Values) s.Stop(); }
        public void Stop(string name) { if (States.TryGetValue(name, out var s)) s.Stop(); }
        /// <summary>
        /// Does nothing, whereas Unity applies the current state of the clips to the animated
        /// object; no clip in this stub moves anything.
        /// </summary>
        public void Sample() { }

        string DefaultName()
        {
            foreach (var kv in States) if (kv.Value.clip == clip) return kv.Key;
            AddClip(clip, clip.name ?? "default");
            return clip.name ?? "default";
        }

        public IEnumerator GetEnumerator()
        {
            var l = new List<AnimationState>();
            foreach (string n in States.Keys) l.Add(States[n]);
            return l.GetEnumerator();
        }
    }
}
