// Stand-in of the game's CDN and game server: settings and patch files, bundles as zips, and the game packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Server
{
    public class GameServer
    {
        HttpListener m_listener;
        string m_strBase;
        readonly Dictionary<string, long> m_dicIdx = new Dictionary<string, long>();
        readonly string m_strRoot = Path.Combine(AppContext.BaseDirectory, "www");

        public string BaseUrl { get { return m_strBase; } }

        // Serves the given folder instead of the shipped www/ (a test's own copy of the settings).
        public GameServer(string root = null) { if (root != null) m_strRoot = root; }

        // A port of 0 takes a free one; a given port lets a stopped server come back at the same address.
        public string Start(int port = 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            m_strBase = "http://127.0.0.1:" + port + "/";
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(m_strBase);
            m_listener.Start();
            Task.Run(Loop);
            return m_strBase;
        }

        public void Stop()
        {
            if (m_listener == null)
                return;
            m_listener.Close();
            m_listener = null;
        }

        async Task Loop()
        {
            var listener = m_listener;
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            byte[] data;
            string type = "application/octet-stream";
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Trim('/');
                if (ctx.Request.HttpMethod == "POST")
                {
                    data = Encoding.UTF8.GetBytes(Packet(path.Substring(path.LastIndexOf('/') + 1), ReadBody(ctx.Request)));
                    type = "application/json";
                }
                else
                {
                    data = Get(path, ref type);
                    if (data == null)
                    {
                        status = 404;
                        data = Encoding.UTF8.GetBytes("not found");
                    }
                }
            }
            catch (Exception e)
            {
                status = 500;
                data = Encoding.UTF8.GetBytes(e.Message);
            }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = data.Length;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        byte[] Get(string path, ref string type)
        {
            if (path.Contains(".."))
                return null;
            string full = Path.Combine(m_strRoot, path);
            if (path.StartsWith("game/bundle/") && Directory.Exists(full))
                return Zip(full);
            if (!File.Exists(full))
                return null;
            if (full.EndsWith(".xml"))
            {
                type = "text/xml";
                return Encoding.UTF8.GetBytes(File.ReadAllText(full).Replace("{base}", m_strBase));
            }
            return File.ReadAllBytes(full);
        }

        static byte[] Zip(string folder)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        using (var entry = zip.CreateEntry(Path.GetFileName(file)).Open())
                        {
                            byte[] bytes = File.ReadAllBytes(file);
                            entry.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                return ms.ToArray();
            }
        }

        static string ReadBody(HttpListenerRequest req)
        {
            var ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            byte[] body = ms.ToArray();
            if (body.Length > 1 && body[0] == 0x1f && body[1] == 0x8b)
            {
                var outMs = new MemoryStream();
                using (var gz = new GZipStream(new MemoryStream(body), CompressionMode.Decompress))
                    gz.CopyTo(outMs);
                body = outMs.ToArray();
            }
            string text = Encoding.UTF8.GetString(body).Trim();
            if (!text.StartsWith("{"))
                text = WebUtility.UrlDecode(text.Substring(text.IndexOf('=') + 1));
            return text;
        }

        string Packet(string protocol, string body)
        {
            JsonElement root;
            try { root = JsonDocument.Parse(body).RootElement; }
            catch (JsonException) { return "{\"result\":0}"; }

            lock (m_dicIdx)
            {
                if (protocol == "Packet_Login")
                {
                    string id = Text(root, "id");
                    if (string.IsNullOrEmpty(id))
                        return "{\"result\":0}";
                    long idx;
                    if (!m_dicIdx.TryGetValue(id, out idx))
                    {
                        idx = m_dicIdx.Count + 1;
                        m_dicIdx.Add(id, idx);
                    }
                    return "{\"result\":1,\"idx\":" + idx + ",\"itemstate\":6}";
                }
                if (protocol == "Packet_StageStart")
                {
                    double idx;
                    if (double.TryParse(Text(root, "idx"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out idx) && idx > 0 && m_dicIdx.ContainsValue((long)idx))
                        return "{\"result\":1,\"itemstate\":6}";
                }
                return "{\"result\":0}";
            }
        }

        static string Text(JsonElement root, string name)
        {
            JsonElement value;
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty(name, out value))
                return null;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }
    }
}
