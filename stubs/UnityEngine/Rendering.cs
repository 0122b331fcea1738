// Stand-in for the Unity engine: materials, shaders, renderers, meshes, textures and particle systems that keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();
        static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

        static Shader() { PlayerLoop.OnReset += () => { s_Shaders.Clear(); s_GlobalFloats.Clear(); }; }

        // Any name is found: the same Shader object per name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // An unknown name still gives a shader here, where Unity's Shader.Find returns null
            // for a shader it cannot find.
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) { id = s_Names.Count; s_Names.Add(name); s_Ids[name] = id; }
            return id;
        }
        internal static string IdToName(int id) => id >= 0 && id < s_Names.Count ? s_Names[id] : "#" + id;

        public static void SetGlobalFloat(string name, float value) { s_GlobalFloats[name] = value; }
        public static void SetGlobalFloat(int id, float value) => SetGlobalFloat(IdToName(id), value);
        public static float GetGlobalFloat(string name) => s_GlobalFloats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; m_Props["_Color"] = Color.white; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        T Get<T>(string n, T def) => m_Props.TryGetValue(n, out object v) && v is T t ? t : def;

        /// <summary>
        /// Here a property exists only once it is set, besides _MainTex, which always answers true;
        /// Unity answers from the shader's declared properties.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(name) || name == "_MainTex";
        public bool HasProperty(int id) => HasProperty(Shader.IdToName(id));
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public void SetFloat(int id, float value) => SetFloat(Shader.IdToName(id), value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(Shader.IdToName(id));
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public void SetColor(int id, Color value) => SetColor(Shader.IdToName(id), value);
        public Color GetColor(string name) => Get(name, default(Color));
        public Color GetColor(int id) => GetColor(Shader.IdToName(id));
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        [NonSerialized] bool m_Instanced; // not copied by Instantiate: a copy shares until its own first access

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        /// <summary>
        /// A zero-size box at the position here; Unity's renderer bounds enclose the drawn mesh in
        /// world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get => m_Shared.Length > 0 ? m_Shared[0] : null;
            set { var a = (Material[])m_Shared.Clone(); if (a.Length == 0) a = new Material[1]; a[0] = value; m_Shared = a; m_Instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Shared.Clone();
            set { m_Shared = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
        }

        // The first access gives this renderer its own copies, as the engine does.
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    var a = new Material[m_Shared.Length];
                    for (int i = 0; i < a.Length; i++)
                        if (m_Shared[i] != null) a[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
                    m_Shared = a;
                    m_Instanced = true;
                }
                return (Material[])m_Shared.Clone();
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        public Material material
        {
            get { var a = materials; return a.Length > 0 ? a[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        List<Vector3> m_Vertices = new List<Vector3>();
        public Vector3[] vertices { get => m_Vertices.ToArray(); set => m_Vertices = new List<Vector3>(value ?? new Vector3[0]); }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => m_Vertices.Count;
        public MeshTopology topology { get; private set; }

        public void Clear() { m_Vertices.Clear(); normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        /// <summary>
        /// Every normal points up here, whatever the triangles; Unity computes normals from the
        /// triangle faces.
        /// </summary>
        public void RecalculateNormals() { var n = new Vector3[m_Vertices.Count]; for (int i = 0; i < n.Length; i++) n[i] = Vector3.up; normals = n; }
        public void RecalculateBounds()
        {
            if (m_Vertices.Count == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        public void SetColors(List<Color> c) { colors = c.ToArray(); }
        /// <summary>
        /// submesh is ignored here and the indices replace the whole index list; Unity sets them
        /// for that submesh only.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = (int[])indices.Clone(); this.topology = topology; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_Owned; // not copied by Instantiate

        // The first access gives this filter its own mesh.
        public Mesh mesh
        {
            get
            {
                if (!m_Owned)
                {
                    var src = m_Mesh;
                    m_Mesh = new Mesh { name = src != null ? src.name + " Instance" : "Mesh" };
                    if (src != null) { m_Mesh.vertices = src.vertices; m_Mesh.normals = src.normals; m_Mesh.uv = src.uv; m_Mesh.colors = src.colors; m_Mesh.triangles = src.triangles; m_Mesh.bounds = src.bounds; }
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = true; }
        }
    }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = 0; constantMax = constant; curveMultiplier = 1; curve = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; curveMultiplier = 1; curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constant = 0; constantMin = 0; constantMax = 0; curveMultiplier = multiplier; this.curve = curve; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            // The one number that the "...Multiplier" properties read and write.
            internal float Mult
            {
                get => mode == ParticleSystemCurveMode.Constant ? constant : mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curveMultiplier;
                set
                {
                    if (mode == ParticleSystemCurveMode.Constant) constant = value;
                    else if (mode == ParticleSystemCurveMode.TwoConstants) { if (constantMax != 0) constantMin *= value / constantMax; constantMax = value; constant = value; }
                    else curveMultiplier = value;
                }
            }
            public float Evaluate(float t) => mode == ParticleSystemCurveMode.Constant ? constant : mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) / 2 : curve != null ? curve.Evaluate(t) * curveMultiplier : curveMultiplier;
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color c) { color = c; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }

        // The main module's values live in the system; the module struct writes through to it.
        internal float m_Duration = 5f;
        internal bool m_Loop = true, m_PlayOnAwake = true;
        internal MinMaxCurve m_StartDelay = 0f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_Gravity = 0f;
        internal ParticleSystemScalingMode m_Scaling = ParticleSystemScalingMode.Local;

        // Play state, which Instantiate does not copy: with playOnAwake set, a new system (or a copy) plays from its own creation.
        [NonSerialized] bool m_Awoken, m_Playing, m_Paused;
        [NonSerialized] float m_Start = Time.time;

        public MainModule main => new MainModule(this);

        void Own()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            m_Playing = m_PlayOnAwake;
        }

        bool SelfAlive
        {
            get
            {
                Own();
                if (!m_Playing) return false;
                if (m_Loop || m_Paused) return true;
                return (Time.time - m_Start) < m_Duration + m_StartDelay.Mult + m_StartLifetime.Mult;
            }
        }

        IEnumerable<ParticleSystem> Targets(bool withChildren) => withChildren ? (IEnumerable<ParticleSystem>)GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public bool isPlaying => SelfAlive && !m_Paused;
        public float time { get { Own(); return m_Playing ? (Time.time - m_Start) : 0f; } }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Targets(withChildren)) if (p.SelfAlive) return true; return false; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Targets(withChildren)) { p.Own(); if (!p.m_Playing || !p.SelfAlive) p.m_Start = Time.time; p.m_Playing = true; p.m_Paused = false; } }
        public void Stop() => Stop(true);
        /// <summary>
        /// stopBehavior is ignored: IsAlive turns false at once, where in Unity StopEmitting keeps
        /// the system alive until its particles die.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Targets(withChildren)) { p.Own(); p.m_Playing = false; p.m_Paused = false; } }
        public void Pause(bool withChildren = true) { foreach (var p in Targets(withChildren)) { p.Own(); if (p.m_Playing) p.m_Paused = true; } }
        /// <summary>
        /// Does nothing here, since no particles exist; Unity removes the live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get => s.m_Duration; set => s.m_Duration = value; }
            public bool loop { get => s.m_Loop; set => s.m_Loop = value; }
            public bool playOnAwake { get => s.m_PlayOnAwake; set => s.m_PlayOnAwake = value; }
            public MinMaxCurve startDelay { get => s.m_StartDelay; set => s.m_StartDelay = value; }
            public float startDelayMultiplier { get => s.m_StartDelay.Mult; set => s.m_StartDelay.Mult = value; }
            public MinMaxCurve startLifetime { get => s.m_StartLifetime; set => s.m_StartLifetime = value; }
            public float startLifetimeMultiplier { get => s.m_StartLifetime.Mult; set => s.m_StartLifetime.Mult = value; }
            public float startSpeedMultiplier { get => s.m_StartSpeed.Mult; set => s.m_StartSpeed.Mult = value; }
            public float startSizeMultiplier { get => s.m_StartSize.Mult; set => s.m_StartSize.Mult = value; }
            public float gravityModifierMultiplier { get => s.m_Gravity.Mult; set => s.m_Gravity.Mult = value; }
            public ParticleSystemScalingMode scalingMode { get => s.m_Scaling; set => s.m_Scaling = value; }
        }
    }
}
