// Stand-in for Sfs2X (SmartFoxServer 2X client API): user and room variables.
using System;
using System.Globalization;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public enum VariableType { NULL, BOOL, INT, DOUBLE, STRING, OBJECT, ARRAY }

    public interface UserVariable
    {
        string Name { get; }
        VariableType Type { get; }
        object Value { get; }
        bool IsNull();
        bool GetBoolValue();
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
        ISFSArray GetSFSArrayValue();
    }

    public interface RoomVariable : UserVariable
    {
    }

    public class SFSUserVariable : UserVariable
    {
        public string Name { get; }
        public VariableType Type { get; }
        public object Value { get; }

        // The type follows the CLR value: integral up to int -> INT, long/float/double -> DOUBLE.
        public SFSUserVariable(string name, object val)
        {
            Name = name;
            switch (val)
            {
                case null: Type = VariableType.NULL; break;
                case bool b: Type = VariableType.BOOL; Value = b; break;
                case byte _:
                case short _:
                case int _: Type = VariableType.INT; Value = Convert.ToInt32(val); break;
                case long _:
                case float _:
                case double _: Type = VariableType.DOUBLE; Value = Convert.ToDouble(val); break;
                case string s: Type = VariableType.STRING; Value = s; break;
                case ISFSObject o: Type = VariableType.OBJECT; Value = o; break;
                case ISFSArray a: Type = VariableType.ARRAY; Value = a; break;
                default: throw new ArgumentException("unsupported variable value type " + val.GetType().Name);
            }
        }

        public bool IsNull() => Type == VariableType.NULL;
        public bool GetBoolValue() => Value is bool b && b;
        public int GetIntValue() => Value is int || Value is double ? Convert.ToInt32(Value) : 0;
        public double GetDoubleValue() => Value is int || Value is double ? Convert.ToDouble(Value) : 0;
        public string GetStringValue() => Value as string ?? (Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : null);
        public ISFSObject GetSFSObjectValue() => Value as ISFSObject;
        public ISFSArray GetSFSArrayValue() => Value as ISFSArray;

        public override string ToString() => "[" + GetType().Name + ": " + Name + ", type: " + Type + ", value: " + Value + "]";
    }

    public class SFSRoomVariable : SFSUserVariable, RoomVariable
    {
        public SFSRoomVariable(string name, object val) : base(name, val)
        {
        }
    }
}
