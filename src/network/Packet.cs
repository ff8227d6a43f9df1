/*
 * Defines the protobuf-net contracts for messages exchanged between players. A sender builds one
 * concrete Payload subtype, fills its fields and places it in Packet.Data beside the packet's hint
 * type, order number and sending time. Serializing the Packet writes that subtype under the number
 * its ProtoInclude entry gives it, and deserializing rebuilds the same subtype. A reader gets Data
 * back typed as Payload and must cast or type-test it to reach the fields. Packet and
 * AcknowledgeData each keep one int behind four alias properties, so only that serialized field
 * holds state.
 */
using ProtoBuf;

namespace network
{
    /// <summary>
    /// Envelope for every message between players; the ProtoMember numbers are the wire tags and
    /// must stay the same on all peers.
    /// </summary>
    [ProtoContract]
    public class Packet
    {
        /// <summary>
        /// Tag 1. By default protobuf-net does not write an int that equals 0, so a hint of 0 and a
        /// hint never set read back the same.
        /// </summary>
        [ProtoMember(1)]
        public int IRUDP_HintType { get; set; }

        /// <summary>
        /// GamePlayerPacketID, NotificationID, RequestID, ResponseID 와 같은 의미상 해석
        /// </summary>
        [ProtoMember(2)]
        public int Order { get; set; }

        /// <summary>
        /// A float keeps about seven significant digits, so large values lose resolution: near
        /// 100000 the smallest step is about 0.008.
        /// </summary>
        [ProtoMember(3)]
        public float SendingTime { get; set; }

        /// <summary>
        /// Written as a nested message whose subtype is chosen through Payload's ProtoInclude list.
        /// A null Data writes nothing and reads back as null.
        /// </summary>
        [ProtoMember(4)]
        public Payload Data { get; set; }

        /// <summary>
        /// ProtoIgnore keeps these aliases out of serialization, so they add no tags of their own.
        /// </summary>
        [ProtoIgnore]
        public int GamePlayerPacketID
        {
            // Each alias getter and setter passes straight through to Order. After RequestID = 5,
            // GamePlayerPacketID, NotificationID and ResponseID all read 5, and only Order reaches
            // the wire.
            get
            {
                return Order;
            }
            set
            {
                Order = value;
            }
        }

        [ProtoIgnore]
        public int NotificationID
        {
            get
            {
                return Order;
            }
            set
            {
                Order = value;
            }
        }

        [ProtoIgnore]
        public int RequestID
        {
            get
            {
                return Order;
            }
            set
            {
                Order = value;
            }
        }

        [ProtoIgnore]
        public int ResponseID
        {
            get
            {
                return Order;
            }
            set
            {
                Order = value;
            }
        }
    }

    /// <summary>
    /// Each ProtoInclude number picks the subtype on the wire. The numbers must stay unique and
    /// unchanged, and a new message needs a new number.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1, typeof(SimpleData))]
    [ProtoInclude(13, typeof(PlayerInstallBombData))]
    [ProtoInclude(24, typeof(SimpleDataAck))]
    [ProtoInclude(2, typeof(PlayerTurnData))]
    [ProtoInclude(23, typeof(PlayerSeismicSlamData))]
    [ProtoInclude(3, typeof(PlayerJumpData))]
    [ProtoInclude(22, typeof(PlayerSuicidalAttackData))]
    [ProtoInclude(4, typeof(GamePlayerInfoData))]
    [ProtoInclude(5, typeof(ItemGenerationData))]
    [ProtoInclude(6, typeof(ElapsedTimeData))]
    [ProtoInclude(7, typeof(PingData))]
    [ProtoInclude(8, typeof(PlayerRespawnData))]
    [ProtoInclude(21, typeof(FlowerUpdatedData))]
    [ProtoInclude(9, typeof(PlayerDieData))]
    [ProtoInclude(20, typeof(ResponseForActionData))]
    [ProtoInclude(10, typeof(PlayerPlantFlowerData))]
    [ProtoInclude(19, typeof(RequestForActionData))]
    [ProtoInclude(11, typeof(PlayerRaiseFlowerData))]
    [ProtoInclude(18, typeof(PlayerConsumeItemData))]
    [ProtoInclude(12, typeof(PlayerReduceFlowerData))]
    [ProtoInclude(16, typeof(RequestForItemConsumptionData))]
    [ProtoInclude(14, typeof(PlayerGiveOrderData))]
    [ProtoInclude(15, typeof(AcknowledgeData))]
    [ProtoInclude(17, typeof(ResponseForItemConsumptionData))]
    public abstract class Payload
    {
        /// <summary>
        /// The protected constructor allows only subtypes to be built.
        /// </summary>
        protected Payload()
        {
        }
    }

