// The online match through PlayServiceManager's own send and receive paths over the Play Games
// stand-in's loopback relay: against a second Host program, then against a bare relay peer that
// speaks the relay's frames and protobuf Packets itself, for the rules the match rests on.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;
using manager;
using network;
using ProtoBuf;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives a GameHost in this process against either a second Host program or a RelayPeer
/// on a socket, and every test shares the process-wide environment variables and the static Game
/// state, which any test running alongside would also see.
/// </summary>
public class OnlineMatchTests
{
    // This program's player (index 0: "player1" sorts first) at the menu, signed in.
    static GameHost Menu(int port, string serverUrl = null)
    {
        // Both variables are set before the host is built so its start-up reads this test's
        // values, and they stay set for the rest of the process.
        Environment.SetEnvironmentVariable("PLAYER_ID", "player1");
        Environment.SetEnvironmentVariable("PLAY_GAMES_PORT", port.ToString());
        // With no server URL the closed port is passed, so the game server requests made by this
        // host fail instead of reaching a server.
        return TestSupport.SignedInMenu(serverUrl ?? TestSupport.ClosedPort(), out StringWriter _);
    }

    // Runs this side's frames at about real time, as the other program runs its own.
    static bool Paced(GameHost host, Func<bool> condition) { return TestSupport.RunUntil(host, () => { Thread.Sleep(30); return condition(); }, 30); }

