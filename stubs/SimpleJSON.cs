// Stand-in for the SimpleJSON library: JSON.Parse and a read-only JSONNode, with the parsing
// handed to System.Text.Json. A missing key or index gives an empty node.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(JsonDocument.Parse(aJSON).RootElement);
    }

    public class JSONNode
    {
        readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public JSONNode this[string aKey] => new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement v) ? v : default);

        public JSONNode this[int aIndex] => new JSONNode(aIndex < Count && element.ValueKind == JsonValueKind.Array ? element[aIndex] : default);

        public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength()
            : element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Count() : 0;

        /// <summary>
        /// A string's text, a number's or a literal's JSON text, else "".
        /// </summary>
        public string Value => element.ValueKind == JsonValueKind.String ? element.GetString()
            : element.ValueKind == JsonValueKind.Number || element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False ? element.GetRawText() : "";

        public int AsInt => double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0;

        public bool AsBool => bool.TryParse(Value, out bool b) && b;
    }
}
