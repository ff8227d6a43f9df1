/*
 * Keeps ready-made Packet objects and payload objects so networking code can reuse them instead of
 * allocating new ones for each message. Initialize must run before any Get or Put call, because
 * the pools stay null until it builds them. Get methods dequeue an object, or create a new one
 * when the queue is empty. Put methods always enqueue, so a queue can grow past its starting size.
 * Destroy empties everything and drops the singleton, and the next Instance read yields a new pool
 * that is not yet initialized.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region 풀링 하는 방식
// 여러 클래스에서 빌려갈 수 있도록 하자. -> Dictionary를 이용해 클래스 별로 관리하자.
#endregion

namespace network
{
    public class NetworkDataPool
    {
        #region 싱글톤
        /// <summary>
        /// Null until Instance is first read, and null again after Destroy.
        /// </summary>
        static private NetworkDataPool oneInstance = null;

        private NetworkDataPool() { }

        /// <summary>
        /// Created on first access with a plain null check; creating it does not build the pools,
        /// which Initialize does.
        /// </summary>
        static public NetworkDataPool Instance
        {
            get
            {
                if (oneInstance == null)
                    oneInstance = new NetworkDataPool();

                return oneInstance;
            }
        }
        #endregion

        #region 프로퍼티
        /// <summary>
        /// Holds only the packets that are currently free; packets lent out are not tracked.
        /// </summary>
        private Queue<Packet> QueuePacket { get; set; }
        /// <summary>
        /// Keyed by concrete payload type. GetPayload indexes it directly, so only types registered
        /// in Initialize can be requested, and an unregistered T makes the Dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, Queue<Payload>> DicQueuePayload { get; set; }
        #endregion

        public void Initialize()
        {
            // Replacing the collections means a second Initialize starts from fresh pools; objects
            // lent from the old pools go into the new queues when they are put back.
            QueuePacket = new Queue<Packet>();

            for (int i = 0; i < 4096; i++)
                QueuePacket.Enqueue(new Packet());

            DicQueuePayload = new Dictionary<Type, Queue<Payload>>();

            //Key = SimpleData 타입 , Value = SimpleData가 들어갈 Queue
            Queue<Payload> payloads;

            #region SimpleData
            // Each block below follows the same steps: make a new queue, fill it with a fixed
            // count of fresh instances of one type, and add it under that type's key.
            // Dictionary.Add throws on a repeated key, so each type may be registered only once in
            // this method.
            payloads = new Queue<Payload>();

            for (int i = 0; i < 128; i++)
                payloads.Enqueue(new SimpleData());

            DicQueuePayload.Add(typeof(SimpleData), payloads);
            #endregion

            #region SimpleDataAck
            payloads = new Queue<Payload>();

            for (int i = 0; i < 128; i++)
                payloads.Enqueue(new SimpleDataAck());

            DicQueuePayload.Add(typeof(SimpleDataAck), payloads);
            #endregion

            #region GamePlayerInfoData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 20; i++)
                payloads.Enqueue(new GamePlayerInfoData());

            DicQueuePayload.Add(typeof(GamePlayerInfoData), payloads);
            #endregion

            #region ItemGenerationData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 256; i++)
                payloads.Enqueue(new ItemGenerationData());

            DicQueuePayload.Add(typeof(ItemGenerationData), payloads);
            #endregion

            #region PlayerJumpData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 1024; i++)
                payloads.Enqueue(new PlayerJumpData());

            DicQueuePayload.Add(typeof(PlayerJumpData), payloads);
            #endregion

            #region PlayerTurnData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 1024; i++)
                payloads.Enqueue(new PlayerTurnData());

            DicQueuePayload.Add(typeof(PlayerTurnData), payloads);
            #endregion

            #region PlayerRespawnData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerRespawnData());

            DicQueuePayload.Add(typeof(PlayerRespawnData), payloads);
            #endregion

            #region PlayerDieData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerDieData());

            DicQueuePayload.Add(typeof(PlayerDieData), payloads);
            #endregion

            #region PlayerPlantFlowerData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 256; i++)
                payloads.Enqueue(new PlayerPlantFlowerData());

            DicQueuePayload.Add(typeof(PlayerPlantFlowerData), payloads);
            #endregion
            
            #region PlayerRaiseFlowerData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerRaiseFlowerData());

            DicQueuePayload.Add(typeof(PlayerRaiseFlowerData), payloads);
            #endregion

            #region PlayerReduceFlowerData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerReduceFlowerData());

            DicQueuePayload.Add(typeof(PlayerReduceFlowerData), payloads);
            #endregion

            #region PlayerInstallBombData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 256; i++)
                payloads.Enqueue(new PlayerInstallBombData());

            DicQueuePayload.Add(typeof(PlayerInstallBombData), payloads);
            #endregion

            #region PlayerGiveOrderData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 256; i++)
                payloads.Enqueue(new PlayerGiveOrderData());

            DicQueuePayload.Add(typeof(PlayerGiveOrderData), payloads);
            #endregion

            #region AcknowledgeData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 2048; i++)
                payloads.Enqueue(new AcknowledgeData());

            DicQueuePayload.Add(typeof(AcknowledgeData), payloads);
            #endregion

            #region RequestForItemConsumption
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new RequestForItemConsumptionData());

            DicQueuePayload.Add(typeof(RequestForItemConsumptionData), payloads);
            #endregion

            #region ResponseForItemConsumption
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new ResponseForItemConsumptionData());

            DicQueuePayload.Add(typeof(ResponseForItemConsumptionData), payloads);
            #endregion

            #region PlayerConsumeItemData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerConsumeItemData());

            DicQueuePayload.Add(typeof(PlayerConsumeItemData), payloads);
            #endregion

            #region RequestForAction
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new RequestForActionData());

            DicQueuePayload.Add(typeof(RequestForActionData), payloads);
            #endregion

            #region ResponseForAction
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new ResponseForActionData());

            DicQueuePayload.Add(typeof(ResponseForActionData), payloads);
            #endregion

            #region FlowerUpdatedData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new FlowerUpdatedData());

            DicQueuePayload.Add(typeof(FlowerUpdatedData), payloads);
            #endregion            
            
            #region PlayerSuicidalAttackData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerSuicidalAttackData());

            DicQueuePayload.Add(typeof(PlayerSuicidalAttackData), payloads);
            #endregion            
            
            #region PlayerSeismicSlamData
            payloads = new Queue<Payload>();

            for (int i = 0; i < 512; i++)
                payloads.Enqueue(new PlayerSeismicSlamData());

            DicQueuePayload.Add(typeof(PlayerSeismicSlamData), payloads);
            #endregion
        }

        /// <summary>
        /// Empties the queues before dropping the dictionary, then resets the singleton. This
        /// object keeps its emptied collections, while Instance hands out a new pool that needs
        /// Initialize.
        /// </summary>
        public void Destroy()
        {
            QueuePacket.Clear();

            foreach (var item in DicQueuePayload.Values)
                item.Clear();

            DicQueuePayload.Clear();
            oneInstance = null;
        }

        public Packet GetPacket()
        {
            // An empty queue is not an error: a new packet is returned, and putting it back later
            // enlarges the pool by one.
            if (QueuePacket.Count > 0)
                return QueuePacket.Dequeue();
            
            return new Packet();
        }

        public void PutPacket(Packet packet)
        {
            // Only the reference is cleared; the payload it held is not returned to its queue,
            // which PutPacketWithPayload does.
            packet.Data = null;
            QueuePacket.Enqueue(packet);
        }

        public T GetPayload<T>() where T : Payload
        {
            Type type = typeof(T);

            // The cast holds because PutPayload files each object under its runtime type, so a
            // queue holds only instances of its key type.
            if (DicQueuePayload[type].Count > 0)
                return (T)DicQueuePayload[type].Dequeue();

            // Activator.CreateInstance<T> needs a public parameterless constructor; for a payload
            // type without one, this fallback throws.
            return Activator.CreateInstance<T>();
        }

        public void PutPayload<T>(T data) where T : Payload
        {
            // The runtime type, not T, picks the queue, so a payload passed through a base-typed
            // reference still goes back to its own type's queue. Only a null argument falls back
            // to T.
            Type type = data == null ? typeof(T) : data.GetType();
            
            // An object of a type that was never registered is only logged and is left out of the
            // pool.
            if (DicQueuePayload.ContainsKey(type))
                DicQueuePayload[type].Enqueue(data);
            else
                Debug.Log("뭐.." + data.GetType());
        }

        /// <summary>
        /// Lends a packet with a payload of type T attached; PutPacketWithPayload returns both.
        /// </summary>
        public Packet GetPacketWithPayload<T>() where T : Payload
        {
            Packet packet = GetPacket();
            T data = GetPayload<T>();

            packet.Data = data;

            return packet;
        }

        public void PutPacketWithPayload<T>(Packet packet) where T : Payload
        {
            // The payload goes back first, routed by its runtime type; a packet without data is
            // returned on its own.
            if (packet.Data != null)
            {
                PutPayload(packet.Data);
                // Cleared before PutPacket, so a pooled packet never points at a payload that is
                // already back in its queue.
                packet.Data = null;
            }

            PutPacket(packet);
        }
    }
}
