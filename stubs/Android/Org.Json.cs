// Stand-in for Mono.Android's Org.Json: JSONObject and JSONArray over System.Text.Json; ToString() gives the JSON text.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Org.Json
{
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message) { }
    }

    public class JSONObject : Java.Lang.Object
    {
        internal static readonly JsonSerializerOptions Text = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly JsonObject node;

        public JSONObject() { node = new JsonObject(); }
        /// <summary>
        /// System.Text.Json parses strictly, so text that Android's lenient org.json parser
        /// accepts, such as single quotes or unquoted names, throws JSONException here.
        /// </summary>
        public JSONObject(string json) { node = Parse(json) as JsonObject ?? throw new JSONException("Value " + json + " cannot be converted to JSONObject"); }
        internal JSONObject(JsonObject node) { this.node = node; }

        // As org.json: a missing name throws, a number or boolean comes back as its text, null as "null".
        public string GetString(string name)
        {
            var v = Get(name);
            return v == null ? "null" : v is JsonValue s && s.TryGetValue(out string text) ? text : v.ToJsonString(Text);
        }

        public JSONObject GetJSONObject(string name) =>
            Get(name) is JsonObject o ? new JSONObject(o) : throw new JSONException("Value at " + name + " is not a JSONObject");

        public JSONArray GetJSONArray(string name) =>
            Get(name) is JsonArray a ? new JSONArray(a) : throw new JSONException("Value at " + name + " is not a JSONArray");

        JsonNode Get(string name) =>
            name != null && node.TryGetPropertyValue(name, out var v) ? v : throw new JSONException("No value for " + name);

        /// <summary>
        /// Leaves "/" unescaped, where Android's org.json writes it as "\/".
        /// </summary>
        public override string ToString() => node.ToJsonString(Text);

        internal static JsonNode Parse(string json)
        {
            try { return JsonNode.Parse(json ?? ""); }
            catch (JsonException e) { throw new JSONException(e.Message); }
        }
    }

    public class JSONArray : Java.Lang.Object
    {
        readonly JsonArray node;

        public JSONArray() { node = new JsonArray(); }
        public JSONArray(string json) { node = JSONObject.Parse(json) as JsonArray ?? throw new JSONException("Value " + json + " cannot be converted to JSONArray"); }
        internal JSONArray(JsonArray node) { this.node = node; }

        public int Length() => node.Count;

        public JSONObject GetJSONObject(int index) =>
            index >= 0 && index < node.Count && node[index] is JsonObject o ? new JSONObject(o) : throw new JSONException("Value at " + index + " is not a JSONObject");

        public override string ToString() => node.ToJsonString(JSONObject.Text);
    }
}
