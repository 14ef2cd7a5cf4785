// Stand-in for Sfs2X (SmartFoxServer 2X client API): the requests src sends; each becomes one wire message (see Core/SfsWire.cs).
using System;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        // Wire message kind and body, built when SmartFox.Send runs.
        string Kind { get; }
        ISFSObject GetBody(SmartFox sfs);
    }

    public class ExtensionRequest : IRequest
    {
        readonly string cmd;
        readonly ISFSObject parameters;
        readonly Room room;

        /// <summary>
        /// useUDP is ignored, so every request goes over TCP; in the SmartFoxServer client, true
        /// sends the extension request over UDP.
        /// </summary>
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false)
        {
            if (string.IsNullOrEmpty(extCmd))
            {
                throw new ArgumentException("ExtensionRequest needs a command name");
            }
            cmd = extCmd;
            this.parameters = parameters ?? new SFSObject();
            this.room = room;
        }

        public ExtensionRequest(string extCmd) : this(extCmd, null)
        {
        }

        public string Kind => "ext";

        public ISFSObject GetBody(SmartFox sfs)
        {
            var b = new SFSObject();
            b.PutUtfString("cmd", cmd);
            b.PutSFSObject("params", parameters);
            b.PutInt("room", room != null ? room.Id : -1);
            return b;
        }
    }

    public class LoginRequest : IRequest
    {
        readonly string userName, password, zoneName;
        readonly ISFSObject parameters;

        public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null)
        {
            this.userName = userName ?? "";
            this.password = password ?? "";
            this.zoneName = zoneName;
            this.parameters = parameters ?? new SFSObject();
        }

        public string Kind => "login";

        public ISFSObject GetBody(SmartFox sfs)
        {
            var b = new SFSObject();
            // Without a zone name the one from the ConfigData given to Connect is used.
            b.PutUtfString("zone", zoneName ?? sfs.Config?.Zone ?? "");
            b.PutUtfString("user", userName);
            b.PutUtfString("pass", password);
            b.PutSFSObject("params", parameters);
            return b;
        }
    }

    public class LogoutRequest : IRequest
    {
        public string Kind => "logout";
        public ISFSObject GetBody(SmartFox sfs) => new SFSObject();
    }

    public class JoinRoomRequest : IRequest
    {
        readonly object id;
        readonly string pass;
        readonly int? roomIdToLeave;

        // id is a room name (string) or a room id (int).
        public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpectator = false)
        {
            if (!(id is string) && !(id is int))
            {
                throw new ArgumentException("JoinRoomRequest needs a room name or id");
            }
            this.id = id;
            this.pass = pass;
            this.roomIdToLeave = roomIdToLeave;
        }

        public string Kind => "join";

        public ISFSObject GetBody(SmartFox sfs)
        {
            var b = new SFSObject();
            if (id is string name)
            {
                b.PutUtfString("room", name);
            }
            else
            {
                b.PutInt("room", (int)id);
            }
            if (!string.IsNullOrEmpty(pass))
            {
                b.PutUtfString("pass", pass);
            }
            if (roomIdToLeave.HasValue)
            {
                b.PutInt("leave", roomIdToLeave.Value);
            }
            return b;
        }
    }

    public class PublicMessageRequest : IRequest
    {
        readonly string message;
        readonly ISFSObject parameters;
        readonly Room targetRoom;

        public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null)
        {
            this.message = message ?? "";
            this.parameters = parameters ?? new SFSObject();
            this.targetRoom = targetRoom;
        }

        public string Kind => "pubmsg";

        public ISFSObject GetBody(SmartFox sfs)
        {
            // Goes to the given room, else to the last joined one.
            var room = targetRoom ?? sfs.LastJoinedRoom;
            var b = new SFSObject();
            b.PutUtfString("msg", message);
            b.PutSFSObject("params", parameters);
            b.PutInt("room", room != null ? room.Id : -1);
            return b;
        }
    }
}
