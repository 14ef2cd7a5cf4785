// Stand-in for UnityEngine (engine): JsonUtility with Unity's rules (public and [SerializeField] fields, no properties, no top-level arrays), on System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || obj is string || obj is IEnumerable || t.IsEnum) return "{}";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, t, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static bool IsSerializableStruct(Type t) =>
            t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static bool CanSerialize(Type t, bool inCollection = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || Serial.IsUnityObject(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (Serial.IsSerializableClass(t) || IsSerializableStruct(t)) return true;
            if (inCollection) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), true);
            if (Serial.IsList(t)) return CanSerialize(t.GetGenericArguments()[0], true);
            return false;
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Serial.SerializedFields(t))
            {
                if (!CanSerialize(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v, Inv);
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0);
                else if (t == typeof(float)) w.WriteNumberValue((float)v);
                else w.WriteNumberValue(d);
            }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v, Inv));
            else if (Serial.IsUnityObject(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || Serial.IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null && depth <= MaxDepth)
                    foreach (var item in (IEnumerable)v) WriteValue(w, item, et, depth + 1);
                w.WriteEndArray();
            }
            else if (depth > MaxDepth)
            {
                w.WriteStartObject();
                w.WriteEndObject();
            }
            else WriteObject(w, v ?? Serial.NewInstance(t), t, depth);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (Serial.IsUnityObject(type)) throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || typeof(IEnumerable).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("JSON must represent an object type.");
            object obj = Serial.NewInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadInto(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
            }
        }

        static void ReadInto(JsonElement el, object target, Type t, int depth)
        {
            foreach (var f in Serial.SerializedFields(t))
            {
                if (!CanSerialize(f.FieldType) || !el.TryGetProperty(f.Name, out var v)) continue;
                if (TryConvert(v, f.FieldType, f.GetValue(target), depth + 1, out object result)) f.SetValue(target, result);
            }
        }

        // Lenient where Unity's parser is: numbers given as strings and the other way round.
        static bool TryConvert(JsonElement v, Type t, object current, int depth, out object result)
        {
            result = null;
            var kind = v.ValueKind;
            if (t == typeof(string))
            {
                if (kind == JsonValueKind.String) result = v.GetString();
                else if (kind == JsonValueKind.Number || kind == JsonValueKind.True || kind == JsonValueKind.False) result = v.GetRawText();
                return result != null;
            }
            if (t == typeof(bool))
            {
                if (kind == JsonValueKind.True || kind == JsonValueKind.False) result = kind == JsonValueKind.True;
                else if (kind == JsonValueKind.Number) result = v.GetDouble() != 0;
                else if (kind == JsonValueKind.String && bool.TryParse(v.GetString(), out bool b)) result = b;
                return result != null;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                double d;
                if (kind == JsonValueKind.Number) d = v.GetDouble();
                else if (kind == JsonValueKind.True || kind == JsonValueKind.False) d = kind == JsonValueKind.True ? 1 : 0;
                else if (kind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, Inv, out d)) { }
                else if (kind == JsonValueKind.String && t.IsEnum && Enum.TryParse(t, v.GetString(), true, out object e)) { result = e; return true; }
                else if (kind == JsonValueKind.String && t == typeof(char) && v.GetString().Length > 0) { result = v.GetString()[0]; return true; }
                else return false;
                if (t == typeof(float)) result = (float)d;
                else if (t == typeof(double)) result = d;
                else if (kind == JsonValueKind.Number && t == typeof(long) && v.TryGetInt64(out long l)) result = l;
                else if (kind == JsonValueKind.Number && t == typeof(ulong) && v.TryGetUInt64(out ulong ul)) result = ul;
                else if (t.IsEnum) result = Enum.ToObject(t, (long)d);
                else result = UncheckedCast(unchecked((long)Math.Truncate(d)), t);
                return result != null;
            }
            if (Serial.IsUnityObject(t)) return false;
            if (t.IsArray || Serial.IsList(t))
            {
                if (kind != JsonValueKind.Array) return false;
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (var item in v.EnumerateArray())
                {
                    object cur = et.IsValueType ? Activator.CreateInstance(et) : null;
                    if (et == typeof(string)) cur = "";
                    if (TryConvert(item, et, null, depth + 1, out object r)) cur = r;
                    else if (cur == null && (Serial.IsSerializableClass(et))) cur = Serial.NewInstance(et);
                    arr.SetValue(cur, i++);
                }
                if (t.IsArray) { result = arr; return true; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in arr) list.Add(item);
                result = list;
                return true;
            }
            if (kind != JsonValueKind.Object || depth > MaxDepth) return false;
            object inst = current ?? Serial.NewInstance(t);
            ReadInto(v, inst, t, depth);
            result = inst;
            return true;
        }

        static object UncheckedCast(long n, Type t)
        {
            unchecked
            {
                if (t == typeof(int)) return (int)n;
                if (t == typeof(short)) return (short)n;
                if (t == typeof(byte)) return (byte)n;
                if (t == typeof(sbyte)) return (sbyte)n;
                if (t == typeof(ushort)) return (ushort)n;
                if (t == typeof(uint)) return (uint)n;
                if (t == typeof(ulong)) return (ulong)n;
                if (t == typeof(char)) return (char)n;
                return n;
            }
        }
    }
}
