/*
 * Signs in on Start; StartQuickGame then opens a quick room and starts a timer that falls back to
 * the bot match. Once the room connects, each side broadcasts a SimpleData introduction and
 * answers every introduction with SimpleDataAck. CheckHandshake builds the match once all other
 * participants have done both. Outgoing payloads travel in pooled Packets that carry a hint type
 * and an order from per-counter sequences, serialized with protobuf. RUDP payloads stay in
 * m_pendingRUDP, and Update resends them until a matching AcknowledgeData arrives. Incoming
 * packets are acknowledged, deduplicated by the same participant/hint/game player/order key, and
 * dispatched by payload type in Apply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using network;
using game_player;
using block;
using upgrowth;
using item;

namespace manager
{
    /// <summary>
    /// The game's coordinator of sign-in and matches through the Play Games service: it signs in,
    /// registers the account with the server, runs the quick game's room, and sends and receives
    /// the match's packets. With nobody to play within MatchWaitTime, the match against the bot
    /// starts instead.
    /// </summary>
    public class PlayServiceManager : MonoBehaviour, RealTimeMultiplayerListener
    {
        /// <summary>
        /// Resolved on first access from the GameObject named Manager, then cached. If no such
        /// object exists, GameObject.Find returns null and the access throws.
        /// </summary>
        private static PlayServiceManager oneInstance = null;
        public static PlayServiceManager Instance
        {
            get
            {
                if (oneInstance == null)
                {
                    oneInstance = GameObject.Find("Manager").GetComponent<PlayServiceManager>();
                }
                return oneInstance;
            }
        }

        // IRUDP_HintType: which counter a packet's Order belongs to.
        public const int HintNone = 0, HintGamePlayer = 1, HintNotification = 2, HintRequest = 3, HintResponse = 4;

        /// <summary>
        /// Seconds CoWaitForOpponents waits after StartQuickGame before it gives up on opponents.
        /// </summary>
        public float MatchWaitTime = 10f;
        /// <summary>
        /// Seconds, measured on Time.time, between resends of an RUDP packet that has no
        /// acknowledgement yet.
        /// </summary>
        public float ResendInterval = 0.5f;

        public bool IsAuthenticated { get { return PlayGamesPlatform.Instance.IsAuthenticated; } }
        public bool IsOnConnecting { get; private set; }
        /// <summary>
        /// Set only by CheckHandshake once the introductions are complete, so it can be false while
        /// the library already reports the room as connected.
        /// </summary>
        public bool IsRoomConnected { get; private set; }
        /// <summary>
        /// Send uses this to leave this side out of broadcasts. OnRoomConnected sets it before the
        /// first send; CoWaitForOpponents builds one when there is no room.
        /// </summary>
        public Participant SelfParticipant { get; private set; }

        private RealTimeMultiplayer RealTime { get { return PlayGamesPlatform.Instance.RealTime; } }

        /// <summary>
        /// One unacknowledged RUDP send to one participant. Data holds the serialized bytes, so a
        /// resend needs neither the Packet nor the payload, which Send has already returned to the
        /// pool.
        /// </summary>
        private class Pending
        {
            public string To;
            public byte[] Data;
            public float SentTime;
        }

        /// <summary>
        /// Keyed by Key(recipient, hint, game player id, order). An entry lives until Receive gets
        /// the matching AcknowledgeData.
        /// </summary>
        private readonly Dictionary<string, Pending> m_pendingRUDP = new Dictionary<string, Pending>();
        /// <summary>
        /// Keys, built with the sender's id, of RUDP packets already applied. A resent copy is
        /// acknowledged again but not applied a second time.
        /// </summary>
        private readonly HashSet<string> m_appliedRUDP = new HashSet<string>();
        /// <summary>
        /// Order counter per game player id, used for HintGamePlayer packets.
        /// </summary>
        private readonly Dictionary<int, int> m_gamePlayerOrders = new Dictionary<int, int>();
        /// <summary>
        /// Order counter per hint, indexed by the Hint constants 0 to 4. The HintNone slot stays 0,
        /// and the HintGamePlayer slot is unused because NextOrder counts those per game player.
        /// </summary>
        private readonly int[] m_kindOrders = new int[5];
        /// <summary>
        /// Participants whose SimpleData has arrived. Together with m_peersAcknowledged, the
        /// participants that have answered this side's SimpleData, it decides when CheckHandshake
        /// proceeds.
        /// </summary>
        private readonly HashSet<string> m_peersIntroduced = new HashSet<string>();
        private readonly HashSet<string> m_peersAcknowledged = new HashSet<string>();
        /// <summary>
        /// The running timeout coroutine, kept so that a later StartQuickGame can stop it.
        /// </summary>
        private IEnumerator m_waitForOpponents;

        private void Start()
        {
            GooglePlusLogin();
        }

        private void OnDestroy()
        {
            RealTime.LeaveRoom();
        }

        private void Update()
        {
            // RUDP packets not yet acknowledged go out again.
            foreach (Pending pending in m_pendingRUDP.Values)
            {
                // Example: a packet sent at 1.0 s with ResendInterval 0.5 goes out again on the
                // first frame at or after 1.5 s, and SentTime moves to that frame's time. Only
                // Pending fields change here, never the dictionary, so the enumeration stays
                // valid. Resends are unreliable because the acknowledgement cycle already does the
                // retrying.
                if (Time.time - pending.SentTime >= ResendInterval)
                {
                    pending.SentTime = Time.time;
                    RealTime.SendMessage(false, pending.To, pending.Data);
                }
            }
        }

        public void GooglePlusLogin()
        {
            // On success the server login starts. On failure the login button is activated
            // instead.
            PlayGamesPlatform.Instance.Authenticate(success =>
            {
                if (success)
                {
                    ServerLogin.Instance.Initialize();
                }
                else
                {
                    UIManager.Instance.ButtonGoogleLogin.gameObject.SetActive(true);
                }
            });
        }

        public void StartQuickGame()
        {
            IsOnConnecting = true;
            // Asks Play Games for 1 to 3 opponents with variant 0. This object receives the room
            // callbacks.
            RealTime.CreateQuickGame(1, 3, 0, this);
            // A new try after a failed room waits its own full time.
            if (m_waitForOpponents != null)
            {
                StopCoroutine(m_waitForOpponents);
            }
            m_waitForOpponents = CoWaitForOpponents();
            StartCoroutine(m_waitForOpponents);
        }

        private IEnumerator CoWaitForOpponents()
        {
            yield return new WaitForSeconds(MatchWaitTime);
            // RealTime.IsRoomConnected is the library's room state, not this class's handshake
            // flag. A room that connected but has not finished its handshake therefore also stops
            // the fallback.
            if (RealTime.IsRoomConnected())
            {
                yield break;
            }

            // Nobody came: the match against the bot, as GameManager.Start's test path starts it.
            RealTime.LeaveRoom();
            IsOnConnecting = false;
            // With no room, SelfParticipant is built from the signed-in account, and the display
            // name serves as ParticipantId.
            SelfParticipant = new Participant
            {
                ParticipantId = PlayGamesPlatform.Instance.GetUserDisplayName(),
                Player = new Player { PlayerId = PlayGamesPlatform.Instance.GetUserId() }
            };
            UIManager.Instance.StartFakeMultiGame(4f);
            GameManager.Instance.StartFakeMultiGame();
        }

        #region Sending
        public void SendData<T>(T payload, bool reliable) where T : Payload
        {
            Send(null, payload, reliable);
        }

        public void SendData<T>(string participantId, T payload, bool reliable) where T : Payload
        {
            Send(participantId, payload, reliable);
        }

        private void Send(string participantId, Payload payload, bool reliable)
        {
            // Without a connected room the payload is dropped silently, and nothing is queued for
            // later.
            if (!RealTime.IsRoomConnected())
            {
                return;
            }

            // One packet, one order and one serialization serve every recipient, so a broadcast
            // carries the same order to all of them.
            Packet packet = NetworkDataPool.Instance.GetPacket();
            packet.Data = payload;
            packet.SendingTime = Time.time;
            packet.IRUDP_HintType = HintOf(payload);
            packet.Order = NextOrder(payload, packet.IRUDP_HintType);
            byte[] data = Serialize(packet);

            // A null participantId broadcasts to every connected participant except this one.
            IEnumerable<string> targets = participantId != null
                ? new[] { participantId }
                : RealTime.GetConnectedParticipants().Select(p => p.ParticipantId).Where(id => id != SelfParticipant.ParticipantId);
            foreach (string to in targets)
            {
                // The pending entry is recorded per recipient before the first send, so each
                // recipient's acknowledgement clears only its own entry.
                if (payload is RUDP)
                {
                    m_pendingRUDP[Key(to, packet.IRUDP_HintType, GamePlayerIdOf(payload), packet.Order)] =
                        new Pending { To = to, Data = data, SentTime = Time.time };
                }
                RealTime.SendMessage(reliable, to, data);
            }

            // The payload and packet go back to the pool after sending, so callers must not use
            // the payload after SendData.
            NetworkDataPool.Instance.PutPayload(payload);
            NetworkDataPool.Instance.PutPacket(packet);
        }

        private static int HintOf(Payload payload)
        {
            // The first matching type wins. A payload that is both a GamePlayerIdentification and
            // another kind counts under HintGamePlayer.
            if (payload is GamePlayerIdentification) return HintGamePlayer;
            if (payload is Notification) return HintNotification;
            if (payload is Request) return HintRequest;
            if (payload is Response) return HintResponse;
            return HintNone;
        }

        private int NextOrder(Payload payload, int hint)
        {
            // Example: the first HintGamePlayer packet for game player 2 finds no entry, so
            // TryGetValue leaves order at 0, and 1 is stored and returned; the next packet gets 2.
            // Other hints count in m_kindOrders, so the first Notification gets 1. HintNone always
            // gets 0.
            if (hint == HintGamePlayer)
            {
                int id = GamePlayerIdOf(payload);
                m_gamePlayerOrders.TryGetValue(id, out int order);
                return m_gamePlayerOrders[id] = order + 1;
            }
            return hint == HintNone ? 0 : ++m_kindOrders[hint];
        }

        private static int GamePlayerIdOf(Payload payload)
        {
            GamePlayerIdentification identification = payload as GamePlayerIdentification;
            // Payloads without a game player identity use 0 in their keys and acknowledgements.
            return identification != null ? identification.GetGamePlayerID() : 0;
        }

        private static string Key(string participantId, int hint, int gamePlayerId, int order)
        {
            // Example: participant "p1", HintRequest, game player 0 and order 7 give "p1/3/0/7".
            // The sender keys by recipient, and the acknowledgement's sender is that same
            // recipient, so both ends build the same string.
            return participantId + "/" + hint + "/" + gamePlayerId + "/" + order;
        }

        private static byte[] Serialize(Packet packet)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // protobuf-net writes the whole Packet, including its Data payload.
                // OnRealTimeMessageReceived reads it back with the same serializer.
                ProtoBuf.Serializer.Serialize(stream, packet);
                return stream.ToArray();
            }
        }
        #endregion

        #region RealTimeMultiplayerListener
        public void OnRoomSetupProgress(float percent)
        {
            // Progress is only logged.
            Debug.Log("Room setup " + percent + "%");
        }

        public void OnRoomConnected(bool success)
        {
            // A failed room ends the connecting state and reports the failure to the UI.
            if (!success)
            {
                IsOnConnecting = false;
                UIManager.Instance.RoomConnected(false);
                return;
            }

            // The pool is initialized here, before GetPayload is first used below. This side
            // registers itself like any peer, then broadcasts its introduction. IsRoomConnected
            // stays false until CheckHandshake sees every reply.
            NetworkDataPool.Instance.Initialize();
            SelfParticipant = RealTime.GetSelf();
            AddParticipant(SelfParticipant.ParticipantId, PlayGamesPlatform.Instance.GetUserId(), PlayGamesPlatform.Instance.GetUserDisplayName());

            SimpleData data = NetworkDataPool.Instance.GetPayload<SimpleData>();
            data.GooglePlayerID = PlayGamesPlatform.Instance.GetUserId();
            data.GooglePlayerName = PlayGamesPlatform.Instance.GetUserDisplayName();
            data.RoomConnectedTime = Time.unscaledTime;
            SendData(data, true);
        }

        public void OnLeftRoom()
        {
            // Only the handshake flag is cleared. IsOnConnecting and the handshake sets keep their
            // values.
            IsRoomConnected = false;
        }

        public void OnPeersDisconnected(string[] participantIds)
        {
            // Mid-match means the game is on and no result has been derived yet. Before the
            // handshake finishes, a disconnect abandons the room as a failed attempt. In any other
            // state, such as after the result, the disconnect is ignored.
            if (GameManager.Instance.IsGameOn && !GameManager.Instance.IsResultDerived)
            {
                // A player gone mid-match ends it, as leaving the app does.
                UpdateResult.Instance.IsDisconnect = true;
                RealTime.LeaveRoom();
                Application.LoadLevel((int)SceneIndex.Menu);
            }
            else if (!IsRoomConnected)
            {
                RealTime.LeaveRoom();
                IsOnConnecting = false;
                UIManager.Instance.RoomConnected(false);
            }
        }

        public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
        {
            // Each message holds exactly one protobuf Packet.
            Packet packet;
            using (MemoryStream stream = new MemoryStream(data))
            {
                packet = ProtoBuf.Serializer.Deserialize<Packet>(stream);
            }
            Receive(senderId, packet);
        }
        #endregion

        #region Receiving
        /// <summary>
        /// Applies one packet from a participant. An RUDP payload is acknowledged, and applied
        /// only the first time its order arrives; one that arrives before this side's units exist
        /// is left unacknowledged, to come again.
        /// </summary>
        public void Receive(string senderId, Packet packet)
        {
            Payload payload = packet.Data;
            AcknowledgeData ack = payload as AcknowledgeData;
            if (ack != null)
            {
                // An acknowledgement removes the matching pending resend and is itself never
                // acknowledged.
                m_pendingRUDP.Remove(Key(senderId, ack.IRUDP_HintType, ack.GamePlayerID, ack.AcknowledgedOrder));
                return;
            }

            if (payload is RUDP)
            {
                // DicDicGamePlayer must hold the sender's game players and Map must exist, because
                // Apply indexes both.
                if (!Game.DicDicGamePlayer.ContainsKey(senderId) || Game.Map == null)
                {
                    return;
                }
                AcknowledgeData reply = NetworkDataPool.Instance.GetPayload<AcknowledgeData>();
                reply.IRUDP_HintType = packet.IRUDP_HintType;
                reply.GamePlayerID = GamePlayerIdOf(payload);
                reply.AcknowledgedOrder = packet.Order;
                reply.SendingTime = packet.SendingTime;
                // The acknowledgement goes out before the duplicate check, so a copy resent after
                // a lost acknowledgement is answered again. It echoes hint, game player and order
                // so the sender can rebuild its pending key.
                SendData(senderId, reply, false);
                if (!m_appliedRUDP.Add(Key(senderId, packet.IRUDP_HintType, GamePlayerIdOf(payload), packet.Order)))
                {
                    return;
                }
            }

            // Non-RUDP payloads reach this point with no acknowledgement or duplicate check.
            // Exceptions from Apply are logged and not rethrown, so they don't escape the Play
            // Games callback.
            try
            {
                Apply(senderId, payload);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private void AddParticipant(string participantId, string googlePlayerId, string name)
        {
            // SortedListParticipantID is keyed by Google player id. A participant's index in it,
            // as used by OwnerGooglePlayerIndex and OccupantGooglePlayerIndex, follows the sorted
            // ids, so every side that holds the same ids computes the same index. Example: ids "a"
            // and "b" give indexes 0 and 1.
            Game.SortedListParticipantID[googlePlayerId] = participantId;
            Game.DicGooglePlayerID[participantId] = googlePlayerId;
            Game.DicGooglePlayerName[participantId] = name;
        }

        // The handshake is done when every other participant has introduced itself and
        // acknowledged this side's introduction; then the match is built.
        private void CheckHandshake()
        {
            // Example: three connected participants give others = 2, so two introductions and two
            // acknowledgements are needed. Both SimpleData and SimpleDataAck call here, and the
            // IsRoomConnected guard makes the match build only once.
            int others = RealTime.GetConnectedParticipants().Count - 1;
            if (IsRoomConnected || m_peersIntroduced.Count < others || m_peersAcknowledged.Count < others)
            {
                return;
            }

            GameManager.Instance.RoomConnectedTime = Time.unscaledTime;
            IsRoomConnected = true;
            IsOnConnecting = false;
            UIManager.Instance.RoomConnected(true);
            // The panels read IsSingle as the match is prepared; a bot match before left it set.
            UpdateResult.Instance.IsSingle = false;
            GameManager.Instance.PrepareMultiGame();
            GameManager.Instance.ReadyMultiGame();
            UIManager.Instance.StartMultiGame(2f);
        }

        private void Apply(string senderId, Payload payload)
        {
            // These lookups are shared by the branches below. blocks is null without a map, and
            // remote is found only for payloads that identify a game player. A branch whose lookup
            // is missing throws, and Receive logs it.
            Block[,] blocks = Game.Map != null ? Game.Map.Blocks : null;
            Dictionary<int, GamePlayer> senderPlayers;
            Game.DicDicGamePlayer.TryGetValue(senderId, out senderPlayers);
            RemotePlayer remote = payload is GamePlayerIdentification && senderPlayers != null
                ? senderPlayers[GamePlayerIdOf(payload)] as RemotePlayer
                : null;

            if (payload is SimpleData)
            {
                SimpleData data = (SimpleData)payload;
                AddParticipant(senderId, data.GooglePlayerID, data.GooglePlayerName);
                m_peersIntroduced.Add(senderId);
                // The acknowledgement goes straight back to the introducer. A repeated SimpleData
                // from the same peer is handled again, but each set keeps one entry per peer.
                SendData(senderId, NetworkDataPool.Instance.GetPayload<SimpleDataAck>(), true);
                CheckHandshake();
            }
            else if (payload is SimpleDataAck)
            {
                m_peersAcknowledged.Add(senderId);
                CheckHandshake();
            }
            else if (payload is PlayerRespawnData)
            {
                PlayerRespawnData data = (PlayerRespawnData)payload;
                remote.Respawn(blocks[data.BlockPosX, data.BlockPosY], (Bot12Enum.EOrientation)data.IOrientation);
            }
            else if (payload is PlayerDieData)
            {
                PlayerDieData data = (PlayerDieData)payload;
                // A negative BlockPosX means the death has no block.
                remote.Die(data.BlockPosX < 0 ? null : blocks[data.BlockPosX, data.BlockPosY]);
            }
            else if (payload is PlayerJumpData)
            {
                PlayerJumpData data = (PlayerJumpData)payload;
                remote.Jump(blocks[data.PreBlockPosX, data.PreBlockPosY], blocks[data.NextBlockPosX, data.NextBlockPosY],
                    (Bot12Enum.EOrientation)data.IOrientation, (Bot12Enum.ERotationalOrientation)data.IRotOrientation);
            }
            else if (payload is PlayerTurnData)
            {
                PlayerTurnData data = (PlayerTurnData)payload;
                remote.Turn(blocks[data.BlockPosX, data.BlockPosY], (Bot12Enum.EOrientation)data.IPreOrientation,
                    (Bot12Enum.EOrientation)data.INextOrientation, (Bot12Enum.ERotationalOrientation)data.IRotOrientation);
            }
            else if (payload is PlayerInstallBombData)
            {
                PlayerInstallBombData data = (PlayerInstallBombData)payload;
                remote.InstallBomb(blocks[data.BlockPosX, data.BlockPosY], (Bot12Enum.EOrientation)data.IOrientation);
            }
            else if (payload is PlayerSuicidalAttackData)
            {
                PlayerSuicidalAttackData data = (PlayerSuicidalAttackData)payload;
                remote.SuicidalAttack(blocks[data.BlockPosX, data.BlockPosY], (Bot12Enum.EOrientation)data.IOrientation);
            }
            else if (payload is PlayerSeismicSlamData)
            {
                PlayerSeismicSlamData data = (PlayerSeismicSlamData)payload;
                remote.SeismicSlam(blocks[data.BlockPosX, data.BlockPosY], (Bot12Enum.EOrientation)data.IOrientation);
            }
            else if (payload is PlayerPlantFlowerData)
            {
                PlayerPlantFlowerData data = (PlayerPlantFlowerData)payload;
                remote.PlantFlower(blocks[data.BlockPosX, data.BlockPosY]);
            }
            else if (payload is PlayerRaiseFlowerData)
            {
                PlayerRaiseFlowerData data = (PlayerRaiseFlowerData)payload;
                remote.RaiseFlower(blocks[data.BlockPosX, data.BlockPosY]);
            }
            else if (payload is PlayerReduceFlowerData)
            {
                PlayerReduceFlowerData data = (PlayerReduceFlowerData)payload;
                remote.ReduceFlower(blocks[data.BlockPosX, data.BlockPosY]);
            }
            else if (payload is PlayerGiveOrderData)
            {
                PlayerGiveOrderData data = (PlayerGiveOrderData)payload;
                remote.GiveOrder(blocks[data.BlockPosX, data.BlockPosY], (Bot12Enum.EOrderType)data.IOrderType);
            }
            else if (payload is PlayerConsumeItemData)
            {
                remote.GainItem(Game.DicItem[((PlayerConsumeItemData)payload).ItemID]);
            }
            else if (payload is FlowerUpdatedData)
            {
                FlowerUpdatedData data = (FlowerUpdatedData)payload;
                Block block = blocks[data.BlockPosX, data.BlockPosY];
                // A flower update for an empty block first plants a flower for the owner.
                // OwnerGooglePlayerIndex picks the participant from SortedListParticipantID's
                // values, and that participant's game player 0 plants it. UpdateFlower then sets
                // owner and growth in both cases.
                Flower flower = FlowerOn(block)
                    ?? block.PlantFlower(Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[data.OwnerGooglePlayerIndex]][0]);
                Flower.UpdateFlower(flower, data.OwnerGooglePlayerIndex, data.GrowthAmount);
            }
            else if (payload is ItemGenerationData)
            {
                Game.DicItem[((ItemGenerationData)payload).ItemID].Respawn();
            }
            else if (payload is RequestForActionData)
            {
                DecideAction(senderId, (RequestForActionData)payload);
            }
            else if (payload is RequestForItemConsumptionData)
            {
                DecideItemConsumption(senderId, (RequestForItemConsumptionData)payload);
            }
            else if (payload is ResponseForItemConsumptionData)
            {
                ResponseForItemConsumptionData data = (ResponseForItemConsumptionData)payload;
                Item item = Game.DicItem[data.ItemID];
                // The waiting flag is cleared whatever the answer. On success, this side's game
                // player named by OccupantGamePlayerID gains the item.
                item.IsWaitingForResponse = false;
                if (!data.IsImpossible)
                {
                    Game.DicDicGamePlayer[SelfParticipant.ParticipantId][data.OccupantGamePlayerID].GainItem(item);
                }
            }
        }

        private static Flower FlowerOn(Block block)
        {
            // Returns the first upgrowth of type Flower, or null when the block has none.
            return block.ListUpgrowth.Find(u => u.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower) as Flower;
        }

        /// <summary>
        /// Player index 0 decides the flowers: it plants (0), raises (1) or reduces (2) for the
        /// asking participant, answers, and tells everyone the flower's new state.
        /// </summary>
        private void DecideAction(string senderId, RequestForActionData request)
        {
            // The acting game player is always the sender's game player 0, whatever
            // request.GamePlayerID says.
            Block block = Game.Map.Blocks[request.BlockPosX, request.BlockPosY];
            GamePlayer champion = Game.DicDicGamePlayer[senderId][0];
            Flower flower = FlowerOn(block);
            bool success = true;

            // Action 0 plants only on a block without a flower. Action 1 grows a flower that is
            // not yet full and fires FlowerFullGrown when it becomes full. Action 2 acts only on a
            // flower whose GooglePlayerIndex differs from the champion's: above minimum growth it
            // shrinks the flower, and at minimum it hands the flower to the champion at its
            // current growth. Any other combination, such as planting on an occupied block, fails
            // and changes nothing.
            if (request.IPlayerActionType == 0 && flower == null)
            {
                flower = block.PlantFlower(champion);
            }
            else if (request.IPlayerActionType == 1 && flower != null && !flower.IsFullGrown)
            {
                flower.GrowUp();
                if (flower.IsFullGrown)
                {
                    block.FlowerFullGrown(flower);
                }
            }
            else if (request.IPlayerActionType == 2 && flower != null && flower.GooglePlayerIndex != champion.GooglePlayerIndex)
            {
                if (!flower.IsMinimumGrown)
                {
                    flower.Shrink();
                    block.FlowerReduced(flower);
                }
                else
                {
                    Flower.UpdateFlower(flower, champion.GooglePlayerIndex, flower.CurrentGrowthAmount);
                }
            }
            else
            {
                success = false;
            }

            // The answer goes only to the asker and echoes the request's fields, including
            // GamePlayerID unchanged.
            ResponseForActionData response = NetworkDataPool.Instance.GetPayload<ResponseForActionData>();
            response.GamePlayerID = request.GamePlayerID;
            response.BlockPosX = request.BlockPosX;
            response.BlockPosY = request.BlockPosY;
            response.IPlayerActionType = request.IPlayerActionType;
            response.IsSuccess = success;
            SendData(senderId, response, false);

            // Only a success is broadcast, and every success branch leaves flower non-null. The
            // broadcast excludes this side, which already applied the change above.
            if (success)
            {
                FlowerUpdatedData update = NetworkDataPool.Instance.GetPayload<FlowerUpdatedData>();
                update.OwnerGooglePlayerIndex = flower.GooglePlayerIndex;
                update.BlockPosX = block.X;
                update.BlockPosY = block.Y;
                update.GrowthAmount = flower.CurrentGrowthAmount;
                SendData(update, false);
            }
        }

        /// <summary>
        /// Player index 0 decides the items: the first to ask gets it, and it waits for that
        /// participant's consumption; anyone later is refused.
        /// </summary>
        private void DecideItemConsumption(string senderId, RequestForItemConsumptionData request)
        {
            Item item = Game.DicItem[request.ItemID];
            ResponseForItemConsumptionData response = NetworkDataPool.Instance.GetPayload<ResponseForItemConsumptionData>();
            response.ItemID = request.ItemID;
            // IndexOfValue gives the asker's position in the sorted participant list, or -1 if it
            // has not been registered.
            response.OccupantGooglePlayerIndex = Game.SortedListParticipantID.IndexOfValue(senderId);
            response.OccupantGamePlayerID = request.GamePlayerID;
            // An item that is already consumed, promised to someone, or awaiting an answer is
            // refused. The first acceptable request marks the item as waiting for consumption,
            // which refuses every later request.
            response.IsImpossible = item.IsConsumed || item.IsWaitingForConsumption || item.IsWaitingForResponse;
            if (!response.IsImpossible)
            {
                item.IsWaitingForConsumption = true;
            }
            SendData(senderId, response, false);
        }
        #endregion
    }
}
