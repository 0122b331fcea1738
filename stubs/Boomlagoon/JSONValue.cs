// Replacement of the Boomlagoon JSON library: one JSON value of any type.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    public class JSONValue
    {
        static readonly JsonSerializerOptions ms_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public JSONValueType Type { get; private set; }
        public string Str { get; set; }
        public double Number { get; set; }
        public JSONObject Obj { get; set; }
        public JSONArray Array { get; set; }
        public bool Boolean { get; set; }

        public JSONValue(JSONValueType type) { Type = type; }
        public JSONValue(string str) { Type = JSONValueType.String; Str = str; }
        public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
        public JSONValue(JSONObject obj) { Type = obj == null ? JSONValueType.Null : JSONValueType.Object; Obj = obj; }
        public JSONValue(JSONArray array) { Type = array == null ? JSONValueType.Null : JSONValueType.Array; Array = array; }
        public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }

        public static implicit operator JSONValue(string str) { return new JSONValue(str); }
        public static implicit operator JSONValue(double number) { return new JSONValue(number); }
        public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
        public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }
        public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }

        public override string ToString()
        {
            switch (Type)
            {
                case JSONValueType.String: return Str == null ? "null" : JsonSerializer.Serialize(Str, ms_options);
                case JSONValueType.Number: return Number.ToString("R", CultureInfo.InvariantCulture);
                case JSONValueType.Object: return Obj.ToString();
                case JSONValueType.Array: return Array.ToString();
                case JSONValueType.Boolean: return Boolean ? "true" : "false";
                default: return "null";
            }
        }

        internal static JSONValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JSONValue(e.GetString());
                case JsonValueKind.Number: return new JSONValue(e.GetDouble());
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj.Add(p.Name, From(p.Value));
                    return new JSONValue(obj);
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(From(item));
                    return new JSONValue(arr);
                default: return new JSONValue(JSONValueType.Null);
            }
        }

        internal static JSONValue ParseText(string text, JsonValueKind kind)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    return doc.RootElement.ValueKind == kind ? From(doc.RootElement) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
