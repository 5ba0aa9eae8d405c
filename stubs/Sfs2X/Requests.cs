// Stand-in for the SmartFox client library: the requests that the game sends. Each carries the
// game-server rule name it is answered by and its parameters as JSON (printed on send).
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal string ruleName;
        internal string json = "{}";
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            ruleName = "login";
            json = SFSObject.ToJson(new Dictionary<string, object> {
                { "userName", userName }, { "password", password }, { "zoneName", zoneName }, { "params", parameters } });
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
        {
            ruleName = extCmd;
            if (parameters != null) json = parameters.ToJson();
        }
    }

    public class PingPongRequest : BaseRequest
    {
        public PingPongRequest() { ruleName = "PingPongRequest"; }
    }
}

namespace Sfs2X.Requests.Buddylist
{
    public class InitBuddyListRequest : BaseRequest
    {
        public InitBuddyListRequest() { ruleName = "InitBuddyListRequest"; }
    }
}
