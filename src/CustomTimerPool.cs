/*
 * Keeps a queue of reusable CustomTimer objects bound to one MonoBehaviour, all created in the
 * constructor. GetCustomTimer hands one out stopped and zeroed, or builds a fresh one when the
 * queue is empty. PutCustomTimer stops a timer, zeroes it and queues it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomTimerPool
{
    private int m_poolSize;
    private MonoBehaviour m_monoBehaviour;
    private Queue<CustomTimer> m_queueCustomTimers;

    public int PoolSize
    {
        get { return m_poolSize; }
    }

    public CustomTimerPool(MonoBehaviour monoBehaviour, int poolSize)
    {
        m_poolSize = poolSize;
        m_monoBehaviour = monoBehaviour;
        m_queueCustomTimers = new Queue<CustomTimer>();
        for(int i =0; i < m_poolSize; i++)
        {
            m_queueCustomTimers.Enqueue(new CustomTimer(monoBehaviour));
        }
    }

    public CustomTimer GetCustomTimer()
    {
        CustomTimer cusTimer = null;
        if(m_queueCustomTimers.Count > 0)
        {
            cusTimer = m_queueCustomTimers.Dequeue();
            cusTimer.StopTimer();
            cusTimer.ResetTimer();
        }
        else
        {
            cusTimer = new CustomTimer(m_monoBehaviour);
        }
        return cusTimer;
    }
    public void PutCustomTimer(CustomTimer customTimer)
    {
        customTimer.StopTimer();
        customTimer.ResetTimer();
        // Nothing caps the queue: with a pool of 2, three gets and three puts leave 3 timers
        // queued while PoolSize still reports 2.
        m_queueCustomTimers.Enqueue(customTimer);
    }
}
