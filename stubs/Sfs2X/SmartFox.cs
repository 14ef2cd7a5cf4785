// Stand-in for Sfs2X (SmartFoxServer 2X client API): SmartFox, the client connection (TCP, one JSON message a line; see Core/SfsWire.cs).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    /// <summary>
    /// Unlike the library client, which speaks the SmartFoxServer binary protocol and handles the
    /// full set of server events, this one applies only the message kinds listed in Handle. Any
    /// other kind is logged and dropped, so events such as users entering or leaving rooms are
    /// never raised.
    /// </summary>
    public class SmartFox
    {
        readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        // Messages read by the socket thread, handled (state + event) by ProcessEvents on the caller's thread.
        readonly ConcurrentQueue<(string kind, SFSObject body)> inbox = new ConcurrentQueue<(string kind, SFSObject body)>();
        readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        readonly object clientLock = new object();
        readonly object writeLock = new object();
        TcpClient client;
        volatile bool connected, connecting, manualClose;

        public SmartFox() : this(false)
        {
        }

        public SmartFox(bool debug)
        {
            Debug = debug;
        }

        public bool Debug { get; set; }
        // true: events wait for ProcessEvents; false: they are handled on the socket thread as they arrive.
        public bool ThreadSafeMode { get; set; } = true;
        public bool IsConnected => connected;
        public bool IsConnecting => connecting;
        public ConfigData Config { get; private set; }
        public string CurrentZone { get; private set; }
        public User MySelf { get; set; }
        public Room LastJoinedRoom { get; set; }
        public List<Room> JoinedRooms => rooms.Values.Where(r => r.IsJoined).ToList();

        public Room GetRoomById(int id) => rooms.TryGetValue(id, out var r) ? r : null;
        public Room GetRoomByName(string name) => rooms.Values.FirstOrDefault(r => r.Name == name);

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out var list))
                {
                    listeners[eventType] = list = new List<EventListenerDelegate>();
                }
                list.Add(listener);
            }
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(eventType, out var list))
                {
                    int i = list.LastIndexOf(listener);
                    if (i >= 0)
                    {
                        list.RemoveAt(i);
                    }
                }
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners)
            {
                listeners.Clear();
            }
        }

        public void Connect(ConfigData cfg)
        {
            Config = cfg;
            Debug |= cfg.Debug;
            Connect(cfg.Host, cfg.Port);
        }

        // Returns at once; CONNECTION (success true/false) follows through ProcessEvents.
        public void Connect(string host, int port)
        {
            if (connected || connecting)
            {
                Log("Connect ignored: already connected or connecting", true);
                return;
            }
            Config = Config ?? new ConfigData();
            Config.Host = host;
            Config.Port = port;
            var c = new TcpClient { NoDelay = true };
            lock (clientLock)
            {
                client = c;
            }
            connecting = true;
            manualClose = false;
            new Thread(() => Run(c, host, port)) { IsBackground = true, Name = "Sfs2X socket" }.Start();
        }

        // CONNECTION_LOST with reason "manual" follows through ProcessEvents.
        public void Disconnect()
        {
            TcpClient c;
            lock (clientLock)
            {
                c = client;
            }
            if (c == null || (!connected && !connecting))
            {
                return;
            }
            manualClose = true;
            connected = false;
            Close(c);
        }

        public void Send(IRequest request)
        {
            TcpClient c;
            lock (clientLock)
            {
                c = client;
            }
            if (c == null || !connected)
            {
                Log("not connected, request '" + request.Kind + "' dropped", true);
                return;
            }
            Write(c, request.Kind, request.GetBody(this));
        }

        public void ProcessEvents()
        {
            int n = inbox.Count;
            while (n-- > 0 && inbox.TryDequeue(out var m))
            {
                Handle(m.kind, m.body);
            }
        }

        // The one place the engine is told that socket data is waiting.
        static void Wake() => UnityEngine.EngineHost.NotifyIo();

        void Log(string msg, bool always = false)
        {
            if (always || Debug)
            {
                Console.WriteLine("[Sfs2X] " + msg);
            }
        }

        static void Close(TcpClient c)
        {
            try
            {
                c.Client?.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            c.Close();
        }

        void Write(TcpClient c, string kind, ISFSObject body)
        {
            string line = SfsWire.Encode(kind, body);
            Log(">> " + line);
            var bytes = Encoding.UTF8.GetBytes(line + "\n");
            lock (writeLock)
            {
                try
                {
                    c.GetStream().Write(bytes, 0, bytes.Length);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    Log("send failed: " + e.Message);
                }
            }
        }

        // Socket thread: connect, handshake, then read lines until the socket closes.
        void Run(TcpClient c, string host, int port)
        {
            bool handshaken = false;
            string error = null, reason = null;
            try
            {
                c.Connect(host, port);
                var hello = new SFSObject();
                hello.PutUtfString("api", "sfs2x-standin");
                Write(c, "handshake", hello);
                var reader = new StreamReader(c.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    Log("<< " + line);
                    (string kind, SFSObject body) m;
                    try
                    {
                        m = SfsWire.Decode(line);
                    }
                    catch (Exception e)
                    {
                        Log("bad message skipped (" + e.Message + "): " + line, true);
                        continue;
                    }
                    if (m.kind == "handshake" && !handshaken)
                    {
                        handshaken = true;
                        connecting = false;
                        connected = true;
                        Post(c, "$connect", m.body);
                    }
                    else if (m.kind == "disconnect")
                    {
                        reason = m.body.GetUtfString("reason");
                    }
                    else
                    {
                        Post(c, m.kind, m.body);
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                error = e.Message;
            }
            Close(c);
            var info = new SFSObject();
            if (handshaken)
            {
                connected = false;
                info.PutUtfString("reason", manualClose ? "manual" : reason ?? "unknown");
                Post(c, "$lost", info);
            }
            else
            {
                connecting = false;
                info.PutUtfString("errorMessage", error ?? "connection closed before the handshake");
                Post(c, "$fail", info);
            }
        }

        void Post(TcpClient c, string kind, SFSObject body)
        {
            lock (clientLock)
            {
                if (c != client)
                {
                    return; // from a connection replaced by a later Connect
                }
            }
            if (ThreadSafeMode)
            {
                inbox.Enqueue((kind, body));
                Wake();
            }
            else
            {
                Handle(kind, body);
            }
        }

        // Applies one server message to the client state and fires its event (see Core/SfsWire.cs).
        void Handle(string kind, SFSObject b)
        {
            var p = new Hashtable();
            switch (kind)
            {
                case "$connect":
                    p["success"] = true;
                    Dispatch(SFSEvent.CONNECTION, p);
                    break;
                case "$fail":
                    p["success"] = false;
                    p["errorMessage"] = b.GetUtfString("errorMessage");
                    Dispatch(SFSEvent.CONNECTION, p);
                    break;
                case "$lost":
                    ClearSession();
                    p["reason"] = b.GetUtfString("reason");
                    Dispatch(SFSEvent.CONNECTION_LOST, p);
                    break;
                case "login":
                    ClearSession();
                    MySelf = ReadUser(b.GetSFSObject("user"), true);
                    CurrentZone = b.GetUtfString("zone") ?? Config?.Zone;
                    p["user"] = MySelf;
                    p["data"] = b.GetSFSObject("params") ?? new SFSObject();
                    p["zone"] = CurrentZone;
                    Dispatch(SFSEvent.LOGIN, p);
                    break;
                case "loginError":
                case "roomJoinError":
                    p["errorMessage"] = b.GetUtfString("errorMessage") ?? "";
                    p["errorCode"] = b.GetShort("errorCode");
                    Dispatch(kind == "loginError" ? SFSEvent.LOGIN_ERROR : SFSEvent.ROOM_JOIN_ERROR, p);
                    break;
                case "logout":
                    p["zoneName"] = CurrentZone;
                    ClearSession();
                    Dispatch(SFSEvent.LOGOUT, p);
                    break;
                case "roomJoin":
                    var room = ReadRoom(b.GetSFSObject("room"));
                    room.IsJoined = true;
                    LastJoinedRoom = room;
                    p["room"] = room;
                    Dispatch(SFSEvent.ROOM_JOIN, p);
                    break;
                case "ext":
                    p["cmd"] = b.GetUtfString("cmd");
                    p["params"] = b.GetSFSObject("params") ?? new SFSObject();
                    p["sourceRoom"] = b.ContainsKey("room") ? b.GetInt("room") : -1;
                    Dispatch(SFSEvent.EXTENSION_RESPONSE, p);
                    break;
                case "pubmsg":
                    p["sender"] = ReadUser(b.GetSFSObject("sender"), false);
                    p["message"] = b.GetUtfString("msg");
                    p["data"] = b.GetSFSObject("params") ?? new SFSObject();
                    p["room"] = GetRoomById(b.GetInt("room"));
                    Dispatch(SFSEvent.PUBLIC_MESSAGE, p);
                    break;
                case "uservarsUpdate":
                    if (users.TryGetValue(b.GetInt("user"), out var user))
                    {
                        p["user"] = user;
                        p["changedVars"] = ApplyVars(b.GetSFSObject("vars"), (k, v) => user.SetVariable(new SFSUserVariable(k, v)));
                        Dispatch(SFSEvent.USER_VARIABLES_UPDATE, p);
                    }
                    break;
                case "roomvarsUpdate":
                    var r = GetRoomById(b.GetInt("room"));
                    if (r != null)
                    {
                        p["room"] = r;
                        p["changedVars"] = ApplyVars(b.GetSFSObject("vars"), (k, v) => r.SetVariable(new SFSRoomVariable(k, v)));
                        Dispatch(SFSEvent.ROOM_VARIABLES_UPDATE, p);
                    }
                    break;
                case "invitation":
                    p["invitation"] = new Sfs2X.Entities.Invitation.SFSInvitation(b.GetInt("id"), ReadUser(b.GetSFSObject("inviter"), false),
                        MySelf, b.GetInt("time"), b.GetSFSObject("params"));
                    Dispatch(SFSEvent.INVITATION, p);
                    break;
                default:
                    Log("unknown message kind '" + kind + "' ignored", true);
                    break;
            }
        }

        // Listeners see a copy of the list, so they may add or remove listeners while running.
        void Dispatch(string type, Hashtable p)
        {
            EventListenerDelegate[] targets;
            lock (listeners)
            {
                if (!listeners.TryGetValue(type, out var list) || list.Count == 0)
                {
                    return;
                }
                targets = list.ToArray();
            }
            var evt = new SFSEvent(type, p) { Target = this };
            foreach (var d in targets)
            {
                d(evt);
            }
        }

        void ClearSession()
        {
            MySelf = null;
            LastJoinedRoom = null;
            CurrentZone = null;
            rooms.Clear();
            users.Clear();
        }

        static List<string> ApplyVars(ISFSObject vars, Action<string, object> set)
        {
            var changed = new List<string>();
            foreach (var k in vars?.GetKeys() ?? new string[0])
            {
                set(k, vars.GetData(k).Data);
                changed.Add(k);
            }
            return changed;
        }

        // user = {id, name, vars}; a known id keeps its User object and gets the new variables.
        User ReadUser(ISFSObject o, bool isMe)
        {
            if (o == null)
            {
                return null;
            }
            int id = o.GetInt("id");
            if (!users.TryGetValue(id, out var u))
            {
                users[id] = u = new SFSUser(id, o.GetUtfString("name"), isMe || (MySelf != null && MySelf.Id == id));
            }
            ApplyVars(o.GetSFSObject("vars"), (k, v) => u.SetVariable(new SFSUserVariable(k, v)));
            return u;
        }

        // room = {id, name, group, isGame, vars}
        Room ReadRoom(ISFSObject o)
        {
            var room = new SFSRoom(o.GetInt("id"), o.GetUtfString("name"), o.GetUtfString("group") ?? "default", o.GetBool("isGame"));
            ApplyVars(o.GetSFSObject("vars"), (k, v) => room.SetVariable(new SFSRoomVariable(k, v)));
            rooms[room.Id] = room;
            return room;
        }
    }
}
