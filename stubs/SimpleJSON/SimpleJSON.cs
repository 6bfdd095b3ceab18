// Stand-in for the SimpleJSON library, which no package registry serves: only the members that
// PlotGraph, its example and its tests call. Parsing is handed to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>
        /// Null where the node is not an array.
        /// </summary>
        public virtual JSONArray AsArray { get { return null; } }

        /// <summary>
        /// Null where the node is not an object.
        /// </summary>
        public virtual JSONObject AsObject { get { return null; } }

        /// <summary>
        /// The text of a string, number or boolean.
        /// </summary>
        public virtual string Value { get { return ""; } }

        public static JSONNode Parse(string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                return From(document.RootElement);
            }
        }

        static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Array:
                    return new JSONArray(element.EnumerateArray().Select(From).ToList());
                case JsonValueKind.Object:
                    return new JSONObject(element.EnumerateObject().ToDictionary(z => z.Name, z => From(z.Value)));
                case JsonValueKind.String:
                    return new JSONValue(element.GetString());
                default:
                    return new JSONValue(element.GetRawText());
            }
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        List<JSONNode> items;

        public JSONArray(List<JSONNode> items)
        {
            this.items = items;
        }

        public override JSONArray AsArray { get { return this; } }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class JSONObject : JSONNode
    {
        Dictionary<string, JSONNode> members;

        public JSONObject(Dictionary<string, JSONNode> members)
        {
            this.members = members;
        }

        public override JSONObject AsObject { get { return this; } }

        public JSONNode this[string key] { get { return members[key]; } }
    }

    /// <summary>
    /// A string, number, boolean or null.
    /// </summary>
    public class JSONValue : JSONNode
    {
        string text;

        public JSONValue(string text)
        {
            this.text = text;
        }

        public override string Value { get { return text; } }
    }
}
