// Replacement of the Boomlagoon JSON library: a JSON object (keys in insertion order).
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly List<string> m_keys = new List<string>();
        readonly Dictionary<string, JSONValue> m_values = new Dictionary<string, JSONValue>();

        public void Add(string key, JSONValue value)
        {
            if (!m_values.ContainsKey(key))
                m_keys.Add(key);
            m_values[key] = value;
        }

        public bool ContainsKey(string key) { return m_values.ContainsKey(key); }

        public void Remove(string key)
        {
            if (m_values.Remove(key))
                m_keys.Remove(key);
        }

        public void Clear() { m_keys.Clear(); m_values.Clear(); }

        public JSONValue GetValue(string key)
        {
            JSONValue v;
            return m_values.TryGetValue(key, out v) ? v : null;
        }

        public JSONValue this[string key]
        {
            get { return GetValue(key); }
            set { Add(key, value); }
        }

        public string GetString(string key)
        {
            JSONValue v = GetValue(key);
            return v == null || v.Type != JSONValueType.String ? null : v.Str;
        }

        public double GetNumber(string key)
        {
            JSONValue v = GetValue(key);
            if (v == null) return double.NaN;
            if (v.Type == JSONValueType.Number) return v.Number;
            double d;
            return v.Type == JSONValueType.String && double.TryParse(v.Str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : double.NaN;
        }

        public JSONObject GetObject(string key)
        {
            JSONValue v = GetValue(key);
            return v == null ? null : v.Obj;
        }

        public static JSONObject Parse(string text)
        {
            JSONValue v = JSONValue.ParseText(text, JsonValueKind.Object);
            return v == null ? null : v.Obj;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            for (int i = 0; i < m_keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(new JSONValue(m_keys[i]).ToString()).Append(':');
                JSONValue v = m_values[m_keys[i]];
                sb.Append(v == null ? "null" : v.ToString());
            }
            return sb.Append('}').ToString();
        }
    }
}
