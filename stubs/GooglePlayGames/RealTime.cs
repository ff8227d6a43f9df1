// Stand-in for the Play Games real-time multiplayer service: a quick game joins a relay on
// loopback port PLAY_GAMES_PORT (default 5090). The first player listens and relays; the others
// connect. The room connects once enough players have joined; messages go to one participant or
// to all. Listener calls arrive on the game's main thread (at the start of a frame).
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
        // Frames on the wire: kind, then its fields.
        const byte Hello = 0, Room = 1, Message = 2, Left = 3;

        readonly object gate = new object();
        RealTimeMultiplayerListener listener;
        TcpListener server;
        readonly Dictionary<string, BinaryWriter> peers = new Dictionary<string, BinaryWriter>();
        readonly List<TcpClient> sockets = new List<TcpClient>();
        readonly List<Participant> participants = new List<Participant>();
        Participant self;
        int needed;
        bool connected, closed;

        static int Port { get { return int.TryParse(Environment.GetEnvironmentVariable("PLAY_GAMES_PORT"), out int p) ? p : 5090; } }

        void Post(Action<RealTimeMultiplayerListener> call)
        {
            RealTimeMultiplayerListener l = listener;
            Engine.MainThread.Enqueue(() => { if (l != null) call(l); });
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            LeaveRoom();
            this.listener = listener;
            closed = connected = false;
            needed = (int)minOpponents + 1;
            participants.Clear();
            var me = new Player { PlayerId = PlayGamesPlatform.Instance.GetUserId(), userName = PlayGamesPlatform.Instance.GetUserDisplayName() };
            try
            {
                server = new TcpListener(IPAddress.Loopback, Port);
                server.Start();
            }
            catch (SocketException)
            {
                server = null;
            }
            if (server != null)
            {
                self = new Participant { ParticipantId = "p_1", DisplayName = me.userName, Player = me };
                participants.Add(self);
                new Thread(AcceptLoop) { IsBackground = true }.Start();
                return;
            }
            var client = new TcpClient();
            try { client.Connect(IPAddress.Loopback, Port); }
            catch (SocketException) { Post(l => l.OnRoomConnected(false)); return; }
            sockets.Add(client);
            var writer = new BinaryWriter(client.GetStream());
            lock (gate) { peers["relay"] = writer; Write(writer, Hello, me.PlayerId, me.userName); }
            new Thread(() => ReadLoop(client, null)) { IsBackground = true }.Start();
        }

        void AcceptLoop()
        {
            try
            {
                while (!closed)
                {
                    TcpClient client = server.AcceptTcpClient();
                    lock (gate) sockets.Add(client);
                    new Thread(() => ReadLoop(client, new BinaryWriter(client.GetStream()))) { IsBackground = true }.Start();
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
        void ReadLoop(TcpClient client, BinaryWriter toClient)
        {
            string peerId = null;
            var reader = new BinaryReader(client.GetStream());
            try
            {
                while (true)
                {
                    byte kind = reader.ReadByte();
                    if (kind == Message)
                    {
                        string from = reader.ReadString(), to = reader.ReadString();
                        bool reliable = reader.ReadBoolean();
                        byte[] data = reader.ReadBytes(reader.ReadInt32());
                        Route(from, to, reliable, data);
                        continue;
                    }
                    int n = reader.ReadInt32();
                    var fields = new string[n];
                    for (int i = 0; i < n; i++) fields[i] = reader.ReadString();
                    if (kind == Hello) peerId = Joined(fields[0], fields[1], toClient);
                    else if (kind == Room) Connected(fields);
                    else if (kind == Left) PeerLeft(fields[0]);
                }
            }
            catch (Exception)
            {
                if (closed) return;
                if (toClient == null) PeerLeft(participants.Where(p => p != self).Select(p => p.ParticipantId).ToArray());
                else if (peerId != null) { PeerLeft(peerId); lock (gate) foreach (BinaryWriter w in peers.Values) Try(() => Write(w, Left, peerId)); }
            }
        }

        // The relay takes a new player; when enough have joined, everyone is told the room.
        string Joined(string playerId, string name, BinaryWriter writer)
        {
            lock (gate)
            {
                if (connected) { writer.BaseStream.Close(); return null; }
                var p = new Participant { ParticipantId = "p_" + (participants.Count + 1), DisplayName = name, Player = new Player { PlayerId = playerId, userName = name } };
                participants.Add(p);
                peers[p.ParticipantId] = writer;
                float percent = 100f * participants.Count / needed;
                Post(l => l.OnRoomSetupProgress(percent));
                if (participants.Count < needed) return p.ParticipantId;
                connected = true;
                server.Stop();
                foreach (var kv in peers)
                    Write(kv.Value, Room, new[] { kv.Key }.Concat(participants.SelectMany(q => new[] { q.ParticipantId, q.Player.PlayerId, q.DisplayName })).ToArray());
                Post(l => l.OnRoomConnected(true));
                return p.ParticipantId;
            }
        }

        void Connected(string[] fields)
        {
            lock (gate)
            {
                participants.Clear();
                for (int i = 1; i + 2 < fields.Length + 1; i += 3)
                    participants.Add(new Participant { ParticipantId = fields[i], DisplayName = fields[i + 2], Player = new Player { PlayerId = fields[i + 1], userName = fields[i + 2] } });
                self = participants.First(p => p.ParticipantId == fields[0]);
                connected = true;
            }
            Post(l => l.OnRoomConnected(true));
        }

        void PeerLeft(params string[] ids)
        {
            lock (gate)
            {
                participants.RemoveAll(p => ids.Contains(p.ParticipantId));
                foreach (string id in ids) peers.Remove(id);
            }
            Post(l => l.OnPeersDisconnected(ids));
        }

        static void Try(Action a) { try { a(); } catch (Exception) { } }

        // Delivers here if meant for this player, and as the relay passes it on to the others.
        void Route(string from, string to, bool reliable, byte[] data)
        {
            if (to == "" || (self != null && to == self.ParticipantId))
                Post(l => l.OnRealTimeMessageReceived(reliable, from, data));
            if (server == null) return;
            lock (gate)
                foreach (var kv in peers)
                    if (kv.Key != from && (to == "" || to == kv.Key)) Try(() => WriteMessage(kv.Value, from, to, reliable, data));
        }

        void Send(bool reliable, string to, byte[] data)
        {
            if (!connected || self == null) return;
            lock (gate)
            {
                if (server != null) { foreach (var kv in peers) if (to == "" || to == kv.Key) Try(() => WriteMessage(kv.Value, self.ParticipantId, to, reliable, data)); }
                else if (peers.TryGetValue("relay", out BinaryWriter w)) Try(() => WriteMessage(w, self.ParticipantId, to, reliable, data));
            }
        }

        public void SendMessageToAll(bool reliable, byte[] data) { Send(reliable, "", data); }
        public void SendMessage(bool reliable, string participantId, byte[] data) { Send(reliable, participantId, data); }
        public Participant GetSelf() { return self; }
        public List<Participant> GetConnectedParticipants() { lock (gate) return participants.OrderBy(p => p.ParticipantId).ToList(); }
        public bool IsRoomConnected() { return connected && !closed; }

        public void LeaveRoom()
        {
            if (listener == null || closed) return;
            closed = true;
            connected = false;
            lock (gate)
            {
                Try(() => server?.Stop());
                foreach (TcpClient c in sockets) Try(c.Close);
                sockets.Clear();
                peers.Clear();
            }
            server = null;
            Post(l => l.OnLeftRoom());
        }
    }
}
