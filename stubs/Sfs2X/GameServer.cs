/*
 * Stand-in for the SmartFox game server (not part of the real client library). It has no game logic:
 * it answers each request that a client sends by the rules of the run, and the host can push events.
 *
 * Every request sent by a connected client is printed as one line: `[send] <rule name> <parameters
 * as JSON>`. Rule names: a LoginRequest is "login" (parameters {"userName","password","zoneName",
 * "params"}), an ExtensionRequest is its command (parameters: its params SFSObject), any other request
 * is its class name ("PingPongRequest", "InitBuddyListRequest"; parameters {}).
 *
 * Rules (LoadRules): a JSON object, rule name -> array of event specs. Each time a request with a rule
 * is sent, its events are queued in order on the sending client (dispatched by its next
 * ProcessEvents). A request with no rule gets no reply. Push queues an array of event specs (or one
 * spec) on a client at once.
 *
 * Event spec: {"type": "<SFSEvent/SFSBuddyEvent value>", "params": {...}}. Type values are the
 * constant names in camelCase: connection, connectionLost, connectionRetry, connectionResume, login,
 * loginError, extensionResponse, pingPong, roomJoin, roomGroupSubscribe, roomGroupSubscribeError,
 * roomVariablesUpdate, userVariablesUpdate, userEnterRoom, userExitRoom, userCountChange,
 * buddyListInit, buddyMessage. Params by key:
 *   "user"        -> User  from {"id":1,"name":"bob","playerId":0,"variables":{...}}
 *   "room"        -> Room  from {"id":2,"name":"r1","groupId":"g","maxUsers":9,"isGame":true,
 *                                "users":[user...],"variables":{...}}
 *   "buddy"       -> Buddy from {"id":3,"name":"ann","isOnline":true,"variables":{...}}
 *   "changedVars" -> List<string> from an array of names; when left out of a userVariablesUpdate or
 *                    roomVariablesUpdate it is the names of the variables that the event carries.
 *   any other key -> by the JSON typing rule below ("params" / "data" objects become SFSObject,
 *                    "cmd" / "message" / "reason" strings stay strings, "success" a bool ...).
 * JSON typing rule (SFSObject/SFSArray contents, variable values, other params): an object becomes
 * SFSObject, an array SFSArray, a string string, true/false bool, a number written with a fraction or
 * exponent (100.0, 1e3) double, any other number int, or long past the int range; null is null.
 * SFSObject getters of another number type convert (GetLong of an int, GetDouble of an int ...); a
 * missing key reads as 0 / false / null. A variable read through `.Value` and cast keeps the JSON type,
 * so write 100.0 where the game casts a variable to double and 100 where it casts to int.
 * A user, room or room user that the client already knows (same id) stays the same object and takes
 * the event's variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X
{
    public static class GameServer
    {
        static readonly Dictionary<string, JsonElement> rules = new Dictionary<string, JsonElement>();

        // The last client that connected (for Push).
        public static SmartFox LastClient;

        public static void LoadRules(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject()) rules[p.Name] = p.Value.Clone();
        }

        public static void Push(SmartFox client, string eventsJson)
        {
            using (JsonDocument doc = JsonDocument.Parse(eventsJson))
                Queue(client, doc.RootElement);
        }

        internal static void Receive(SmartFox client, string ruleName, string json)
        {
            Console.Out.WriteLine("[send] " + ruleName + " " + json);
            if (rules.TryGetValue(ruleName, out JsonElement events)) Queue(client, events);
        }

        static void Queue(SmartFox client, JsonElement specs)
        {
            if (specs.ValueKind != JsonValueKind.Array)
            {
                client.Enqueue(MakeEvent(client, specs));
                return;
            }
            foreach (JsonElement spec in specs.EnumerateArray()) client.Enqueue(MakeEvent(client, spec));
        }

        static BaseEvent MakeEvent(SmartFox client, JsonElement spec)
        {
            var args = new Hashtable();
            if (spec.TryGetProperty("params", out JsonElement ps))
                foreach (JsonProperty p in ps.EnumerateObject())
                {
                    switch (p.Name)
                    {
                        case "user": args[p.Name] = MakeUser(client, p.Value); break;
                        case "room": args[p.Name] = MakeRoom(client, p.Value); break;
                        case "buddy": args[p.Name] = MakeBuddy(p.Value); break;
                        case "changedVars": args[p.Name] = p.Value.EnumerateArray().Select(x => x.GetString()).ToList(); break;
                        default: args[p.Name] = SFSObject.FromJson(p.Value); break;
                    }
                }
            return new BaseEvent(spec.GetProperty("type").GetString(), args);
        }

        static object Field(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out JsonElement v) ? SFSObject.FromJson(v) : null;
        }

        static int Int(JsonElement e, string name) { return Convert.ToInt32(Field(e, name) ?? 0); }

        static Dictionary<string, object> Vars(JsonElement e)
        {
            var vars = new Dictionary<string, object>();
            if (e.TryGetProperty("variables", out JsonElement vs))
                foreach (JsonProperty p in vs.EnumerateObject()) vars[p.Name] = SFSObject.FromJson(p.Value);
            return vars;
        }

        public static User MakeUser(SmartFox client, JsonElement e)
        {
            return new User { client = client, Id = Int(e, "id"), Name = Field(e, "name") as string, PlayerId = Int(e, "playerId"), vars = Vars(e) };
        }

        static Room MakeRoom(SmartFox client, JsonElement e)
        {
            var room = new Room { Id = Int(e, "id"), Name = Field(e, "name") as string, GroupId = Field(e, "groupId") as string,
                MaxUsers = Int(e, "maxUsers"), IsGame = Field(e, "isGame") is bool g && g, vars = Vars(e) };
            if (e.TryGetProperty("users", out JsonElement users))
                foreach (JsonElement u in users.EnumerateArray()) room.PlayerList.Add(MakeUser(client, u));
            return room;
        }

        static Buddy MakeBuddy(JsonElement e)
        {
            return new Buddy { Id = Int(e, "id"), Name = Field(e, "name") as string, IsOnline = Field(e, "isOnline") is bool o && o, vars = Vars(e) };
        }
    }
}
