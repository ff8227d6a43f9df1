/*
 * Measures real time from Time.unscaledTime, which timeScale does not slow. The elapsed time is
 * the current run since the last start plus the time saved in m_accStopTime at each stop.
 */
using UnityEngine;

public class UnscaledTimer : ITimer
{
    private bool m_bIsRunning;

    private float m_startTime;
    private float m_stopTime;
    private float m_accStopTime;

    public void StartTimer()
    {
        if (!m_bIsRunning)
        {
            m_bIsRunning = true;
            m_startTime = Time.unscaledTime;
        }
    }
    public void StopTimer()
    {
        if (m_bIsRunning)
        {
            this.m_accStopTime = this.ElapsedTime();
            m_bIsRunning = false;
            m_stopTime = Time.unscaledTime;
        }
    }
    public void ResetTimer()
    {
        m_accStopTime = 0f;
        m_startTime = m_stopTime = Time.unscaledTime;
    }
    public void RestartTimer()
    {
        // If the timer is already running, StartTimer does nothing. ResetTimer has already moved
        // the start to now, so the count continues from 0.
        this.ResetTimer();
        this.StartTimer();
    }
    public float ElapsedTime()
    {
        if (m_bIsRunning)
        {
            return (Time.unscaledTime - m_startTime + m_accStopTime);
        }
        return m_accStopTime;
    }
    public bool IsRunning()
    {
        return m_bIsRunning;
    }
}
