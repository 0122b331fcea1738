// Stand-in for the Unity engine: the Android device bridge (activity, toast, and the native connector that answers requests).
using System;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_Class;
        internal string m_Text;

        /// <summary>
        /// The arguments are ignored and no Java object is created, so the class name alone decides
        /// how the calls below answer.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_Class = className ?? ""; }

        bool IsConnector => m_Class.EndsWith("AppConnector", StringComparison.Ordinal);

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            // runOnUiThread runs the runnable at once on the calling thread rather than on the
            // Android UI thread.
            if (m_Class == "android.app.Activity" && methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable r) r();
            else if (m_Class == "android.widget.Toast" && methodName == "show") Connector.Toast(m_Text);
            else if (IsConnector && methodName == "execute" && args.Length > 0) Connector.Execute(args[0] as string);
            // Any other method does nothing and gives the default value, whereas Unity calls the
            // Java method and throws AndroidJavaException if it does not exist.
            return default(ReturnType);
        }

        public void CallStatic(string methodName, params object[] args) => CallStatic<object>(methodName, args);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (m_Class == "android.widget.Toast" && methodName == "makeText" && typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject("android.widget.Toast") { m_Text = args.Length > 1 ? args[1]?.ToString() : "" };
            return default(ReturnType);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) != typeof(AndroidJavaObject)) return default(FieldType);
            if (m_Class == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
            if (IsConnector && fieldName == "instance") return (FieldType)(object)new AndroidJavaObject(m_Class);
            return default(FieldType);
        }

        /// <summary>
        /// Field reads give the default value, writes are dropped, and Dispose frees nothing.
        /// </summary>
        public FieldType Get<FieldType>(string fieldName) => default(FieldType);
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // The native connector: logs each request and answers the "ServiceManager" object on a later frame (an error for a refused action, no answer for Toast).
    public static class Connector
    {
        // Stand-in only: the requests received, as sent; the last toast shown; an action the device refuses (answered with an error).
        public static readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();
        public static string LastToast;
        public static string StandInFail;

        static Connector() { PlayerLoop.OnReset += () => { Requests.Clear(); LastToast = null; StandInFail = null; }; }

        internal static void Execute(string json)
        {
            Debug.Log("[Android] execute " + json);
            Requests.Add(json);
            string action = null, caption = null;
            try
            {
                using (var doc = JsonDocument.Parse(json ?? "{}"))
                {
                    if (doc.RootElement.TryGetProperty("action", out var a)) action = a.GetString();
                    if (doc.RootElement.TryGetProperty("param1", out var p) && p.ValueKind == JsonValueKind.String) caption = p.GetString();
                }
            }
            catch (JsonException) { }
            if (action == null) return;
            if (action == "Toast") { Toast(caption); return; }
            bool fail = action == StandInFail;
            string reply = "{\"action\":" + JsonSerializer.Serialize(action) + (fail ? ",\"error\":{\"message\":\"refused\"}}" : ",\"result\":{\"result\":\"success\"}}");
            PlayerLoop.Post(() => PlayerLoop.Post(() => Answer(fail ? "onResonseError" : "onResonseComplete", reply)));
        }

        internal static void Toast(string text)
        {
            LastToast = text;
            Debug.Log("[Android] Toast: " + text);
        }

        internal static void Answer(string method, string message)
        {
            GameObject go = GameObject.Find("ServiceManager");
            if (go == null) { Debug.Log("[Android] no ServiceManager for " + method); return; }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                if (m != null) m.Invoke(mb, new object[] { message });
            }
        }
    }
}