    /// <summary>
    /// Takes the participant ID at that position in the sorted list and returns that participant's
    /// first GamePlayer, so index 0 is "player1" and index 1 is whichever ID sorts after it
    /// ("player2" or "player9").
    /// </summary>
    static game_player.GamePlayer Champion(int index) { return Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[index]][0]; }

    [Fact]
    public void TwoProgramsMeetAndAJumpOnEitherSideMovesTheOtherSidesRemotePlayer()
    {
        int port = TestSupport.FreePort();
        // The using declaration disposes Bob at the end of the method, after host.Stop, which
        // sends him "quit".
        using var bob = new SecondPlayer(port);
        GameHost host = Menu(port);
        // Both sides must be at the menu prompt before either clicks Match.
        Assert.True(bob.Shows(host, "TextPleaseClick"));
        host.Click("ButtonMatch");
        bob.Command("click ButtonMatch");
        // Waiting for the remote champion to stand on a block as well as for IsGameOn makes the
        // block comparisons below meaningful.
        Assert.True(Paced(host, () => GameManager.Instance.IsGameOn && Champion(1).CurrentBlock != null));
        Assert.IsType<game_player.RemotePlayer>(Champion(1));
        Assert.Contains("TextName: Bob", host.Show());

        // Bob's show must list ButtonJump first and put his own champion at (13,9); after his jump
        // this side must see Champion(1) on Blocks[14,9], one column along.
        Assert.True(bob.Shows(host, @"buttons: ButtonJump, .*\n(.*\n)*  you: Champion at \(13,9\)"));
        bob.Command("click ButtonJump");
        Assert.True(Paced(host, () => Champion(1).CurrentBlock == Game.Map.Blocks[14, 9]));

        // This side jumps only once its own player is enabled and ButtonJump is offered, and Bob
        // must then report side 0's champion at (2,1).
        Assert.True(Paced(host, () => !Game.UserGamePlayer.IsPlayerDisable && host.Show().Contains("ButtonJump, ")));
        host.Click("ButtonJump");
        Assert.True(bob.Shows(host, @"side 0 .*champion at \(2,1\)"));
        host.Stop();
    }

    [Fact]
    public void AfterAMatchAgainstTheBotTheOnlineOpponentsPanelShowsTheOpponentsScore()
    {
        // Seeds the server with player2 named Bob and a score of 50, posting each JSON body as the
        // ReqData form field, which is where the "TextRanking: 50" checked below comes from.
        using var server = new GameServerProcess();
        using (var client = new System.Net.Http.HttpClient())
            foreach (var (page, json) in new[] { ("Login.aspx", "{\"AccountID\":\"player2\",\"DisplayName\":\"Bob\"}"), ("SetResult.aspx", "{\"AccountID\":\"player2\",\"Rating\":1000,\"Score\":50}") })
                client.PostAsync(server.Url + page, new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { ["ReqData"] = json })).Result.Dispose();
        Environment.SetEnvironmentVariable("PLAYER_ID", "player1");
        GameHost host = TestSupport.BotMatch(out StringWriter _, server.Url);
        // The user's player is killed three times, each time after waiting for it to be enabled
        // again, and the half second after each death lets the game react before the next check;
        // ButtonReplay is then expected.
        for (int life = 3; life > 0; life--)
        {
            Assert.True(TestSupport.RunUntil(host, () => Game.UserGamePlayer != null && !Game.UserGamePlayer.IsPlayerDisable));
            Game.UserGamePlayer.Die(Game.UserGamePlayer.CurrentBlock);
            host.Run(0.5f);
        }
        Assert.True(TestSupport.RunUntil(host, () => host.Show().Contains("ButtonReplay")));
        host.Click("ButtonReplay");
        Assert.True(TestSupport.RunUntil(host, () => !GameManager.Instance.IsGameOn && host.Show().Contains("TextPleaseClick")));
        // Bob joins on the port held in PLAY_GAMES_PORT after the bot match and uses the same
        // server as this side.
        using var bob = new SecondPlayer(int.Parse(Environment.GetEnvironmentVariable("PLAY_GAMES_PORT")), server.Url);
        Assert.True(bob.Shows(host, "TextPleaseClick"));
        host.Click("ButtonMatch");
        bob.Command("click ButtonMatch");
        // The name and the seeded score must appear on consecutive lines of this side's screen.
        Assert.True(Paced(host, () => GameManager.Instance.IsGameOn && host.Show().Contains("TextName: Bob\n  TextRanking: 50")));
        host.Stop();
    }

    [Fact]
    public void UnacknowledgedPacketIsSentAgainUntilAcknowledgedAndARepeatIsAppliedOnce()
    {
        GameHost host = MatchWithPeer(out RelayPeer peer);
        using (peer)
        {
            // Matches the host's respawn packet for its own player, GamePlayerID 0.
            Func<Packet, bool> respawn = p => p.Data is PlayerRespawnData d && d.GamePlayerID == 0;
            Packet first = peer.Next(host, respawn);
            Assert.Equal(PlayServiceManager.HintGamePlayer, first.IRUDP_HintType);
            // A packet that matches the respawn and carries the same Order is a resend, not a new
            // packet.
            Func<Packet, bool> again = p => respawn(p) && p.Order == first.Order;
            Assert.NotNull(peer.Next(host, again));
            // The acknowledgement goes out with hint 0 and order 0 and names the hint type and
            // Order it acknowledges.
            peer.Send(new AcknowledgeData { IRUDP_HintType = first.IRUDP_HintType, GamePlayerID = 0, AcknowledgedOrder = first.Order });
            // The sleep and one frame let the host read the acknowledgement; Drain then drops any
            // resend queued before it, so the next check counts only later packets.
            Thread.Sleep(200);
            host.Run(0.1f);
            peer.Drain();
            // For 1.5 seconds no packet with that Order may arrive.
            Assert.Null(peer.Next(host, again, 1.5));

            var die = new PlayerDieData { GamePlayerID = 0, BlockPosX = -1, BlockPosY = -1 };
            // The same death is sent twice with Order 7; the host must acknowledge each copy,
            // while the asserted count of 2 for index 1 shows the death was applied once.
            peer.Send(die, PlayServiceManager.HintGamePlayer, 7);
            peer.Send(die, PlayServiceManager.HintGamePlayer, 7);
            Func<Packet, bool> ack = p => p.Data is AcknowledgeData a && a.AcknowledgedOrder == 7 && a.IRUDP_HintType == PlayServiceManager.HintGamePlayer;
            Assert.NotNull(peer.Next(host, ack));
            Assert.NotNull(peer.Next(host, ack));
            Assert.Equal(2, Game.ChampionPlayerLifeCouts[1]);
        }
        host.Stop();
    }

    [Fact]
    public void NonHostsFlowerRequestIsDecidedByTheHostAndBroadcast()
    {
        GameHost host = MatchWithPeer(out RelayPeer peer);
        using (peer)
        {
            // The flower on block (13,9) belongs to the peer, GooglePlayerIndex 1, and starts with
            // no growth.
            upgrowth.Flower flower = Game.Map.Blocks[13, 9].ListUpgrowth.Find(u => u is upgrowth.Flower) as upgrowth.Flower;
            Assert.Equal(1, flower.GooglePlayerIndex);
            Assert.Equal(0f, flower.CurrentGrowthAmount);

            // The peer, not the host here, sends a request with HintRequest and Order 1; the host
            // must answer with a successful ResponseForActionData and broadcast a
            // FlowerUpdatedData.
            peer.Send(new RequestForActionData { GamePlayerID = 0, BlockPosX = 13, BlockPosY = 9, IPlayerActionType = 1 }, PlayServiceManager.HintRequest, 1);
            var response = (ResponseForActionData)peer.Next(host, p => p.Data is ResponseForActionData).Data;
            Assert.True(response.IsSuccess);
            var update = (FlowerUpdatedData)peer.Next(host, p => p.Data is FlowerUpdatedData).Data;
            // The broadcast must name owner 1, block (13,9) and growth 20, and the host's own
            // flower must then also read 20.
            Assert.Equal((1, 13, 9, 20f), (update.OwnerGooglePlayerIndex, update.BlockPosX, update.BlockPosY, update.GrowthAmount));
            Assert.Equal(20f, flower.CurrentGrowthAmount);
        }
        host.Stop();
    }

    [Fact]
    public void AnOrderCutShortByDeathWithNoBlockFreesTheFlowersBlock()
    {
        GameHost host = MatchWithPeer(out RelayPeer peer);
        // Runs the shared TestSupport scenario against this online match with the peer connected.
        using (peer) TestSupport.OrderCutShortByDeathWithNoBlock(host);
        host.Stop();
    }

    [Fact]
    public void TheOthersBombGoesBackToThePoolWhole()
    {
        GameHost host = MatchWithPeer(out RelayPeer peer);
        using (peer)
        {
            // The peer consumes the first item in DicItem and then installs a bomb at (13,9);
            // Orders 1 and 2 keep the two packets distinct.
            Assert.True(TestSupport.RunUntil(host, () => Game.DicItem.Count > 0));
            peer.Send(new PlayerConsumeItemData { GamePlayerID = 0, ItemID = Game.DicItem.Keys.First() }, PlayServiceManager.HintGamePlayer, 1);
            peer.Send(new PlayerInstallBombData { GamePlayerID = 0, BlockPosX = 13, BlockPosY = 9 }, PlayServiceManager.HintGamePlayer, 2);
            installation.Bomb bomb = null;
            // The assignment inside the condition keeps the bomb installed by the peer's champion
            // once it appears.
            Assert.True(TestSupport.RunUntil(host, () => (bomb = UnityEngine.Object.FindObjectsOfType<installation.Bomb>().FirstOrDefault(b => b.Installer == Champion(1))) != null));
            // The GameObject is kept so that, after 5.5 seconds, the test can check that the same
            // object still exists but is inactive, back in the pool rather than destroyed.
            GameObject pooled = bomb.gameObject;
            host.Run(5.5f);
            Assert.True(pooled != null && !pooled.activeSelf);
        }
        host.Stop();
    }

    [Fact]
    public void AWinIsSentToTheServerWhenTheOtherPlayerHasNoScoreThere()
    {
        using var server = new GameServerProcess();
        GameHost host = MatchWithPeer(out RelayPeer peer, server.Url);
        using (peer)
        {
            // Setting the peer's life count to 0 is expected to end the match as a win for
            // player1, whose points on the server must then show a Score of 10.
            Game.ChampionPlayerLifeCouts[1] = 0;
            Assert.True(TestSupport.RunUntil(host, () => BotMatchTests.Points(server, "player1").Contains("\"Score\":10")));
        }
        host.Stop();
    }

    // This program clicks Match and listens; the bare peer joins, and the two introduce
    // themselves (SimpleData, SimpleDataAck) until this side's match is on.
    static GameHost MatchWithPeer(out RelayPeer peer, string serverUrl = null)
    {
        int port = TestSupport.FreePort();
        GameHost host = Menu(port, serverUrl);
        host.Click("ButtonMatch");
        // The peer connects only after Match is clicked, so this side is already listening.
        peer = new RelayPeer(port, "player9");
        // The host introduces itself first with SimpleData carrying "player1"; the peer
        // acknowledges and then introduces itself as "player9" named "Nine".
        Assert.NotNull(peer.Next(host, p => p.Data is SimpleData s && s.GooglePlayerID == "player1"));
        peer.Send(new SimpleDataAck());
        peer.Send(new SimpleData { GooglePlayerID = "player9", GooglePlayerName = "Nine" });
        Assert.True(TestSupport.RunUntil(host, () => GameManager.Instance.IsGameOn));
        // The name is keyed by Self, the ID the peer learned from the relay's Room frame.
        Assert.Equal("Nine", Game.DicGooglePlayerName[peer.Self]);
        return host;
    }

    // A player that speaks the relay's frames itself: it joins, reads the room and the Packets
    // sent to it, and sends Packets to the other participant.
    sealed class RelayPeer : IDisposable
    {
        readonly TcpClient client = new TcpClient();
        readonly BinaryWriter writer;
        /// <summary>
        /// Read's thread enqueues while the test thread dequeues, hence the concurrent queue.
        /// </summary>
        readonly ConcurrentQueue<Packet> inbox = new ConcurrentQueue<Packet>();
        /// <summary>
        /// Self and Other stay null until Read handles a Room frame, and Send writes them into
        /// every Message frame.
        /// </summary>
        public string Self { get; private set; }
        public string Other { get; private set; }

        public RelayPeer(int port, string playerId)
        {
            client.Connect(IPAddress.Loopback, port);
            writer = new BinaryWriter(client.GetStream());
            // The Hello frame follows the same layout Read parses for non-message frames: a kind
            // byte, a field count of 2, then the player ID twice.
            writer.Write(RealTimeMultiplayer.Hello); writer.Write(2); writer.Write(playerId); writer.Write(playerId); writer.Flush();
            // A background thread does not keep the test process alive after the tests end.
            new Thread(Read) { IsBackground = true }.Start();
        }

        void Read()
        {
            var reader = new BinaryReader(client.GetStream());
            try
            {
                while (true)
                {
                    // Every frame starts with a kind byte; a Message carries the two IDs and the
                    // flag in the order Send writes them, then a length-prefixed protobuf Packet.
                    byte kind = reader.ReadByte();
                    if (kind == RealTimeMultiplayer.Message)
                    {
                        reader.ReadString(); reader.ReadString(); reader.ReadBoolean();
                        inbox.Enqueue(Serializer.Deserialize<Packet>(new MemoryStream(reader.ReadBytes(reader.ReadInt32()))));
                        continue;
                    }
                    // Any other kind carries a count followed by that many strings.
                    var fields = new string[reader.ReadInt32()];
                    for (int i = 0; i < fields.Length; i++) fields[i] = reader.ReadString();
                    // Fields[0] is this peer's ID; the other participant is fields[1] unless that
                    // equals Self, in which case it is fields[4].
                    if (kind == RealTimeMultiplayer.Room) { Self = fields[0]; Other = fields[1] == Self ? fields[4] : fields[1]; }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Serializes a Packet with the given hint and order and frames it as a Message from Self
        /// to Other; the defaults of 0 are used for the introduction packets.
        /// </summary>
        public void Send(Payload data, int hint = 0, int order = 0)
        {
            var stream = new MemoryStream();
            Serializer.Serialize(stream, new Packet { IRUDP_HintType = hint, Order = order, Data = data });
            byte[] bytes = stream.ToArray();
            writer.Write(RealTimeMultiplayer.Message); writer.Write(Self); writer.Write(Other); writer.Write(true);
            writer.Write(bytes.Length); writer.Write(bytes); writer.Flush();
        }

        public void Drain() { while (inbox.TryDequeue(out _)) { } }

        // Runs the host's frames until a packet that matches arrives (others are passed over).
        public Packet Next(GameHost host, Func<Packet, bool> match, double seconds = 10)
        {
            Packet found = null;
            TestSupport.RunUntil(host, () => { while (found == null && inbox.TryDequeue(out Packet p)) if (match(p)) found = p; return found != null; }, seconds);
            return found;
        }

        /// <summary>
        /// Closing the socket makes Read's blocking read throw, which ends its thread.
        /// </summary>
        public void Dispose() { client.Close(); }
    }

    // The other player: Host.dll as its own program ("player2", Bob), driven by its commands.
    sealed class SecondPlayer : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public SecondPlayer(int port, string serverUrl = null)
        {
            // Host.dll is expected next to the assembly that holds GameHost.
            string dir = Path.GetDirectoryName(typeof(GameHost).Assembly.Location);
            var start = new ProcessStartInfo("dotnet", Path.Combine(dir, "Host.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            start.Environment["PLAYER_ID"] = "player2";
            start.Environment["PLAYER_NAME"] = "Bob";
            start.Environment["PLAY_GAMES_PORT"] = port.ToString();
            start.Environment["GAME_SERVER_URL"] = serverUrl ?? TestSupport.ClosedPort();
            // Each run gets its own prefs file, seeded with IsTutorialSkip so the tutorial is
            // skipped.
            start.Environment["PLAYER_PREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            File.WriteAllText(start.Environment["PLAYER_PREFS_FILE"], "{\"IsTutorialSkip\":\"True\"}");
            process = Process.Start(start);
            // Output lines arrive on another thread, so they are appended under the lock, each
            // followed by '\n', which the patterns passed to Shows match across lines.
            process.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
        }

        public void Command(string line) { process.StandardInput.WriteLine(line); process.StandardInput.Flush(); }

        // Asks it to show its screen once a second, while this side runs, until a show matches.
        public bool Shows(GameHost host, string pattern)
        {
            // Only output written after this call counts, so an earlier show cannot satisfy the
            // pattern.
            int frame = 0, from;
            lock (output) from = output.Length;
            return Paced(host, () =>
            {
                // Asks for a show every 30 frames, about once a second given Paced's 30 ms sleep.
                if (frame++ % 30 == 0) Command("show");
                string text;
                lock (output) text = output.ToString(from, output.Length - from);
                return Regex.IsMatch(text, pattern);
            });
        }

        public void Dispose()
        {
            // Asks the program to quit and kills it after 5 seconds; any failure, such as writing
            // to a process that has already exited, is ignored.
            try { Command("quit"); if (!process.WaitForExit(5000)) process.Kill(); } catch (Exception) { }
            process.Dispose();
        }
    }
}