    /// <summary>
    /// Every subtype carries its own ProtoContract. Its member tags restart at 1 because they are
    /// numbered inside the subtype's nested message, not across Payload or Packet.
    /// </summary>
    [ProtoContract]
    public class SimpleData : Payload
    {
        [ProtoMember(1)]
        public string GooglePlayerID { get; set; }

        /// <summary>
        /// This is the only double among these messages; the other time fields are floats, so
        /// assigning this value to one of them narrows it and may round it.
        /// </summary>
        [ProtoMember(2)]
        public double RoomConnectedTime { get; set; }

        [ProtoMember(3)]
        public string GooglePlayerName { get; set; }
    }

    /// <summary>
    /// Has no fields; its type alone carries the meaning.
    /// </summary>
    [ProtoContract]
    public class SimpleDataAck : Payload
    {
    }

    /// <summary>
    /// Block positions are integer grid cells, unlike GamePlayerInfoData, which sends world
    /// coordinates as floats.
    /// </summary>
    [ProtoContract]
    public class PlayerTurnData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        /// <summary>
        /// Orientations are sent as ints, so both ends must use the same mapping.
        /// </summary>
        [ProtoMember(4)]
        public int IRotOrientation { get; set; }

        [ProtoMember(5)]
        public int IPreOrientation { get; set; }

        [ProtoMember(6)]
        public int INextOrientation { get; set; }

        /// <summary>
        /// Returns the serialized GamePlayerID unchanged; every class here that lists
        /// GamePlayerIdentification has this same one-line method.
        /// </summary>
        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// Carries both the starting cell and the target cell as two pairs of block coordinates.
    /// </summary>
    [ProtoContract]
    public class PlayerJumpData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int PreBlockPosX { get; set; }

        [ProtoMember(3)]
        public int PreBlockPosY { get; set; }

        [ProtoMember(4)]
        public int NextBlockPosX { get; set; }

        [ProtoMember(5)]
        public int NextBlockPosY { get; set; }

        [ProtoMember(6)]
        public int IRotOrientation { get; set; }

        /// <summary>
        /// IRotOrientation and IOrientation are separate tags (6 and 7), so they can hold different
        /// values within one jump.
        /// </summary>
        [ProtoMember(7)]
        public int IOrientation { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// Sends a continuous snapshot: position and Euler angles as six floats plus two flags. Unlike
    /// the other player messages, it lists no interface beyond Payload.
    /// </summary>
    [ProtoContract]
    public class GamePlayerInfoData : Payload
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public float PosX { get; set; }

        [ProtoMember(3)]
        public float PosY { get; set; }

        [ProtoMember(4)]
        public float PosZ { get; set; }

        [ProtoMember(5)]
        public float EulerX { get; set; }

        [ProtoMember(6)]
        public float EulerY { get; set; }

        [ProtoMember(7)]
        public float EulerZ { get; set; }

        [ProtoMember(8)]
        public bool IsJumping { get; set; }

        [ProtoMember(9)]
        public bool IsTurning { get; set; }

        /// <summary>
        /// Each setter returns this, so the calls can be chained as in SetGamePlayerInfo.
        /// </summary>
        public GamePlayerInfoData SetGamePlayerID(int playerID)
        {
            this.GamePlayerID = playerID;

            return this;
        }

        public GamePlayerInfoData SetPos(UnityEngine.Vector3 playerPos)
        {
            // Vector3 has no ProtoContract here, so its three components are copied into separate
            // tagged floats, and a receiver must rebuild the vector from PosX, PosY and PosZ.
            this.PosX = playerPos.x;
            this.PosY = playerPos.y;
            this.PosZ = playerPos.z;

            return this;
        }

        public GamePlayerInfoData SetEuler(UnityEngine.Vector3 playerEuler)
        {
            this.EulerX = playerEuler.x;
            this.EulerY = playerEuler.y;
            this.EulerZ = playerEuler.z;

            return this;
        }

        public GamePlayerInfoData SetIsJumping(bool isJumping)
        {
            this.IsJumping = isJumping;

            return this;
        }

        public GamePlayerInfoData SetIsTurning(bool isTurning)
        {
            this.IsTurning = isTurning;

            return this;
        }

        /// <summary>
        /// Copies the player's ID, world position, Euler angles and jump and turn flags into this
        /// message.
        /// </summary>
        public void SetGamePlayerInfo(game_player.GamePlayer gamePlayer)
        {
            // Reads the transform at call time, so the message holds copied values that later
            // movement does not change. eulerAngles come back in degrees from 0 to 360, so a
            // rotation of -90 is sent as 270. A null gamePlayer throws on the first property read.
            SetGamePlayerID(gamePlayer.GamePlayerID)
                .SetPos(gamePlayer.transform.position)
                .SetEuler(gamePlayer.transform.eulerAngles)
                .SetIsJumping(gamePlayer.IsJumping)
                .SetIsTurning(gamePlayer.IsTurning);
        }
    }

