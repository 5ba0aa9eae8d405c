// Stand-in for the SmartFox client library: events and their names.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; private set; }
        // Missing keys read as null, as callers expect of a Hashtable.
        public IDictionary Params { get; private set; }

        public BaseEvent(string type, IDictionary args)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }
    }

    /// <summary>
    /// Holds only some of the library's event names; each one given uses the same string value as
    /// the library.
    /// </summary>
    public static class SFSEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string CONNECTION_RETRY = "connectionRetry";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PING_PONG = "pingPong";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe";
        public const string ROOM_GROUP_SUBSCRIBE_ERROR = "roomGroupSubscribeError";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string USER_ENTER_ROOM = "userEnterRoom";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string USER_COUNT_CHANGE = "userCountChange";
    }

    public static class SFSBuddyEvent
    {
        public const string BUDDY_LIST_INIT = "buddyListInit";
        public const string BUDDY_MESSAGE = "buddyMessage";
    }
}
