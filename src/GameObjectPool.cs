/*
 * Keeps pre-built, inactive GameObjects in FIFO queues so they can be reused instead of being
 * instantiated and destroyed each time. Initialize fills four kinds of storage from
 * PrefabManager.Instance: one queue per EPrefabType, and queues keyed by an EPrefabType together
 * with an int index, an EItemType or an EFacilityType. Each GetGameObject overload checks its
 * keys, then either dequeues and activates a pooled object or, when that queue is empty,
 * instantiates a fresh one. The matching put overloads deactivate the object, unparent it and
 * enqueue it again; the delayed forms do this through a coroutine on the MonoBehaviour given to
 * the constructor. Every pre-built object is also recorded in one list, which Destory walks to
 * destroy them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using manager;
using System;
using installation;

/// <summary>
/// Handed-out objects are not tracked. Between a get and a put, the caller holds the object and
/// must return it with the same overload family and keys. A put enqueues into whatever queue its
/// arguments name, and a later get from that queue returns the object as it is.
/// </summary>
public class GameObjectPool
{
    /// <summary>
    /// Queues for types that have a single variant. The keys are fixed by Initialize, and the
    /// one-key get and put overloads throw for any other EPrefabType.
    /// </summary>
    private Dictionary<Bot12Enum.EPrefabType, Queue<GameObject>> DicQueueGameObject { get; set; }
    /// <summary>
    /// Queues per type and variant index. Initialize gives each of its five types the indexes 0 to
    /// 3, which also index the matching PrefabManager arrays, so those arrays need at least four
    /// entries.
    /// </summary>
    private Dictionary<Bot12Enum.EPrefabType, Dictionary<int, Queue<GameObject>>> DicDicQueueGameObject_int { get; set; }
    /// <summary>
    /// Item-related queues, keyed by EnegyPackRed and EnegyPackBlue under Item, ItemGainEffect and
    /// GainedItem.
    /// </summary>
    private Dictionary<Bot12Enum.EPrefabType, Dictionary<Bot12Enum.EItemType, Queue<GameObject>>> DicDicQueueGameObject_EItemType { get; set; }
    /// <summary>
    /// Only Facility with Thorn is registered, so the facility overloads reject every other
    /// facility type.
    /// </summary>
    private Dictionary<Bot12Enum.EPrefabType, Dictionary<Bot12Enum.EFacilityType, Queue<GameObject>>> DicDicQueueGameObject_EFacilityType { get; set; }

    /// <summary>
    /// Records every object built in Initialize, in creation order, for Destory. Objects
    /// instantiated on demand by GetGameObject, and objects handed to a put, are never added here.
    /// </summary>
    private LinkedList<GameObject> LinkedListAllObject { get; set; }

    /// <summary>
    /// Runs the coroutines of the delayed returns. Only the MonoBehaviour constructor sets it, so
    /// with the parameterless constructor it stays null, and a delayed put with a positive waitTime
    /// throws a NullReferenceException at StartCoroutine.
    /// </summary>
    private MonoBehaviour m_monoBehavior;

    /// <summary>
    /// Builds the full pool at once, so PrefabManager.Instance must already hold its prefabs when
    /// this runs.
    /// </summary>
    public GameObjectPool()
    {
        Initialize();
    }

    /// <summary>
    /// Needed whenever a delayed put will be called with a positive waitTime.
    /// </summary>
    public GameObjectPool(MonoBehaviour mono)
    {
        Initialize();
        m_monoBehavior = mono;
    }

    /// <summary>
    /// Pre-instantiates every pooled object, deactivates it, enqueues it and appends it to
    /// LinkedListAllObject. With the counts below it creates 2716 objects up front: 800
    /// single-variant, 1576 index-keyed, 290 item-related and 50 facility objects.
    /// </summary>
    private void Initialize()
    {
        LinkedListAllObject = new LinkedList<GameObject>();
        DicQueueGameObject = new Dictionary<Bot12Enum.EPrefabType, Queue<GameObject>>();
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.Monster, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.DieEffect, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.ExplosionEffect, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.ExplosionReadyEffect, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.ShockWaveEffect, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.JumpEffect, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.TurnEffect, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.Bomb, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.InstantBomb, new Queue<GameObject>());
        DicQueueGameObject.Add(Bot12Enum.EPrefabType.ShockWave, new Queue<GameObject>());

        // Monsters always come from the first entry of PrfMonsters, both here and on the on-demand
        // path in GetGameObject.
        for (int i = 0; i < 10; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfMonsters[0]);
            // Deactivated right after creation, so the object stays hidden and idle until
            // GetGameObject activates it.
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.Monster].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 40; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfDieEffect);
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.DieEffect].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 100; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfExplosionEffect);
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.ExplosionEffect].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 30; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfExplosionReadyEffect);
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.ExplosionReadyEffect].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 10; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfShockWaveEffect);
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.ShockWaveEffect].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 200; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfJumpEffect);
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.JumpEffect].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 200; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfTurnEffect);
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.TurnEffect].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 100; i++)
        {
            // Bomb, InstantBomb and ShockWave have no prefab: each is an empty named GameObject
            // with its component added, and GetGameObject builds on-demand ones the same way.
            // AddComponent runs while the object is still active, so the component's Awake and
            // OnEnable run here, before SetActive(false) disables it.
            GameObject obj = new GameObject("Bomb");
            obj.AddComponent<Bomb>();
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.Bomb].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 100; i++)
        {
            GameObject obj = new GameObject("InstantBomb");
            obj.AddComponent<InstantBomb>();
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.InstantBomb].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
        for (int i = 0; i < 10; i++)
        {
            GameObject obj = new GameObject("ShockWave");
            obj.AddComponent<ShockWave>();
            obj.SetActive(false);
            DicQueueGameObject[Bot12Enum.EPrefabType.ShockWave].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }

        DicDicQueueGameObject_int = new Dictionary<Bot12Enum.EPrefabType, Dictionary<int, Queue<GameObject>>>();
        DicDicQueueGameObject_int.Add(Bot12Enum.EPrefabType.Champion, new Dictionary<int, Queue<GameObject>>());
        DicDicQueueGameObject_int.Add(Bot12Enum.EPrefabType.Minion, new Dictionary<int, Queue<GameObject>>());
        DicDicQueueGameObject_int.Add(Bot12Enum.EPrefabType.BlockChangeEffect, new Dictionary<int, Queue<GameObject>>());
        DicDicQueueGameObject_int.Add(Bot12Enum.EPrefabType.RespawnEffect, new Dictionary<int, Queue<GameObject>>());
        DicDicQueueGameObject_int.Add(Bot12Enum.EPrefabType.Flower, new Dictionary<int, Queue<GameObject>>());
        // Every index-keyed type gets the same four variant indexes 0, 1, 2 and 3. These keys
        // drive the loops below and the index checks in the int overloads.
        foreach (var dic in DicDicQueueGameObject_int.Values)
        {
            dic.Add(0, new Queue<GameObject>());
            dic.Add(1, new Queue<GameObject>());
            dic.Add(2, new Queue<GameObject>());
            dic.Add(3, new Queue<GameObject>());
        }

        // Each key doubles as the index into the prefab array. With 2 copies per key, Champions
        // get 8 objects: two each of PrfChampions[0] to PrfChampions[3].
        foreach (KeyValuePair<int, Queue<GameObject>> kv in DicDicQueueGameObject_int[Bot12Enum.EPrefabType.Champion])
        {
            int index = kv.Key;
            Queue<GameObject> que = kv.Value;
            for (int i = 0; i < 2; i++)
            {
                GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfChampions[index]);
                obj.SetActive(false);
                que.Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }
        // 12 copies per index give 48 minions.
        foreach (KeyValuePair<int, Queue<GameObject>> kv in DicDicQueueGameObject_int[Bot12Enum.EPrefabType.Minion])
        {
            int index = kv.Key;
            Queue<GameObject> que = kv.Value;
            for (int i = 0; i < 12; i++)
            {
                GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfMinions[index]);
                obj.SetActive(false);
                que.Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }
        // 200 copies per index give 800 block change effects; RespawnEffect and Flower below give
        // 400 and 320.
        foreach (KeyValuePair<int, Queue<GameObject>> kv in DicDicQueueGameObject_int[Bot12Enum.EPrefabType.BlockChangeEffect])
        {
            int index = kv.Key;
            Queue<GameObject> que = kv.Value;
            for (int i = 0; i < 200; i++)
            {
                GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfBlockChangeEffects[index]);
                obj.SetActive(false);
                que.Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }
        foreach (KeyValuePair<int, Queue<GameObject>> kv in DicDicQueueGameObject_int[Bot12Enum.EPrefabType.RespawnEffect])
        {
            int index = kv.Key;
            Queue<GameObject> que = kv.Value;
            for (int i = 0; i < 100; i++)
            {
                GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfRespawnEffects[index]);
                obj.SetActive(false);
                que.Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }
        foreach (KeyValuePair<int, Queue<GameObject>> kv in DicDicQueueGameObject_int[Bot12Enum.EPrefabType.Flower])
        {
            int index = kv.Key;
            Queue<GameObject> que = kv.Value;
            for (int i = 0; i < 80; i++)
            {
                GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfFlowers[index]);
                obj.SetActive(false);
                que.Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }

        DicDicQueueGameObject_EItemType = new Dictionary<Bot12Enum.EPrefabType, Dictionary<Bot12Enum.EItemType, Queue<GameObject>>>();
        DicDicQueueGameObject_EItemType.Add(Bot12Enum.EPrefabType.Item, new Dictionary<Bot12Enum.EItemType, Queue<GameObject>>());
        DicDicQueueGameObject_EItemType.Add(Bot12Enum.EPrefabType.ItemGainEffect, new Dictionary<Bot12Enum.EItemType, Queue<GameObject>>());
        DicDicQueueGameObject_EItemType.Add(Bot12Enum.EPrefabType.GainedItem, new Dictionary<Bot12Enum.EItemType, Queue<GameObject>>());
        // Both item keys are added under all three item-related types, so any of these pairs
        // passes the checks in the EItemType overloads.
        foreach (Dictionary<Bot12Enum.EItemType, Queue<GameObject>> dic in DicDicQueueGameObject_EItemType.Values)
        {
            dic.Add(Bot12Enum.EItemType.EnegyPackRed, new Queue<GameObject>());
            dic.Add(Bot12Enum.EItemType.EnegyPackBlue, new Queue<GameObject>());
        }
        // Red and blue share one loop: a red item is built on every pass and a blue one only while
        // i < 10. This gives 80 red items from PrfItems[0] and 10 blue items from PrfItems[1].
        for (int i = 0; i < 80; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfItems[0]);
            obj.SetActive(false);
            DicDicQueueGameObject_EItemType[Bot12Enum.EPrefabType.Item][Bot12Enum.EItemType.EnegyPackRed].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
            if (i < 10)
            {
                obj = GameObject.Instantiate(PrefabManager.Instance.PrfItems[1]);
                obj.SetActive(false);
                DicDicQueueGameObject_EItemType[Bot12Enum.EPrefabType.Item][Bot12Enum.EItemType.EnegyPackBlue].Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }
        // Same pattern: 100 red and 10 blue gain effects.
        for (int i = 0; i < 100; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfItemGainEffects[0]);
            obj.SetActive(false);
            DicDicQueueGameObject_EItemType[Bot12Enum.EPrefabType.ItemGainEffect][Bot12Enum.EItemType.EnegyPackRed].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
            if (i < 10)
            {
                obj = GameObject.Instantiate(PrefabManager.Instance.PrfItemGainEffects[1]);
                obj.SetActive(false);
                DicDicQueueGameObject_EItemType[Bot12Enum.EPrefabType.ItemGainEffect][Bot12Enum.EItemType.EnegyPackBlue].Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }
        // Same pattern: 80 red and 10 blue gained items.
        for (int i = 0; i < 80; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfGainedItems[0]);
            obj.SetActive(false);
            DicDicQueueGameObject_EItemType[Bot12Enum.EPrefabType.GainedItem][Bot12Enum.EItemType.EnegyPackRed].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
            if (i < 10)
            {
                obj = GameObject.Instantiate(PrefabManager.Instance.PrfGainedItems[1]);
                obj.SetActive(false);
                DicDicQueueGameObject_EItemType[Bot12Enum.EPrefabType.GainedItem][Bot12Enum.EItemType.EnegyPackBlue].Enqueue(obj);
                LinkedListAllObject.AddLast(obj);
            }
        }

        // Only Thorn is filled, with 50 copies of PrfFacilities[0].
        DicDicQueueGameObject_EFacilityType = new Dictionary<Bot12Enum.EPrefabType, Dictionary<Bot12Enum.EFacilityType, Queue<GameObject>>>();
        DicDicQueueGameObject_EFacilityType.Add(Bot12Enum.EPrefabType.Facility, new Dictionary<Bot12Enum.EFacilityType, Queue<GameObject>>());
        DicDicQueueGameObject_EFacilityType[Bot12Enum.EPrefabType.Facility].Add(Bot12Enum.EFacilityType.Thorn, new Queue<GameObject>());
        for (int i = 0; i < 50; i++)
        {
            GameObject obj = GameObject.Instantiate(PrefabManager.Instance.PrfFacilities[0]);
            obj.SetActive(false);
            DicDicQueueGameObject_EFacilityType[Bot12Enum.EPrefabType.Facility][Bot12Enum.EFacilityType.Thorn].Enqueue(obj);
            LinkedListAllObject.AddLast(obj);
        }
    }


    /// <summary>
    /// Destroys only the objects recorded in LinkedListAllObject, including pre-built ones
    /// currently handed out to callers. Unity carries out GameObject.Destroy at the end of the
    /// current frame. Objects made on demand are not reached. The queues and list keep their
    /// entries, which then refer to destroyed objects.
    /// </summary>
    public void Destory()
    {
        foreach (var obj in LinkedListAllObject)
        {
            GameObject.Destroy(obj);
        }
    }

    /// <summary>
    /// Serves single-variant types. A type outside DicQueueGameObject throws before any queue is
    /// touched.
    /// </summary>
    public GameObject GetGameObject(Bot12Enum.EPrefabType ePrefabType)
    {
        if (DicQueueGameObject.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        GameObject ret = null;
        // A pooled object is reactivated before it is returned, so its OnEnable runs each time it
        // is taken. It keeps the transform and component state from its last use.
        if (DicQueueGameObject[ePrefabType].Count > 0)
        {
            ret = DicQueueGameObject[ePrefabType].Dequeue();
            ret.SetActive(true);
        }
        else
        { 
            // When the queue is empty, a new object is made instead, and there is no cap. For
            // example, the eleventh Monster taken while none have been returned is a new instance.
            // New objects are active as built, since Instantiate copies the prefab's active state
            // and a new GameObject starts active. They are not added to LinkedListAllObject.
            switch (ePrefabType)
            {
                case Bot12Enum.EPrefabType.Monster:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfMonsters[0]);
                    break;
                case Bot12Enum.EPrefabType.DieEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfDieEffect);
                    break;
                case Bot12Enum.EPrefabType.ExplosionEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfExplosionEffect);
                    break;
                case Bot12Enum.EPrefabType.ExplosionReadyEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfExplosionReadyEffect);
                    break;
                case Bot12Enum.EPrefabType.ShockWaveEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfShockWaveEffect);
                    break;
                case Bot12Enum.EPrefabType.JumpEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfJumpEffect);
                    break;
                case Bot12Enum.EPrefabType.TurnEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfTurnEffect);
                    break;
                case Bot12Enum.EPrefabType.Bomb:
                    ret = new GameObject("Bomb");
                    ret.AddComponent<Bomb>();
                    break;
                case Bot12Enum.EPrefabType.InstantBomb:
                    ret = new GameObject("InstantBomb");
                    ret.AddComponent<InstantBomb>();
                    break;
                case Bot12Enum.EPrefabType.ShockWave:
                    ret = new GameObject("ShockWave");
                    ret.AddComponent<ShockWave>();
                    break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Serves the index-keyed types. The index must be one of the keys 0 to 3 set up in Initialize
    /// or an exception is thrown, which also keeps the on-demand prefab array lookups within those
    /// keys.
    /// </summary>
    public GameObject GetGameObject(Bot12Enum.EPrefabType ePrefabType, int index)
    {
        if (DicDicQueueGameObject_int.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_int[ePrefabType].ContainsKey(index) == false)
        {
            throw new Exception("invalid index.");
        }

        GameObject ret = null;
        if (DicDicQueueGameObject_int[ePrefabType][index].Count > 0)
        {
            ret = DicDicQueueGameObject_int[ePrefabType][index].Dequeue();
            ret.SetActive(true);
        }
        else
        {
            switch (ePrefabType)
            {
                case Bot12Enum.EPrefabType.Champion:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfChampions[index]);
                    break;
                case Bot12Enum.EPrefabType.Minion:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfMinions[index]);
                    break;
                case Bot12Enum.EPrefabType.BlockChangeEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfBlockChangeEffects[index]);
                    break;
                case Bot12Enum.EPrefabType.RespawnEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfRespawnEffects[index]);
                    break;
                case Bot12Enum.EPrefabType.Flower:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfFlowers[index]);
                    break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Serves Item, ItemGainEffect and GainedItem. Any other type, such as Monster, throws the
    /// EPrefabType exception here.
    /// </summary>
    public GameObject GetGameObject(Bot12Enum.EPrefabType ePrefabType, Bot12Enum.EItemType eItemType)
    {
        if (DicDicQueueGameObject_EItemType.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_EItemType[ePrefabType].ContainsKey(eItemType) == false)
        {
            throw new Exception("invalid EItemType.");
        }

        GameObject ret = null;
        if (DicDicQueueGameObject_EItemType[ePrefabType][eItemType].Count > 0)
        {
            ret = DicDicQueueGameObject_EItemType[ePrefabType][eItemType].Dequeue();
            ret.SetActive(true);
        }
        else
        {
            // On-demand objects index the prefab arrays by the EItemType's integer value, whereas
            // Initialize uses fixed indexes 0 for red and 1 for blue. Both paths pick the same
            // prefab only when EnegyPackRed is 0 and EnegyPackBlue is 1.
            switch (ePrefabType)
            {
                case Bot12Enum.EPrefabType.Item:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfItems[(int)eItemType]);
                    break;
                case Bot12Enum.EPrefabType.ItemGainEffect:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfItemGainEffects[(int)eItemType]);
                    break;
                case Bot12Enum.EPrefabType.GainedItem:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfGainedItems[(int)eItemType]);
                    break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Only Facility with Thorn passes both checks.
    /// </summary>
    public GameObject GetGameObject(Bot12Enum.EPrefabType ePrefabType, Bot12Enum.EFacilityType eFacilityType)
    {
        if (DicDicQueueGameObject_EFacilityType.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_EFacilityType[ePrefabType].ContainsKey(eFacilityType) == false)
        {
            throw new Exception("invalid EFacilityType.");
        }

        GameObject ret = null;
        if (DicDicQueueGameObject_EFacilityType[ePrefabType][eFacilityType].Count > 0)
        {
            ret = DicDicQueueGameObject_EFacilityType[ePrefabType][eFacilityType].Dequeue();
            ret.SetActive(true);
        }
        else
        {
            // The on-demand path uses the EFacilityType's integer value as the PrfFacilities
            // index, while Initialize always used index 0 for Thorn.
            switch (ePrefabType)
            {
                case Bot12Enum.EPrefabType.Facility:
                    ret = GameObject.Instantiate(PrefabManager.Instance.PrfFacilities[(int)eFacilityType]);
                    break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns an object to its single-variant queue immediately. The key is checked but objTarget
    /// is not: a null or destroyed object throws at SetActive. Nothing checks that the object came
    /// from this queue or is not already queued, so putting one object twice lets two later gets
    /// hand out the same instance.
    /// </summary>
    public void PutGameObject(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType)
    {
        if (DicQueueGameObject.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        objTarget.SetActive(false);
        // Once detached, the object is no longer destroyed along with its former parent, and it
        // moves to the scene root.
        objTarget.transform.parent = null;

        DicQueueGameObject[ePrefabType].Enqueue(objTarget);
    }
    /// <summary>
    /// Like PutGameObject, but with a positive waitTime the object stays active and in place for
    /// that many seconds before being returned. The key is validated at call time, not when the
    /// wait ends. A waitTime of zero or less returns the object at once and does not use
    /// m_monoBehavior.
    /// </summary>
    public void PutGameObjectDelayed(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, float waitTime)
    {
        if (DicQueueGameObject.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (waitTime > 0f)
        {
            // The coroutine runs on m_monoBehavior. If that MonoBehaviour's GameObject is
            // deactivated or destroyed during the wait, the coroutine stops and the object never
            // returns to the queue.
            m_monoBehavior.StartCoroutine(CoDelayTask(() =>
                {
                    // Unity's overloaded == treats a destroyed object as null, so an object
                    // destroyed during the wait is skipped instead of throwing.
                    if(objTarget == null)
                        return;
                    objTarget.SetActive(false);
                    objTarget.transform.parent = null;

                    DicQueueGameObject[ePrefabType].Enqueue(objTarget);

                }, waitTime));
        }
        else
        {
            objTarget.SetActive(false);
            objTarget.transform.parent = null;

            DicQueueGameObject[ePrefabType].Enqueue(objTarget);
        }
    }

    /// <summary>
    /// Returns an object to the queue for its type and variant index, which must be 0 to 3. Nothing
    /// checks which prefab the object came from, so an object returned under another index is later
    /// handed out for that index.
    /// </summary>
    public void PutGameObject(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, int index)
    {
        if (DicDicQueueGameObject_int.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_int[ePrefabType].ContainsKey(index) == false)
        {
            throw new Exception("invalid index.");
        }


        objTarget.SetActive(false);
        objTarget.transform.parent = null;

        DicDicQueueGameObject_int[ePrefabType][index].Enqueue(objTarget);
    }

    /// <summary>
    /// Delayed form of the index-keyed put. Both keys are checked now, and the same timing and null
    /// rules apply as in the single-variant delayed put.
    /// </summary>
    public void PutGameObjectDelayed(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, int index, float waitTime)
    {
        if (DicDicQueueGameObject_int.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_int[ePrefabType].ContainsKey(index) == false)
        {
            throw new Exception("invalid index.");
        }

        if (waitTime > 0f)
        {
            m_monoBehavior.StartCoroutine(CoDelayTask(() =>
                    {
                        if(objTarget == null)
                            return;
                        objTarget.SetActive(false);
                        objTarget.transform.parent = null;

                        DicDicQueueGameObject_int[ePrefabType][index].Enqueue(objTarget);

                    }, waitTime));
        }
        else
        {
            objTarget.SetActive(false);
            objTarget.transform.parent = null;

            DicDicQueueGameObject_int[ePrefabType][index].Enqueue(objTarget);
        }
    }
    /// <summary>
    /// Returns an item-related object to its EItemType queue. For example, a red item taken with
    /// (Item, EnegyPackRed) goes back with the same pair.
    /// </summary>
    public void PutGameObject(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, Bot12Enum.EItemType eItemType)
    {
        if (DicDicQueueGameObject_EItemType.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_EItemType[ePrefabType].ContainsKey(eItemType) == false)
        {
            throw new Exception("invalid EItemType.");
        }


        objTarget.SetActive(false);
        objTarget.transform.parent = null;

        DicDicQueueGameObject_EItemType[ePrefabType][eItemType].Enqueue(objTarget);
    }

    /// <summary>
    /// Delayed item put: validation happens now, and the enqueue happens after waitTime seconds, or
    /// at once if waitTime is not positive.
    /// </summary>
    public void PutGameObjectDelayed(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, Bot12Enum.EItemType eItemType, float waitTime)
    {
        if (DicDicQueueGameObject_EItemType.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_EItemType[ePrefabType].ContainsKey(eItemType) == false)
        {
            throw new Exception("invalid EItemType.");
        }

        if (waitTime > 0f)
        {
            m_monoBehavior.StartCoroutine(CoDelayTask(
                    () =>
                    {
                        if(objTarget == null)
                            return;

                        objTarget.SetActive(false);
                        objTarget.transform.parent = null;

                        DicDicQueueGameObject_EItemType[ePrefabType][eItemType].Enqueue(objTarget);

                    }, waitTime));
        }
        else
        {
            objTarget.SetActive(false);
            objTarget.transform.parent = null;

            DicDicQueueGameObject_EItemType[ePrefabType][eItemType].Enqueue(objTarget);
        }
    }

    /// <summary>
    /// Returns a facility object; only (Facility, Thorn) is accepted.
    /// </summary>
    public void PutGameObject(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, Bot12Enum.EFacilityType eFacilityType)
    {
        if (DicDicQueueGameObject_EFacilityType.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_EFacilityType[ePrefabType].ContainsKey(eFacilityType) == false)
        {
            throw new Exception("invalid EFacilityType.");
        }


        objTarget.SetActive(false);
        objTarget.transform.parent = null;

        DicDicQueueGameObject_EFacilityType[ePrefabType][eFacilityType].Enqueue(objTarget);
    }

    /// <summary>
    /// This float overload of the facility put delays the return the same way the
    /// PutGameObjectDelayed overloads do, including the need for m_monoBehavior when waitTime is
    /// positive.
    /// </summary>
    public void PutGameObject(GameObject objTarget, Bot12Enum.EPrefabType ePrefabType, Bot12Enum.EFacilityType eFacilityType, float waitTime)
    {
        if (DicDicQueueGameObject_EFacilityType.ContainsKey(ePrefabType) == false)
        {
            throw new Exception("invalid EPrefabType.");
        }

        if (DicDicQueueGameObject_EFacilityType[ePrefabType].ContainsKey(eFacilityType) == false)
        {
            throw new Exception("invalid EFacilityType.");
        }

        if (waitTime > 0f)
        {
            m_monoBehavior.StartCoroutine(CoDelayTask(() =>
                    {
                        if(objTarget == null)
                            return;

                        objTarget.SetActive(false);
                        objTarget.transform.parent = null;

                        DicDicQueueGameObject_EFacilityType[ePrefabType][eFacilityType].Enqueue(objTarget);
                    }, waitTime));
        }
        else
        {
            objTarget.SetActive(false);
            objTarget.transform.parent = null;

            DicDicQueueGameObject_EFacilityType[ePrefabType][eFacilityType].Enqueue(objTarget);
        }
    }


    /// <summary>
    /// Waits waitTime seconds and then runs action once. WaitForSeconds uses scaled time, so while
    /// Time.timeScale is 0 the wait does not end. With a non-positive waitTime, action runs during
    /// StartCoroutine's first step without waiting.
    /// </summary>
    private IEnumerator CoDelayTask(Action action, float waitTime)
    {
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        action();
    }
}