    [ProtoContract]
    public class ItemGenerationData : Payload, RUDP, Notification
    {
        /// <summary>
        /// A public field with ProtoMember is serialized the same way as a property.
        /// </summary>
        [ProtoMember(1)]
        public int ItemID;
    }

    [ProtoContract]
    public class ElapsedTimeData : Payload
    {
        /// <summary>
        /// This Order is the payload's own field, tag 1 within ElapsedTimeData, and is separate
        /// from Packet.Order.
        /// </summary>
        [ProtoMember(1)]
        public int Order { get; set; }

        /// <summary>
        /// Also a float, with the same loss of resolution on large values as Packet.SendingTime.
        /// </summary>
        [ProtoMember(2)]
        public float ElapsedTime { get; set; }
    }

    [ProtoContract]
    public class PingData : Payload
    {
        /// <summary>
        /// Names the sender by a string ID, while most other messages use an int GamePlayerID.
        /// </summary>
        [ProtoMember(1)]
        public string SenderGooglePlayerID { get; set; }

        /// <summary>
        /// Separate from Packet.SendingTime; both can be sent in one packet.
        /// </summary>
        [ProtoMember(2)]
        public float SendingTime { get; set; }

        [ProtoMember(3)]
        public bool IsReliable { get; set; }
    }

    /// <summary>
    /// Has the same four fields and tag numbers as PlayerInstallBombData, PlayerSuicidalAttackData
    /// and PlayerSeismicSlamData. Only the ProtoInclude number on Payload tells these types apart
    /// on the wire.
    /// </summary>
    [ProtoContract]
    public class PlayerRespawnData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IOrientation { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// Carries only the player and a block cell, with no orientation field.
    /// </summary>
    [ProtoContract]
    public class PlayerDieData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// PlayerPlantFlowerData, PlayerRaiseFlowerData and PlayerReduceFlowerData have identical
    /// fields and tags, so the action is known only from the subtype.
    /// </summary>
    [ProtoContract]
    public class PlayerPlantFlowerData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    [ProtoContract]
    public class PlayerRaiseFlowerData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    [ProtoContract]
    public class PlayerReduceFlowerData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    [ProtoContract]
    public class PlayerInstallBombData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IOrientation { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// IOrderType is a separate int from Packet.Order and its aliases; the two fields are unrelated
    /// despite the shared word.
    /// </summary>
    [ProtoContract]
    public class PlayerGiveOrderData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IOrderType { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    [ProtoContract]
    public class AcknowledgeData : Payload
    {
        /// <summary>
        /// Mirrors Packet.IRUDP_HintType, so the reply shows which kind of ID AcknowledgedOrder
        /// holds.
        /// </summary>
        [ProtoMember(1)]
        public int IRUDP_HintType { get; set; }

        /// <summary>
        /// Identifies a player inside the acknowledgement itself, separate from any ID in the
        /// Packet around it.
        /// </summary>
        [ProtoMember(2)]
        public int GamePlayerID { get; set; }

        /// <summary>
        /// Set through any of the four Ack aliases below. After AckRequestID = 42, this field holds
        /// 42 and every alias reads 42.
        /// </summary>
        [ProtoMember(3)]
        public int AcknowledgedOrder { get; set; }

        /// <summary>
        /// A separate field from Packet.SendingTime; nothing in these classes copies one into the
        /// other.
        /// </summary>
        [ProtoMember(4)]
        public float SendingTime { get; set; }

