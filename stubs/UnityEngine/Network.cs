// Stand-in for the Unity engine: the stand-in network (real HTTP, non-loopback hosts go to STUB_SERVER_URL), WWW, AssetBundle as a zip, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class StubNetwork
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // A loopback URL is used as is; any other host goes to STUB_SERVER_URL (path and query kept), or fails without it.
        public static string Resolve(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return null;
            if (u.IsLoopback) return u.AbsoluteUri;
            string stub = Environment.GetEnvironmentVariable("STUB_SERVER_URL");
            if (string.IsNullOrEmpty(stub)) return null;
            return stub.TrimEnd('/') + u.PathAndQuery;
        }

        public static void Send(string method, string url, byte[] body, Dictionary<string, string> headers, Action<int, byte[], string> done)
        {
            string target = Resolve(url);
            if (target == null)
            {
                PlayerLoop.Post(() => done?.Invoke(0, null, "Cannot resolve destination host"));
                return;
            }
            PlayerLoop.BeginWork();
            Task.Run(async () =>
            {
                int status = 0; byte[] data = null; string error = null;
                try
                {
                    using (var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), target))
                    {
                        if (body != null) req.Content = new ByteArrayContent(body);
                        if (headers != null)
                            foreach (var kv in headers)
                                if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                                {
                                    req.Content.Headers.Remove(kv.Key);
                                    req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                                }
                        using (var resp = await s_Client.SendAsync(req).ConfigureAwait(false))
                        {
                            status = (int)resp.StatusCode;
                            data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            if (status < 200 || status > 299) error = status + " " + resp.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e) { status = 0; data = null; error = e.Message; }
                PlayerLoop.EndWork(() => done?.Invoke(status, data, error));
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_Bytes;
        AssetBundle m_Bundle;

        public WWW(string url)
        {
            this.url = url;
            StubNetwork.Send("GET", url, null, null, (status, data, err) =>
            {
                if (disposed) return;
                responseCode = status;
                m_Bytes = data ?? new byte[0];
                error = err;
                isDone = true;
            });
        }

        /// <summary>
        /// The version argument is ignored and nothing is cached, unlike Unity, where a matching
        /// version reuses an earlier download; the crc overload below also skips the check.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);

        bool disposed;
        public string url { get; }
        public bool isDone { get; private set; }
        public int responseCode { get; private set; }
        /// <summary>
        /// Progress jumps from 0 straight to 1 here, whereas Unity reports fractional download
        /// progress.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error { get; private set; }
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text { get { string s = System.Text.Encoding.UTF8.GetString(bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public AssetBundle assetBundle => m_Bundle ?? (m_Bundle = isDone && error == null ? AssetBundle.LoadFromMemory(bytes) : null);
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Dispose only makes the callback drop the result while the HTTP request keeps running,
        /// unlike Unity, which aborts the download.
        /// </summary>
        public void Dispose() { disposed = true; }
    }

    // A bundle is a zip file; an entry is found by its file name without extension, ignoring case.
    public class AssetBundle : Object
    {
        static readonly string[] TextExt = { ".txt", ".xml", ".json", ".bytes", ".csv" };
        static readonly string[] AudioExt = { ".wav", ".mp3", ".ogg" };
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var b = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); b.m_Entries[e.FullName.Replace('\\', '/')] = ms.ToArray(); }
                    }
                return b;
            }
            catch (Exception e) { Debug.LogWarning("AssetBundle: not a bundle (" + e.Message + ")"); return null; }
        }

        static string Key(string n) => Path.GetFileNameWithoutExtension(n.Replace('\\', '/'));

        string Entry(string name)
        {
            string k = Key(name);
            return m_Entries.Keys.FirstOrDefault(e => string.Equals(e, name, StringComparison.OrdinalIgnoreCase))
                ?? m_Entries.Keys.FirstOrDefault(e => string.Equals(Key(e), k, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string name) => Entry(name) != null;

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (type == null) type = typeof(Object);
            string entry = Entry(name);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject go = PlayerLoop.FindPrefab(name) ?? PlayerLoop.FindPrefab(Key(name));
                if (go != null) return go;
            }
            if (entry == null) return null;
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            if (type.IsAssignableFrom(typeof(AudioClip)) && AudioExt.Contains(ext)) return AudioClip.Placeholder(Key(entry));
            if (type.IsAssignableFrom(typeof(TextAsset)) && (TextExt.Contains(ext) || type == typeof(TextAsset))) return new TextAsset(Key(entry), m_Entries[entry]);
            return null;
        }

        /// <summary>
        /// The flag is ignored and the entries are cleared either way, while Unity with true also
        /// destroys objects already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Entries.Clear(); }
    }

    public static class Caching
    {
        /// <summary>
        /// This only logs, unlike Unity, which deletes the cached bundle files; ready is always
        /// true here.
        /// </summary>
        public static bool ClearCache() { Debug.Log("Caching: cache cleared"); return true; }
        public static bool CleanCache() => true;
        public static bool ready => true;
    }
}
