// Replacement of the Boomlagoon JSON library: a JSON array.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONArray
    {
        readonly List<JSONValue> m_values = new List<JSONValue>();

        public void Add(JSONValue value) { m_values.Add(value); }

        public void Remove(int index) { m_values.RemoveAt(index); }

        public void Clear() { m_values.Clear(); }

        public int Length { get { return m_values.Count; } }

        public JSONValue this[int index]
        {
            get { return m_values[index]; }
            set { m_values[index] = value; }
        }

        public static JSONArray Parse(string text)
        {
            JSONValue v = JSONValue.ParseText(text, JsonValueKind.Array);
            return v == null ? null : v.Array;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < m_values.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(m_values[i] == null ? "null" : m_values[i].ToString());
            }
            return sb.Append(']').ToString();
        }
    }
}
