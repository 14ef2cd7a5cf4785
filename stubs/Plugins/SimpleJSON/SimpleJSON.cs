// Replacement for SimpleJSON (JSON.Parse, JSONNode, JSONArray, JSONClass), parsing with System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace SimpleJSON
{
    // A plain node holds a value (string, number, bool, null); a node made with new JSONNode() or
    // asked for a missing key is empty: it reads as "" / 0 and compares equal to null.
    public class JSONNode
    {
        internal string text;
        internal JsonValueKind kind = JsonValueKind.Undefined;

        public JSONNode()
        {
        }

        internal JSONNode(string text, JsonValueKind kind)
        {
            this.text = text;
            this.kind = kind;
        }

        public virtual JSONNode this[string key] => new JSONNode();
        public virtual JSONNode this[int index] => new JSONNode();

        public virtual int Count => 0;

        public virtual string Value => text ?? string.Empty;

        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;
        public float AsFloat => (float)AsDouble;
        /// <summary>
        /// Text that is not an integer falls back to the double, so "2.7" gives 2 here, whereas
        /// SimpleJSON's AsInt gives 0 when int parsing fails.
        /// </summary>
        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : (int)AsDouble;
        /// <summary>
        /// An empty node, such as one read from a missing key, gives a new array that belongs to no
        /// parent, so items added to it are lost, whereas SimpleJSON stores that array under the
        /// missing key.
        /// </summary>
        public JSONArray AsArray => this is JSONArray a ? a : (kind == JsonValueKind.Undefined ? new JSONArray() : null);

        internal bool IsEmpty => kind == JsonValueKind.Undefined && !(this is JSONArray) && !(this is JSONClass);

        public static implicit operator JSONNode(string s) => new JSONNode(s, s == null ? JsonValueKind.Null : JsonValueKind.String);
        public static implicit operator string(JSONNode n) => (object)n == null ? null : n.Value;

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null)
            {
                return (object)a == null || a.IsEmpty || a.kind == JsonValueKind.Null;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();

        public override string ToString()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, Facebook.MiniJSON.Json.WriterOptions))
                {
                    Write(writer);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal virtual void Write(Utf8JsonWriter w)
        {
            switch (kind)
            {
                case JsonValueKind.Number:
                    w.WriteRawValue(text);
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    w.WriteBooleanValue(kind == JsonValueKind.True);
                    break;
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    w.WriteNullValue();
                    break;
                default:
                    w.WriteStringValue(text ?? string.Empty);
                    break;
            }
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : new JSONNode();
        public override int Count => items.Count;
        public override string Value => string.Empty;

        public void Add(JSONNode node)
        {
            items.Add(node);
        }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (JSONNode n in items)
            {
                if ((object)n == null)
                {
                    w.WriteNullValue();
                }
                else
                {
                    n.Write(w);
                }
            }
            w.WriteEndArray();
        }
    }

    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();
        private readonly List<string> order = new List<string>();

        public override JSONNode this[string key] => key != null && members.TryGetValue(key, out JSONNode n) ? n : new JSONNode();
        public override JSONNode this[int index] => index >= 0 && index < order.Count ? members[order[index]] : new JSONNode();
        public override int Count => order.Count;
        public override string Value => string.Empty;

        public void Add(string key, JSONNode node)
        {
            // A null or empty key is stored under "" and each later one replaces the earlier,
            // whereas SimpleJSON gives each such item a new unique key.
            key = key ?? string.Empty;
            if (!members.ContainsKey(key))
            {
                order.Add(key);
            }
            members[key] = node;
        }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (string k in order)
            {
                w.WritePropertyName(k);
                JSONNode n = members[k];
                if ((object)n == null)
                {
                    w.WriteNullValue();
                }
                else
                {
                    n.Write(w);
                }
            }
            w.WriteEndObject();
        }
    }

    public static class JSON
    {
        // Empty text gives null; text that is not JSON throws, as callers catch parse errors.
        public static JSONNode Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement);
            }
        }

        private static JSONNode Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.Add(p.Name, Convert(p.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(Convert(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONNode(e.GetString(), JsonValueKind.String);
                case JsonValueKind.Number:
                    return new JSONNode(e.GetRawText(), JsonValueKind.Number);
                case JsonValueKind.True:
                    return new JSONNode("true", JsonValueKind.True);
                case JsonValueKind.False:
                    return new JSONNode("false", JsonValueKind.False);
                default:
                    return new JSONNode(null, JsonValueKind.Null);
            }
        }
    }
}
