/*
 * Static helpers for the game's grid: quarter-turn orientation math, the jump rule for rotatable
 * blocks, cycling through order types, lookup of a named child component, and a simple
 * queue-backed object pool. The orientation helpers return EOrientation.Count as a sentinel for
 * any input they do not map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bot12Enum;

public static class Utilities {
    /// <summary>
    /// Turns a compass orientation one quarter step. For example, North clockwise gives East, and
    /// North anticlockwise gives West.
    /// </summary>
    public static EOrientation NextOrientation(EOrientation ori, ERotationalOrientation rotOri) {
        switch(rotOri) {
            case ERotationalOrientation.Clockwise:
                switch(ori) {
                    case EOrientation.North: return EOrientation.East;
                    case EOrientation.East: return EOrientation.South;
                    case EOrientation.South: return EOrientation.West;
                    case EOrientation.West: return EOrientation.North;
                }
                break;
            case ERotationalOrientation.Anticlockwise:
                switch(ori) {
                    case EOrientation.North: return EOrientation.West;
                    case EOrientation.West: return EOrientation.South;
                    case EOrientation.South: return EOrientation.East;
                    case EOrientation.East: return EOrientation.North;
                }
                break;
        }

        return EOrientation.Count;
    }

    public static EOrientation OppositeOrientation(EOrientation eOri) {
        switch(eOri) {
            case EOrientation.North: return EOrientation.South;
            case EOrientation.East: return EOrientation.West;
            case EOrientation.South: return EOrientation.North;
            case EOrientation.West: return EOrientation.East;
        }

        return EOrientation.Count;
    }

    /// <summary>
    /// 현재 주행하는 블럭에서 포인트 이동이 가능한 방향인지 검사.
    /// </summary>
    public static bool IsJumpAvailable(EOrientation ePlayerOri, block.Block currentBlock, EOrientation eAdjacentBlockOri) {
        // A jump is allowed only toward the side one quarter turn from the player's heading, in
        // the block's own rotation direction. For example, heading North on a clockwise block
        // permits East only. Blocks with any other rotatability never allow a jump.
        if(currentBlock.ERotatablity == ERotatablity.ClockwiseRotatable) {
            if(eAdjacentBlockOri == Utilities.NextOrientation(ePlayerOri, ERotationalOrientation.Clockwise)) {
                return true;
            } else {
                return false;
            }
        } else if(currentBlock.ERotatablity == ERotatablity.AntiClockwiseRotatable) {
            if(eAdjacentBlockOri == Utilities.NextOrientation(ePlayerOri, ERotationalOrientation.Anticlockwise)) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    public static EOrderType NextOrderType(EOrderType currOrder) {
        // Cycles SuicidalAttack to TerritorialOccupation to TerritorialExpansion and back again;
        // any unlisted value restarts at SuicidalAttack.
        switch(currOrder) {
            case EOrderType.SuicidalAttack: {
                    return EOrderType.TerritorialOccupation;
                }
            case EOrderType.TerritorialOccupation: {
                    return EOrderType.TerritorialExpansion;
                }
            case EOrderType.TerritorialExpansion: {
                    return EOrderType.SuicidalAttack;
                }
            default: {
                    return EOrderType.SuicidalAttack;
                }
        }
    }

    #region Static Methods.
    public static T FindComponent<T>(this Transform trfParent, string targetName) where T : Component {
        // Searches the parent itself and all descendants, inactive ones included, and takes the
        // first Transform whose name matches. If none matches, Array.Find yields null and the
        // GetComponent call throws.
        Transform[] transforms = trfParent.GetComponentsInChildren<Transform>(true);
        return Array.Find(transforms, t => t.name.Equals(targetName)).GetComponent<T>();
    }
    #endregion

    #region Nested Types.
    /// <summary>
    /// 오브젝트 풀.
    /// </summary>
    public class ObjectPool<T> {
        #region Fields.
        int m_poolSize;
        Queue<T> m_queueObject;
        #endregion

        #region Constructors.
        public ObjectPool(int poolSize = 100) {
            m_poolSize = poolSize;
            m_queueObject = new Queue<T>();

            // Prefills the queue with poolSize instances made through the parameterless
            // constructor; a size of zero or less leaves it empty.
            for(int i = 0; i < m_poolSize; ++i) {
                m_queueObject.Enqueue(Activator.CreateInstance<T>());
            }
        }
        #endregion

        #region Public Methods.
        public T GetObject() {
            if(m_queueObject.Count > 0) {
                return m_queueObject.Dequeue();
            }

            // An empty pool creates a fresh instance instead of failing. PutObject never caps the
            // queue, so it can grow past poolSize.
            return Activator.CreateInstance<T>();
        }

        public void PutObject(T obj) {
            m_queueObject.Enqueue(obj);
        }
        #endregion
    }
    #endregion
}
