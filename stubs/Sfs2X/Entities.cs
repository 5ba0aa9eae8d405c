// Stand-in for the SmartFox client library: users, rooms and buddies as the game server describes them.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class User
    {
        internal SmartFox client;
        internal Dictionary<string, object> vars = new Dictionary<string, object>();

        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public int PlayerId { get; internal set; }
        public bool IsItMe { get { return client != null && client.MySelf != null && client.MySelf.Id == Id; } }

        public UserVariable GetVariable(string name)
        {
            return vars.TryGetValue(name, out object v) ? new UserVariable { Name = name, Value = v } : null;
        }

        public bool ContainsVariable(string name) { return vars.ContainsKey(name); }
    }

    public class Room
    {
        internal Dictionary<string, object> vars = new Dictionary<string, object>();

        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public string GroupId { get; internal set; }
        public int MaxUsers { get; internal set; }
        public bool IsGame { get; internal set; }
        /// <summary>
        /// Here PlayerList is a plain list filled with every user the event's room lists. In the
        /// library, PlayerList returns only those of the room's users who are players, leaving out
        /// spectators.
        /// </summary>
        public List<User> PlayerList { get; internal set; } = new List<User>();

        public RoomVariable GetVariable(string name)
        {
            return vars.TryGetValue(name, out object v) ? new RoomVariable { Name = name, Value = v } : null;
        }

        public bool ContainsVariable(string name) { return vars.ContainsKey(name); }
    }

    public class Buddy
    {
        internal Dictionary<string, object> vars = new Dictionary<string, object>();

        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public bool IsOnline { get; internal set; }

        public BuddyVariable GetVariable(string name)
        {
            return vars.TryGetValue(name, out object v) ? new BuddyVariable { Name = name, Value = v } : null;
        }

        public bool ContainsVariable(string name) { return vars.ContainsKey(name); }
    }
}
