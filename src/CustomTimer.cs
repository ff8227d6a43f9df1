/*
 * Measures elapsed time with a coroutine that runs on the given MonoBehaviour and adds
 * Time.deltaTime each frame while the running flag is set. StartTimer and StopTimer toggle that
 * flag and the coroutine, and the total carries over between runs until ResetTimer zeroes it.
 */
using UnityEngine;
using System.Collections;

public class CustomTimer : ITimer
{
    private MonoBehaviour m_monoBehaviour;
    private bool m_bIsRunning;
    private float m_elapsedTime;
    private IEnumerator m_enumeratorCoTimer;

    public CustomTimer(MonoBehaviour monoBehaviour)
    {
        m_monoBehaviour = monoBehaviour;
    }

    public void StartTimer()
    {
        if(!m_bIsRunning)
        {
            m_bIsRunning = true;
            // Stopping any earlier coroutine first means only one CoTimer adds to m_elapsedTime.
            if(m_enumeratorCoTimer != null)
            {
                m_monoBehaviour.StopCoroutine(m_enumeratorCoTimer);
            }
            m_enumeratorCoTimer = this.CoTimer();
            m_monoBehaviour.StartCoroutine(m_enumeratorCoTimer);
        }
    }
    public void StopTimer()
    {
        if(m_bIsRunning)
        {
            m_bIsRunning = false;
            if(m_enumeratorCoTimer != null)
            {
                m_monoBehaviour.StopCoroutine(m_enumeratorCoTimer);
            }
        }
    }
    public void ResetTimer()
    {
        m_elapsedTime = 0.0f;
    }
    /// <summary>
    /// This leaves the timer stopped at zero, so StartTimer must be called to run it again.
    /// </summary>
    public void RestartTimer()
    {
        this.StopTimer();
        this.ResetTimer();
    }

    public float ElapsedTime()
    {
        return m_elapsedTime;
    }

    public bool IsRunning()
    {
        return m_bIsRunning;
    }

    private IEnumerator CoTimer()
    {
        while(m_bIsRunning)
        {
            // The coroutine yields before adding, so each step adds the scaled length of the frame
            // just ended. With a timeScale of 0, nothing accumulates.
            yield return null;
            m_elapsedTime += Time.deltaTime;
        }
    }
}
