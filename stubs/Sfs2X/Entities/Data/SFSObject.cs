// Stand-in for Sfs2X (SmartFoxServer 2X client API): ISFSObject / SFSObject, a keyed map of typed values.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sfs2X.Core;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The library's ISFSObject also has byte, short and float array members and class members.
    /// This stub has none of them, so code that calls them will not compile against it.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        string[] GetKeys();
        int Size();
        void RemoveElement(string key);
        SFSDataWrapper GetData(string key);
        void Put(string key, SFSDataWrapper value);

        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        string GetText(string key);
        bool[] GetBoolArray(string key);
        int[] GetIntArray(string key);
        long[] GetLongArray(string key);
        double[] GetDoubleArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);

        void PutNull(string key);
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutShort(string key, short val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutText(string key, string val);
        void PutBoolArray(string key, bool[] val);
        void PutIntArray(string key, int[] val);
        void PutLongArray(string key, long[] val);
        void PutDoubleArray(string key, double[] val);
        void PutUtfStringArray(string key, string[] val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);

        string GetDump();
        string ToJson();
    }

    public class SFSObject : ISFSObject
    {
        readonly OrderedDictionary<string, SFSDataWrapper> map = new OrderedDictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance() => new SFSObject();

        // Parses the typed encoding written by ToJson: {"key": [tag, value], ...}.
        public static SFSObject NewFromJsonData(string json) => SfsWire.ParseObject(json);

        public bool ContainsKey(string key) => map.ContainsKey(key);
        public bool IsNull(string key) => !map.TryGetValue(key, out var w) || w.Data == null;
        public string[] GetKeys() => map.Keys.ToArray();
        public int Size() => map.Count;
        public void RemoveElement(string key) => map.Remove(key);
        public SFSDataWrapper GetData(string key) => map.TryGetValue(key, out var w) ? w : null;
        public void Put(string key, SFSDataWrapper value) => map[key] = value ?? new SFSDataWrapper(SFSDataType.NULL, null);

        T Get<T>(string key) => SfsValue.Get<T>(GetData(key));
        T[] GetArr<T>(string key) => SfsValue.GetArray<T>(GetData(key));
        void Set(string key, SFSDataType type, object val) => Put(key, new SFSDataWrapper(type, val));

        public bool GetBool(string key) => Get<bool>(key);
        public byte GetByte(string key) => Get<byte>(key);
        public short GetShort(string key) => Get<short>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public float GetFloat(string key) => Get<float>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public string GetText(string key) => Get<string>(key);
        public bool[] GetBoolArray(string key) => GetArr<bool>(key);
        public int[] GetIntArray(string key) => GetArr<int>(key);
        public long[] GetLongArray(string key) => GetArr<long>(key);
        public double[] GetDoubleArray(string key) => GetArr<double>(key);
        public string[] GetUtfStringArray(string key) => GetArr<string>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
        public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);

        public void PutNull(string key) => Set(key, SFSDataType.NULL, null);
        public void PutBool(string key, bool val) => Set(key, SFSDataType.BOOL, val);
        public void PutByte(string key, byte val) => Set(key, SFSDataType.BYTE, val);
        public void PutShort(string key, short val) => Set(key, SFSDataType.SHORT, val);
        public void PutInt(string key, int val) => Set(key, SFSDataType.INT, val);
        public void PutLong(string key, long val) => Set(key, SFSDataType.LONG, val);
        public void PutFloat(string key, float val) => Set(key, SFSDataType.FLOAT, val);
        public void PutDouble(string key, double val) => Set(key, SFSDataType.DOUBLE, val);
        public void PutUtfString(string key, string val) => Set(key, SFSDataType.UTF_STRING, val);
        public void PutText(string key, string val) => Set(key, SFSDataType.TEXT, val);
        public void PutBoolArray(string key, bool[] val) => Set(key, SFSDataType.BOOL_ARRAY, val);
        public void PutIntArray(string key, int[] val) => Set(key, SFSDataType.INT_ARRAY, val);
        public void PutLongArray(string key, long[] val) => Set(key, SFSDataType.LONG_ARRAY, val);
        public void PutDoubleArray(string key, double[] val) => Set(key, SFSDataType.DOUBLE_ARRAY, val);
        public void PutUtfStringArray(string key, string[] val) => Set(key, SFSDataType.UTF_STRING_ARRAY, val);
        public void PutSFSObject(string key, ISFSObject val) => Set(key, SFSDataType.SFS_OBJECT, val);
        public void PutSFSArray(string key, ISFSArray val) => Set(key, SFSDataType.SFS_ARRAY, val);

        public string ToJson() => SfsWire.WriteObject(this);

        public string GetDump()
        {
            var sb = new StringBuilder();
            Dump(sb, this, "");
            return sb.ToString();
        }

        public override string ToString() => GetDump();

        internal static void Dump(StringBuilder sb, object container, string indent)
        {
            IEnumerable<KeyValuePair<string, SFSDataWrapper>> items = container is SFSObject o
                ? o.map
                : ((SFSArray)container).Wrapped.Select((w, i) => new KeyValuePair<string, SFSDataWrapper>(i.ToString(), w));
            foreach (var kv in items)
            {
                var w = kv.Value;
                if (w.Data is SFSObject || w.Data is SFSArray)
                {
                    sb.Append(indent).Append('(').Append(w.Type).Append(") ").Append(kv.Key).AppendLine(":");
                    Dump(sb, w.Data, indent + "    ");
                }
                else
                {
                    sb.Append(indent).Append('(').Append(w.Type).Append(") ").Append(kv.Key).Append(": ").AppendLine(SfsValue.Show(w.Data));
                }
            }
        }
    }
}
