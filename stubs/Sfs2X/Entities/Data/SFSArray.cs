// Stand-in for Sfs2X (SmartFoxServer 2X client API): ISFSArray / SFSArray, an indexed list of typed values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sfs2X.Core;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// The library's ISFSArray also has byte, short and float array members and class members. This
    /// stub has none of them, so code that calls them will not compile against it.
    /// </summary>
    public interface ISFSArray : ICollection
    {
        int Size();
        bool IsNull(int index);
        void RemoveElementAt(int index);
        object GetElementAt(int index);
        SFSDataWrapper GetWrappedElementAt(int index);
        void Add(SFSDataWrapper wrappedObject);

        void AddNull();
        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddText(string val);
        void AddBoolArray(bool[] val);
        void AddIntArray(int[] val);
        void AddLongArray(long[] val);
        void AddDoubleArray(double[] val);
        void AddUtfStringArray(string[] val);
        void AddSFSObject(ISFSObject val);
        void AddSFSArray(ISFSArray val);

        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        string GetText(int index);
        bool[] GetBoolArray(int index);
        int[] GetIntArray(int index);
        long[] GetLongArray(int index);
        double[] GetDoubleArray(int index);
        string[] GetUtfStringArray(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);

        string GetDump();
        string ToJson();
    }

    public class SFSArray : ISFSArray
    {
        readonly List<SFSDataWrapper> list = new List<SFSDataWrapper>();

        internal IEnumerable<SFSDataWrapper> Wrapped => list;

        public static SFSArray NewInstance() => new SFSArray();

        // Parses the typed encoding written by ToJson: [[tag, value], ...].
        public static SFSArray NewFromJsonData(string json) => SfsWire.ParseArray(json);

        public int Size() => list.Count;
        public int Count => list.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => list;
        public void CopyTo(Array array, int index) => list.Select(w => w.Data).ToArray().CopyTo(array, index);
        public IEnumerator GetEnumerator() => list.Select(w => w.Data).GetEnumerator();

        public bool IsNull(int index) => index < 0 || index >= list.Count || list[index].Data == null;
        public void RemoveElementAt(int index) => list.RemoveAt(index);
        public object GetElementAt(int index) => list[index].Data;
        public SFSDataWrapper GetWrappedElementAt(int index) => list[index];
        public void Add(SFSDataWrapper wrappedObject) => list.Add(wrappedObject ?? new SFSDataWrapper(SFSDataType.NULL, null));

        void Add(SFSDataType type, object val) => list.Add(new SFSDataWrapper(type, val));
        T Get<T>(int index) => SfsValue.Get<T>(list[index]);
        T[] GetArr<T>(int index) => SfsValue.GetArray<T>(list[index]);

        public void AddNull() => Add(SFSDataType.NULL, null);
        public void AddBool(bool val) => Add(SFSDataType.BOOL, val);
        public void AddByte(byte val) => Add(SFSDataType.BYTE, val);
        public void AddShort(short val) => Add(SFSDataType.SHORT, val);
        public void AddInt(int val) => Add(SFSDataType.INT, val);
        public void AddLong(long val) => Add(SFSDataType.LONG, val);
        public void AddFloat(float val) => Add(SFSDataType.FLOAT, val);
        public void AddDouble(double val) => Add(SFSDataType.DOUBLE, val);
        public void AddUtfString(string val) => Add(SFSDataType.UTF_STRING, val);
        public void AddText(string val) => Add(SFSDataType.TEXT, val);
        public void AddBoolArray(bool[] val) => Add(SFSDataType.BOOL_ARRAY, val);
        public void AddIntArray(int[] val) => Add(SFSDataType.INT_ARRAY, val);
        public void AddLongArray(long[] val) => Add(SFSDataType.LONG_ARRAY, val);
        public void AddDoubleArray(double[] val) => Add(SFSDataType.DOUBLE_ARRAY, val);
        public void AddUtfStringArray(string[] val) => Add(SFSDataType.UTF_STRING_ARRAY, val);
        public void AddSFSObject(ISFSObject val) => Add(SFSDataType.SFS_OBJECT, val);
        public void AddSFSArray(ISFSArray val) => Add(SFSDataType.SFS_ARRAY, val);

        public bool GetBool(int index) => Get<bool>(index);
        public byte GetByte(int index) => Get<byte>(index);
        public short GetShort(int index) => Get<short>(index);
        public int GetInt(int index) => Get<int>(index);
        public long GetLong(int index) => Get<long>(index);
        public float GetFloat(int index) => Get<float>(index);
        public double GetDouble(int index) => Get<double>(index);
        public string GetUtfString(int index) => Get<string>(index);
        public string GetText(int index) => Get<string>(index);
        public bool[] GetBoolArray(int index) => GetArr<bool>(index);
        public int[] GetIntArray(int index) => GetArr<int>(index);
        public long[] GetLongArray(int index) => GetArr<long>(index);
        public double[] GetDoubleArray(int index) => GetArr<double>(index);
        public string[] GetUtfStringArray(int index) => GetArr<string>(index);
        public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);
        public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index);

        public string ToJson() => SfsWire.WriteArray(this);

        public string GetDump()
        {
            var sb = new StringBuilder();
            SFSObject.Dump(sb, this, "");
            return sb.ToString();
        }

        public override string ToString() => GetDump();
    }
}
