// Stand-in for the SimpleJSON library: it hands the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Parse(text);
        }
    }

    // Wraps one JSON value. A missing key or index gives an empty node (Undefined), never null,
    // so lookups can be chained without checks.
    public class JSONNode
    {
        protected readonly JsonElement _element;

        public JSONNode() { }

        public JSONNode(JsonElement element)
        {
            _element = element;
        }

        // Malformed text throws System.Text.Json.JsonException.
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                if (_element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out child))
                    return new JSONNode(child);
                return new JSONNode();
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (_element.ValueKind == JsonValueKind.Array && index >= 0 && index < _element.GetArrayLength())
                    return new JSONNode(_element[index]);
                return new JSONNode();
            }
        }

        // A string's text, a number's or bool's raw text, "null" for a JSON null, and "" for a
        // missing value, an object or an array.
        public string Value
        {
            get
            {
                switch (_element.ValueKind)
                {
                    case JsonValueKind.String: return _element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False: return _element.GetRawText();
                    case JsonValueKind.Null: return "null";
                    default: return "";
                }
            }
        }

        // true for JSON true or the string "true" (any case); otherwise false.
        public bool AsBool
        {
            get
            {
                bool result;
                return bool.TryParse(Value, out result) && result;
            }
        }

        // A number or numeric string, cut to an int; 0 if it cannot be read.
        public int AsInt
        {
            get
            {
                double result;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    return (int)result;
                return 0;
            }
        }

        // The same value seen as an array; a value that is not an array gives an empty one.
        public JSONArray AsArray
        {
            get { return new JSONArray(_element); }
        }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray(JsonElement element) : base(element) { }

        public int Count
        {
            get { return _element.ValueKind == JsonValueKind.Array ? _element.GetArrayLength() : 0; }
        }

        public IEnumerable<JSONNode> Children
        {
            get
            {
                for (int i = 0; i < Count; i++)
                    yield return this[i];
            }
        }
    }
}
