// Stand-in for the Unity engine: Resources loading from the Resources folder beside the assembly, and TextAsset.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes ?? new byte[0]; }
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] TextExt = { ".xml", ".txt", ".json", ".bytes", ".csv" };
        static readonly string[] AudioExt = { ".wav", ".mp3", ".ogg" };

        public static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (type == null) type = typeof(Object);
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject go = PlayerLoop.FindPrefab(path);
                if (go != null) return go;
            }
            string file;
            if (type.IsAssignableFrom(typeof(TextAsset)) && (file = Find(path, TextExt)) != null)
                return new TextAsset(name, File.ReadAllBytes(file));
            if (type.IsAssignableFrom(typeof(AudioClip)) && Find(path, AudioExt) != null)
                return AudioClip.Placeholder(name);
            if (type.IsAssignableFrom(typeof(Material)) && Find(path, ".mat") != null)
                return new Material((Shader)null) { name = name };
            return null;
        }

        // Finds <Resources>/<path><ext> for the first extension that exists, ignoring case as the engine does.
        static string Find(string path, params string[] exts)
        {
            string full = Path.Combine(Dir, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                dir = FindDir(Dir, Path.GetDirectoryName(path.Replace('\\', '/')));
                if (dir == null) return null;
            }
            foreach (string ext in exts)
            {
                string exact = Path.Combine(dir, stem + ext);
                if (File.Exists(exact)) return exact;
                string hit = Directory.EnumerateFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileName(f), stem + ext, StringComparison.OrdinalIgnoreCase));
                if (hit != null) return hit;
            }
            return null;
        }

        static string FindDir(string root, string rel)
        {
            if (!Directory.Exists(root)) return null;
            string cur = root;
            foreach (string part in rel.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                cur = Directory.EnumerateDirectories(cur).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (cur == null) return null;
            }
            return cur;
        }

        /// <summary>
        /// Finished at once and frees nothing here; Unity unloads assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new FinishedOperation();
    }

    internal class FinishedOperation : AsyncOperation
    {
        public FinishedOperation() { isDone = true; }
    }
}
