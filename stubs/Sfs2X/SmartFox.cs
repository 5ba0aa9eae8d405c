// Stand-in for the SmartFox client library: the client. It talks only to the game-server stand-in
// (GameServer.cs) on this machine. Events queue and reach listeners only in ProcessEvents; the client
// keeps MySelf, LastJoinedRoom, room users and variables up to date from the events it dispatches.
// The host calls SmartFox.AdvanceTime(Time.deltaTime) every frame to drive the lag monitor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        static readonly List<SmartFox> lagMonitored = new List<SmartFox>();

        readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        float lagInterval, lagTime;

        /// <summary>
        /// Stored but never read: events here always wait for ProcessEvents, whereas the real
        /// client with ThreadSafeMode off dispatches them as soon as they arrive.
        /// </summary>
        public bool ThreadSafeMode { get; set; }
        public bool IsConnected { get; private set; }
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; private set; }

        public void Connect(ConfigData cfg)
        {
            bool ok = (cfg.Host == "127.0.0.1" || cfg.Host == "localhost") && cfg.Port == 9933;
            if (ok) GameServer.LastClient = this;
            Enqueue(new BaseEvent(SFSEvent.CONNECTION, new Hashtable { { "success", ok } }));
        }

        public void Disconnect()
        {
            IsConnected = false;
            Enqueue(new BaseEvent(SFSEvent.CONNECTION_LOST, new Hashtable { { "reason", ClientDisconnectionReason.MANUAL } }));
        }

        public void Send(BaseRequest request)
        {
            if (IsConnected) GameServer.Receive(this, request.ruleName, request.json);
        }

        // Queues PING_PONG (lagValue 0) every interval seconds of game time while connected.
        public void EnableLagMonitor(bool enabled, int interval)
        {
            lagMonitored.Remove(this);
            lagInterval = interval;
            lagTime = 0;
            if (enabled && interval > 0) lagMonitored.Add(this);
        }

        // Not in the real client: the host calls this every frame with the frame's game time.
        public static void AdvanceTime(float seconds)
        {
            foreach (SmartFox sfs in lagMonitored.ToList())
            {
                if (!sfs.IsConnected) continue;
                sfs.lagTime += seconds;
                while (sfs.lagTime >= sfs.lagInterval)
                {
                    sfs.lagTime -= sfs.lagInterval;
                    // The lag value is always 0 and the interval counts game time fed through
                    // AdvanceTime, unlike the real client, which measures the round trip to the
                    // server.
                    sfs.Enqueue(new BaseEvent(SFSEvent.PING_PONG, new Hashtable { { "lagValue", 0 } }));
                }
            }
        }

        public void AddEventListener(string type, EventListenerDelegate listener)
        {
            if (!listeners.ContainsKey(type)) listeners[type] = new List<EventListenerDelegate>();
            listeners[type].Add(listener);
        }

        public void RemoveEventListener(string type, EventListenerDelegate listener)
        {
            if (listeners.ContainsKey(type)) listeners[type].Remove(listener);
        }

        public void RemoveAllEventListeners() { listeners.Clear(); }

        internal void Enqueue(BaseEvent evt) { queue.Enqueue(evt); }

        // Dispatches the events queued before this call; replies to requests sent by the listeners
        // wait for the next call.
        public void ProcessEvents()
        {
            for (int n = queue.Count; n > 0 && queue.Count > 0; n--)
            {
                BaseEvent evt = queue.Dequeue();
                Apply(evt);
                if (listeners.TryGetValue(evt.Type, out List<EventListenerDelegate> list))
                    foreach (EventListenerDelegate listener in list.ToList()) listener(evt);
            }
        }

        User FindUser(int id)
        {
            if (MySelf != null && MySelf.Id == id) return MySelf;
            return LastJoinedRoom == null ? null : LastJoinedRoom.PlayerList.Find(u => u.Id == id);
        }

        static void Merge(Dictionary<string, object> into, Dictionary<string, object> from)
        {
            foreach (var kv in from) into[kv.Key] = kv.Value;
        }

        void Apply(BaseEvent evt)
        {
            IDictionary p = evt.Params;
            User user = p["user"] as User;
            Room room = p["room"] as Room;
            if (evt.Type == SFSEvent.USER_VARIABLES_UPDATE && user != null && p["changedVars"] == null)
                p["changedVars"] = user.vars.Keys.ToList();
            if (evt.Type == SFSEvent.ROOM_VARIABLES_UPDATE && room != null && p["changedVars"] == null)
                p["changedVars"] = room.vars.Keys.ToList();
            // A user or room the client already knows stays the same object; its variables are updated.
            User known = user == null || evt.Type == SFSEvent.LOGIN ? null : FindUser(user.Id);
            if (known != null && known != user)
            {
                Merge(known.vars, user.vars);
                p["user"] = user = known;
            }
            if (room != null && LastJoinedRoom != null && room.Id == LastJoinedRoom.Id && evt.Type != SFSEvent.ROOM_JOIN)
            {
                Merge(LastJoinedRoom.vars, room.vars);
                p["room"] = room = LastJoinedRoom;
            }
            Room target = room ?? LastJoinedRoom;
            switch (evt.Type)
            {
                case SFSEvent.CONNECTION:
                    IsConnected = p["success"] is bool ok && ok;
                    break;
                case SFSEvent.CONNECTION_LOST:
                    IsConnected = false;
                    break;
                case SFSEvent.LOGIN:
                    if (user != null) MySelf = user;
                    break;
                case SFSEvent.ROOM_JOIN:
                    if (room == null) break;
                    LastJoinedRoom = room;
                    int me = MySelf == null ? -1 : room.PlayerList.FindIndex(u => u.Id == MySelf.Id);
                    if (me >= 0)
                    {
                        Merge(MySelf.vars, room.PlayerList[me].vars);
                        MySelf.PlayerId = room.PlayerList[me].PlayerId;
                        room.PlayerList[me] = MySelf;
                    }
                    break;
                case SFSEvent.USER_ENTER_ROOM:
                    if (user == null || target == null) break;
                    target.PlayerList.RemoveAll(u => u.Id == user.Id);
                    target.PlayerList.Add(user);
                    break;
                case SFSEvent.USER_EXIT_ROOM:
                    if (user != null && target != null) target.PlayerList.RemoveAll(u => u.Id == user.Id);
                    break;
            }
        }
    }
}
