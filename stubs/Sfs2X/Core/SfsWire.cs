// Stand-in for Sfs2X (SmartFoxServer 2X client API): the wire format shared by this client and stubs/Server.
//
// Transport: TCP, one JSON message per line (UTF-8, terminated by '\n'): {"k": kind, "b": body}.
// body is a typed object {key: typedValue, ...}; a typed value is a 2-element array [tag, value]:
//   "n" null, "b" bool, "by" byte, "sh" short, "i" int, "l" long, "f" float, "d" double,
//   "s" utf string, "t" text, "o" object {key: typedValue}, "a" array [typedValue, ...],
//   "ba" bool[], "ia" int[], "la" long[], "da" double[], "sa" string[] (plain JSON arrays).
//   e.g. {"k":"ext","b":{"cmd":["s","GET_TIME"],"params":["o",{"date_time":["l",1700000000000]}],"room":["i",-1]}}
//
// Shapes used below:  user = o{id:i, name:s, vars:o}   room = o{id:i, name:s, group:s, isGame:b, vars:o}
//   vars = o{varName: typedValue}; in an update a Null value ("n") deletes that variable.
//
// client -> server
//   handshake   {api:s}                                  sent right after the TCP connect
//   login       {zone:s, user:s, pass:s, params:o}
//   logout      {}
//   join        {room: s name or i id, pass:s (optional), leave:i (optional, room id to leave)}
//   ext         {cmd:s, params:o, room:i (-1 = zone level)}
//   pubmsg      {msg:s, params:o, room:i (-1 = none)}
//
// server -> client                                     -> SFSEvent fired by ProcessEvents (Params keys)
//   handshake   {} (any extra keys ignored)             -> CONNECTION {success=true}
//               (TCP refused / closed before it)        -> CONNECTION {success=false, errorMessage}
//   login       {user:user, zone:s, params:o optional}  -> LOGIN {user, data (ISFSObject, empty if none), zone}
//   loginError  {errorMessage:s, errorCode:sh|i}        -> LOGIN_ERROR {errorMessage, errorCode (short)}
//   logout      {}                                      -> LOGOUT {}
//   roomJoin    {room:room}                             -> ROOM_JOIN {room}  (room becomes LastJoinedRoom)
//   roomJoinError {errorMessage:s, errorCode:sh|i}      -> ROOM_JOIN_ERROR {errorMessage, errorCode}
//   ext         {cmd:s, params:o, room:i (-1)}          -> EXTENSION_RESPONSE {cmd, params (SFSObject), sourceRoom (int)}
//   pubmsg      {sender:user, msg:s, params:o, room:i}  -> PUBLIC_MESSAGE {room, sender, message, data}
//   uservarsUpdate {user:i id, vars:o}                  -> USER_VARIABLES_UPDATE {user, changedVars (List<string>)}
//   roomvarsUpdate {room:i id, vars:o}                  -> ROOM_VARIABLES_UPDATE {room, changedVars}
//   invitation  {id:i, inviter:user, time:i seconds, params:o} -> INVITATION {invitation (Invitation)}
//   disconnect  {reason:s}  sent just before the server closes; the reason ("idle", "kick", "ban") is
//               handed on by CONNECTION_LOST {reason}. A close without it gives "unknown",
//               SmartFox.Disconnect() gives "manual".
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
    public static class SfsWire
    {
        // Indexed by SFSDataType.
        static readonly string[] Tags = { "n", "b", "by", "sh", "i", "l", "f", "d", "s", "t", "ba", "ia", "la", "da", "sa", "a", "o" };

        static readonly JsonWriterOptions Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // One message as a line of JSON (without the trailing '\n').
        public static string Encode(string kind, ISFSObject body)
        {
            return Write(w =>
            {
                w.WriteStartObject();
                w.WriteString("k", kind);
                w.WritePropertyName("b");
                WriteObjectBody(w, body ?? new SFSObject());
                w.WriteEndObject();
            });
        }

        public static (string kind, SFSObject body) Decode(string line)
        {
            using (var doc = JsonDocument.Parse(line))
            {
                var root = doc.RootElement;
                string kind = root.GetProperty("k").GetString();
                var body = root.TryGetProperty("b", out var b) && b.ValueKind == JsonValueKind.Object ? ReadObject(b) : new SFSObject();
                return (kind, body);
            }
        }

        public static string WriteObject(ISFSObject obj) => Write(w => WriteObjectBody(w, obj));
        public static string WriteArray(ISFSArray arr) => Write(w => WriteArrayBody(w, arr));

        public static SFSObject ParseObject(string json)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                return ReadObject(doc.RootElement);
            }
        }

        public static SFSArray ParseArray(string json)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                return ReadArray(doc.RootElement);
            }
        }

        static string Write(Action<Utf8JsonWriter> body)
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, Options))
            {
                body(w);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObjectBody(Utf8JsonWriter w, ISFSObject obj)
        {
            w.WriteStartObject();
            foreach (var key in obj.GetKeys())
            {
                w.WritePropertyName(key);
                WriteValue(w, obj.GetData(key));
            }
            w.WriteEndObject();
        }

        static void WriteArrayBody(Utf8JsonWriter w, ISFSArray arr)
        {
            w.WriteStartArray();
            for (int i = 0; i < arr.Size(); i++)
            {
                WriteValue(w, arr.GetWrappedElementAt(i));
            }
            w.WriteEndArray();
        }

        static void WriteValue(Utf8JsonWriter w, SFSDataWrapper v)
        {
            w.WriteStartArray();
            w.WriteStringValue(Tags[(int)v.Type]);
            switch (v.Data)
            {
                case ISFSObject o: WriteObjectBody(w, o); break;
                case ISFSArray a: WriteArrayBody(w, a); break;
                case Array arr:
                    w.WriteStartArray();
                    foreach (var e in arr)
                    {
                        WritePlain(w, e);
                    }
                    w.WriteEndArray();
                    break;
                default: WritePlain(w, v.Data); break;
            }
            w.WriteEndArray();
        }

        static void WritePlain(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case bool b: w.WriteBooleanValue(b); break;
                case byte x: w.WriteNumberValue(x); break;
                case short x: w.WriteNumberValue(x); break;
                case int x: w.WriteNumberValue(x); break;
                case long x: w.WriteNumberValue(x); break;
                case float x: w.WriteNumberValue(x); break;
                case double x: w.WriteNumberValue(x); break;
                case string s: w.WriteStringValue(s); break;
                default: throw new ArgumentException("SFS value of CLR type " + o.GetType().Name + " cannot be encoded");
            }
        }

        static SFSObject ReadObject(JsonElement e)
        {
            var obj = new SFSObject();
            foreach (var p in e.EnumerateObject())
            {
                obj.Put(p.Name, ReadValue(p.Value));
            }
            return obj;
        }

        static SFSArray ReadArray(JsonElement e)
        {
            var arr = new SFSArray();
            foreach (var x in e.EnumerateArray())
            {
                arr.Add(ReadValue(x));
            }
            return arr;
        }

        static T[] Plain<T>(JsonElement v, Func<JsonElement, T> read) => v.EnumerateArray().Select(read).ToArray();

        static SFSDataWrapper ReadValue(JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Array || e.GetArrayLength() != 2)
            {
                throw new FormatException("typed value must be [tag, value]: " + e.GetRawText());
            }
            string tag = e[0].GetString();
            int index = Array.IndexOf(Tags, tag);
            if (index < 0)
            {
                throw new FormatException("unknown type tag '" + tag + "'");
            }
            var type = (SFSDataType)index;
            var v = e[1];
            if (v.ValueKind == JsonValueKind.Null)
            {
                return new SFSDataWrapper(SFSDataType.NULL, null);
            }
            object data;
            switch (type)
            {
                case SFSDataType.BOOL: data = v.GetBoolean(); break;
                case SFSDataType.BYTE: data = v.GetByte(); break;
                case SFSDataType.SHORT: data = v.GetInt16(); break;
                case SFSDataType.INT: data = v.GetInt32(); break;
                case SFSDataType.LONG: data = v.GetInt64(); break;
                case SFSDataType.FLOAT: data = v.GetSingle(); break;
                case SFSDataType.DOUBLE: data = v.GetDouble(); break;
                case SFSDataType.UTF_STRING:
                case SFSDataType.TEXT: data = v.GetString(); break;
                case SFSDataType.BOOL_ARRAY: data = Plain(v, x => x.GetBoolean()); break;
                case SFSDataType.INT_ARRAY: data = Plain(v, x => x.GetInt32()); break;
                case SFSDataType.LONG_ARRAY: data = Plain(v, x => x.GetInt64()); break;
                case SFSDataType.DOUBLE_ARRAY: data = Plain(v, x => x.GetDouble()); break;
                case SFSDataType.UTF_STRING_ARRAY: data = Plain(v, x => x.GetString()); break;
                case SFSDataType.SFS_OBJECT: data = ReadObject(v); break;
                case SFSDataType.SFS_ARRAY: data = ReadArray(v); break;
                default: data = null; break;
            }
            return new SFSDataWrapper(type, data);
        }
    }
}
