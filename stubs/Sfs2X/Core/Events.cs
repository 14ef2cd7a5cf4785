// Stand-in for Sfs2X (SmartFoxServer 2X client API): BaseEvent, SFSEvent names and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; }
        // A missing key reads as null, as with a Hashtable.
        public IDictionary Params { get; }
        public object Target { get; set; }

        public BaseEvent(string type, IDictionary args)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }

        public BaseEvent(string type) : this(type, null)
        {
        }

        public override string ToString() => "[" + Type + "]";
    }

    /// <summary>
    /// Only these twelve event names exist here; the library's SFSEvent defines many more.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PUBLIC_MESSAGE = "publicMessage";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string INVITATION = "invitation";

        public SFSEvent(string type, IDictionary args) : base(type, args)
        {
        }

        public SFSEvent(string type) : base(type, null)
        {
        }
    }
}