        /// <summary>
        /// As in Packet, all four aliases share the one AcknowledgedOrder field, and only that
        /// field is serialized.
        /// </summary>
        [ProtoIgnore]
        public int AckGamePlayerPacketID
        {
            get
            {
                return AcknowledgedOrder;
            }
            set
            {
                AcknowledgedOrder = value;
            }
        }

        [ProtoIgnore]
        public int AckNotificationID
        {
            get
            {
                return AcknowledgedOrder;
            }
            set
            {
                AcknowledgedOrder = value;
            }
        }

        [ProtoIgnore]
        public int AckRequestID
        {
            get
            {
                return AcknowledgedOrder;
            }
            set
            {
                AcknowledgedOrder = value;
            }
        }

        [ProtoIgnore]
        public int AckResponseID
        {
            get
            {
                return AcknowledgedOrder;
            }
            set
            {
                AcknowledgedOrder = value;
            }
        }
    }

    /// <summary>
    /// Lists Request instead of GamePlayerIdentification, so it has a GamePlayerID but no
    /// GetGamePlayerID method.
    /// </summary>
    [ProtoContract]
    public class RequestForItemConsumptionData : Payload, RUDP, Request
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int ItemID { get; set; }
    }

    [ProtoContract]
    public class ResponseForItemConsumptionData : Payload, RUDP, Response
    {
        /// <summary>
        /// An occupant is named by both a player index and a game player ID.
        /// </summary>
        [ProtoMember(1)]
        public int OccupantGooglePlayerIndex { get; set; }

        [ProtoMember(2)]
        public int OccupantGamePlayerID { get; set; }

        [ProtoMember(3)]
        public int ItemID { get; set; }

        /// <summary>
        /// True marks the consumption as refused.
        /// </summary>
        [ProtoMember(4)]
        public bool IsImpossible { get; set; }
    }

    /// <summary>
    /// Holds the same player-and-item pair as RequestForItemConsumptionData, but it lists
    /// GamePlayerIdentification and so has GetGamePlayerID.
    /// </summary>
    [ProtoContract]
    public class PlayerConsumeItemData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int ItemID { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// IPlayerActionType is an int, so the sender and the receiver must agree on its numbering,
    /// just as with orientations.
    /// </summary>
    [ProtoContract]
    public class RequestForActionData : Payload, RUDP, Request
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IPlayerActionType { get; set; }
    }

    /// <summary>
    /// Repeats the request's four fields with the same tags 1 to 4 and adds IsSuccess at tag 5.
    /// </summary>
    [ProtoContract]
    public class ResponseForActionData : Payload, RUDP, Response
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IPlayerActionType { get; set; }

        /// <summary>
        /// False is not written on the wire and reads back as false, so a response whose flag was
        /// never set reads as a failure.
        /// </summary>
        [ProtoMember(5)]
        public bool IsSuccess { get; set; }
    }

    [ProtoContract]
    public class FlowerUpdatedData : Payload, RUDP, Notification
    {
        /// <summary>
        /// Flower ownership is keyed by player index, unlike the action messages, which carry
        /// GamePlayerID.
        /// </summary>
        [ProtoMember(1)]
        public int OwnerGooglePlayerIndex { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        /// <summary>
        /// Sent as a float, so growth can be fractional.
        /// </summary>
        [ProtoMember(4)]
        public float GrowthAmount { get; set; }
    }

    /// <summary>
    /// Same layout as PlayerSeismicSlamData below; the distinct ProtoInclude numbers 22 and 23 on
    /// Payload are what separate them.
    /// </summary>
    [ProtoContract]
    public class PlayerSuicidalAttackData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IOrientation { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }

    /// <summary>
    /// Payload's ProtoInclude list already uses every number from 1 to 24, so the next message type
    /// would take a number such as 25.
    /// </summary>
    [ProtoContract]
    public class PlayerSeismicSlamData : Payload, RUDP, GamePlayerIdentification
    {
        [ProtoMember(1)]
        public int GamePlayerID { get; set; }

        [ProtoMember(2)]
        public int BlockPosX { get; set; }

        [ProtoMember(3)]
        public int BlockPosY { get; set; }

        [ProtoMember(4)]
        public int IOrientation { get; set; }

        public int GetGamePlayerID()
        {
            return GamePlayerID;
        }
    }
}
