// Stand-in for the Play Games real-time multiplayer service: a quick game joins a relay on
// loopback port PLAY_GAMES_PORT (default 5090). The first player listens and relays; the others
// connect. The room connects once enough players have joined; messages go to one participant or
// to all. Listener calls arrive on the game's main thread (at the start of a frame).
// Wire frames (BinaryWriter): Hello/Room/Left = kind byte, field count, strings;
// Message = kind byte, from, to ("" for all), reliable, byte count, bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class RealTimeMultiplayer
    {
        public const byte Hello = 0, Room = 1, Message = 2, Left = 3;

        // One quick game's room; its threads only ever touch their own room, so a room left
        // behind cannot reach the next one's listener.
        sealed class RoomState
        {
            public readonly object Gate = new object();
            public RealTimeMultiplayerListener Listener;
            public TcpListener Server;
            public readonly Dictionary<string, BinaryWriter> Peers = new Dictionary<string, BinaryWriter>();
            public readonly List<TcpClient> Sockets = new List<TcpClient>();
            public readonly List<Participant> Participants = new List<Participant>();
            public Participant Self;
            public int Needed;
            public volatile bool Connected, Closed;

            public void Post(Action<RealTimeMultiplayerListener> call)
            {
                RealTimeMultiplayerListener l = Listener;
                Engine.MainThread.Enqueue(() => { if (l != null) call(l); });
            }
        }

        RoomState room;

        static int Port { get { return int.TryParse(Environment.GetEnvironmentVariable("PLAY_GAMES_PORT"), out int p) ? p : 5090; } }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            LeaveRoom();
            var r = room = new RoomState { Listener = listener, Needed = (int)minOpponents + 1 };
            var me = new Player { PlayerId = PlayGamesPlatform.Instance.GetUserId(), userName = PlayGamesPlatform.Instance.GetUserDisplayName() };
            try
            {
                r.Server = new TcpListener(IPAddress.Loopback, Port);
                r.Server.Start();
            }
            catch (SocketException)
            {
                r.Server = null;
            }
            if (r.Server != null)
            {
                r.Self = new Participant { ParticipantId = "p_1", DisplayName = me.userName, Player = me };
                r.Participants.Add(r.Self);
                new Thread(() => AcceptLoop(r)) { IsBackground = true }.Start();
                return;
            }
            var client = new TcpClient();
            try { client.Connect(IPAddress.Loopback, Port); }
            catch (SocketException) { r.Post(l => l.OnRoomConnected(false)); return; }
            var writer = new BinaryWriter(client.GetStream());
            lock (r.Gate) { r.Sockets.Add(client); r.Peers["relay"] = writer; Try(() => Write(writer, Hello, me.PlayerId, me.userName)); }
            new Thread(() => ReadLoop(r, client, null)) { IsBackground = true }.Start();
        }

        static void AcceptLoop(RoomState r)
        {
            try
            {
                while (!r.Closed)
                {
                    TcpClient client = r.Server.AcceptTcpClient();
                    lock (r.Gate) r.Sockets.Add(client);
                    new Thread(() => ReadLoop(r, client, new BinaryWriter(client.GetStream()))) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        static void Write(BinaryWriter w, byte kind, params string[] fields)
        {
            w.Write(kind);
            w.Write(fields.Length);
            foreach (string f in fields) w.Write(f ?? "");
            w.Flush();
        }

        static void WriteMessage(BinaryWriter w, string from, string to, bool reliable, byte[] data)
        {
            w.Write(Message);
            w.Write(from); w.Write(to); w.Write(reliable);
            w.Write(data.Length); w.Write(data);
            w.Flush();
        }

        // One connection: as the relay, a joining player; as a player, the relay.
        static void ReadLoop(RoomState r, TcpClient client, BinaryWriter toClient)
        {
            string peerId = null;
            try
            {
                var reader = new BinaryReader(client.GetStream());
                while (true)
                {
                    byte kind = reader.ReadByte();
                    if (kind == Message)
                    {
                        string from = reader.ReadString(), to = reader.ReadString();
                        bool reliable = reader.ReadBoolean();
                        byte[] data = reader.ReadBytes(reader.ReadInt32());
                        Route(r, from, to, reliable, data);
                        continue;
                    }
                    int n = reader.ReadInt32();
                    var fields = new string[n];
                    for (int i = 0; i < n; i++) fields[i] = reader.ReadString();
                    if (kind == Hello) peerId = Joined(r, fields[0], fields[1], toClient);
                    else if (kind == Room) Connected(r, fields);
                    else if (kind == Left) PeerLeft(r, fields[0]);
                }
            }
            catch (Exception)
            {
                if (r.Closed) return;
                if (toClient == null) PeerLeft(r, r.Participants.Where(p => p != r.Self).Select(p => p.ParticipantId).ToArray());
                else if (peerId != null) { PeerLeft(r, peerId); lock (r.Gate) foreach (BinaryWriter w in r.Peers.Values) Try(() => Write(w, Left, peerId)); }
            }
        }

        // The relay takes a new player; when enough have joined, everyone is told the room.
        static string Joined(RoomState r, string playerId, string name, BinaryWriter writer)
        {
            lock (r.Gate)
            {
                if (r.Connected || r.Closed) { writer.BaseStream.Close(); return null; }
                var p = new Participant { ParticipantId = "p_" + (r.Participants.Count + 1), DisplayName = name, Player = new Player { PlayerId = playerId, userName = name } };
                r.Participants.Add(p);
                r.Peers[p.ParticipantId] = writer;
                float percent = 100f * r.Participants.Count / r.Needed;
                r.Post(l => l.OnRoomSetupProgress(percent));
                if (r.Participants.Count < r.Needed) return p.ParticipantId;
                r.Connected = true;
                r.Server.Stop();
                foreach (var kv in r.Peers)
                    Write(kv.Value, Room, new[] { kv.Key }.Concat(r.Participants.SelectMany(q => new[] { q.ParticipantId, q.Player.PlayerId, q.DisplayName })).ToArray());
                r.Post(l => l.OnRoomConnected(true));
                return p.ParticipantId;
            }
        }

        // A player told the room: its own id, then id, player id and name of each participant.
        static void Connected(RoomState r, string[] fields)
        {
            lock (r.Gate)
            {
                r.Participants.Clear();
                for (int i = 1; i + 2 < fields.Length; i += 3)
                    r.Participants.Add(new Participant { ParticipantId = fields[i], DisplayName = fields[i + 2], Player = new Player { PlayerId = fields[i + 1], userName = fields[i + 2] } });
                r.Self = r.Participants.First(p => p.ParticipantId == fields[0]);
                r.Connected = true;
            }
            r.Post(l => l.OnRoomConnected(true));
        }

        static void PeerLeft(RoomState r, params string[] ids)
        {
            lock (r.Gate)
            {
                r.Participants.RemoveAll(p => ids.Contains(p.ParticipantId));
                foreach (string id in ids) r.Peers.Remove(id);
            }
            r.Post(l => l.OnPeersDisconnected(ids));
        }

        static void Try(Action a) { try { a(); } catch (Exception) { } }

        // Delivers here if meant for this player, and as the relay passes it on to the others.
        static void Route(RoomState r, string from, string to, bool reliable, byte[] data)
        {
            if (to == "" || (r.Self != null && to == r.Self.ParticipantId))
                r.Post(l => l.OnRealTimeMessageReceived(reliable, from, data));
            if (r.Server == null) return;
            lock (r.Gate)
                foreach (var kv in r.Peers)
                    if (kv.Key != from && (to == "" || to == kv.Key)) Try(() => WriteMessage(kv.Value, from, to, reliable, data));
        }

        void Send(bool reliable, string to, byte[] data)
        {
            RoomState r = room;
            if (r == null || !r.Connected || r.Closed || r.Self == null) return;
            lock (r.Gate)
            {
                if (r.Server != null) { foreach (var kv in r.Peers) if (to == "" || to == kv.Key) Try(() => WriteMessage(kv.Value, r.Self.ParticipantId, to, reliable, data)); }
                else if (r.Peers.TryGetValue("relay", out BinaryWriter w)) Try(() => WriteMessage(w, r.Self.ParticipantId, to, reliable, data));
            }
        }

        public void SendMessageToAll(bool reliable, byte[] data) { Send(reliable, "", data); }
        public void SendMessage(bool reliable, string participantId, byte[] data) { Send(reliable, participantId, data); }
        public Participant GetSelf() { return room?.Self; }
        public List<Participant> GetConnectedParticipants()
        {
            RoomState r = room;
            if (r == null) return new List<Participant>();
            lock (r.Gate) return r.Participants.OrderBy(p => p.ParticipantId).ToList();
        }
        public bool IsRoomConnected() { RoomState r = room; return r != null && r.Connected && !r.Closed; }

        public void LeaveRoom()
        {
            RoomState r = room;
            if (r == null || r.Closed) return;
            r.Closed = true;
            r.Connected = false;
            lock (r.Gate)
            {
                Try(() => r.Server?.Stop());
                foreach (TcpClient c in r.Sockets) Try(c.Close);
                r.Sockets.Clear();
                r.Peers.Clear();
            }
            r.Post(l => l.OnLeftRoom());
        }
    }
}
