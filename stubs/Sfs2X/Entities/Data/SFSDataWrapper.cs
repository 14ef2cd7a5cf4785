// Stand-in for Sfs2X (SmartFoxServer 2X client API): SFSDataType, SFSDataWrapper and the typed-value conversions.
using System;
using System.Globalization;
using System.Linq;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The library numbers these differently. There, BYTE_ARRAY, SHORT_ARRAY, FLOAT_ARRAY and CLASS
    /// also exist, and TEXT comes last. Here those four are absent, TEXT is 9, and each value is
    /// the index of its tag in SfsWire.Tags.
    /// </summary>
    public enum SFSDataType
    {
        NULL, BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING, TEXT,
        BOOL_ARRAY, INT_ARRAY, LONG_ARRAY, DOUBLE_ARRAY, UTF_STRING_ARRAY,
        SFS_ARRAY, SFS_OBJECT
    }

    // One typed value of an SFSObject / SFSArray.
    public class SFSDataWrapper
    {
        public SFSDataType Type { get; }
        public object Data { get; }

        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = data == null ? SFSDataType.NULL : type;
            Data = data;
        }

        public override string ToString() => "(" + Type + ") " + SfsValue.Show(Data);
    }

    // Reads a wrapper as the asked CLR type: same type as is, numerics converted, anything else is a cast error.
    internal static class SfsValue
    {
        static bool IsNumber(object o) => o is byte || o is short || o is int || o is long || o is float || o is double;

        public static T Get<T>(SFSDataWrapper w)
        {
            if (w == null || w.Data == null)
            {
                return default(T);
            }
            if (w.Data is T t)
            {
                return t;
            }
            if (IsNumber(w.Data) && IsNumber(default(T)))
            {
                return (T)Convert.ChangeType(w.Data, typeof(T), CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("SFS value of type " + w.Type + " read as " + typeof(T).Name);
        }

        public static T[] GetArray<T>(SFSDataWrapper w)
        {
            if (w == null || w.Data == null)
            {
                return null;
            }
            if (w.Data is T[] same)
            {
                return same;
            }
            if (w.Data is Array a && a.Length > 0 && IsNumber(a.GetValue(0)) && IsNumber(default(T)))
            {
                return a.Cast<object>().Select(x => (T)Convert.ChangeType(x, typeof(T), CultureInfo.InvariantCulture)).ToArray();
            }
            if (w.Data is Array empty && empty.Length == 0)
            {
                return new T[0];
            }
            throw new InvalidCastException("SFS value of type " + w.Type + " read as " + typeof(T).Name + "[]");
        }

        public static string Show(object o)
        {
            switch (o)
            {
                case null: return "null";
                case string s: return s;
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                case Array a: return "[" + string.Join(", ", a.Cast<object>().Select(Show)) + "]";
                default: return o.ToString();
            }
        }
    }
}
