using UnityEngine;

/// <summary>
/// Stopwatch based on Time.time, so it follows timeScale; pausing keeps the accumulated total.
/// </summary>
public class ScaledTimer : ITimer
{
    private bool m_bIsRunning;

    private float m_startTime;
    private float m_stopTime;
    private float m_accStopTime;

    public void StartTimer()
    {
        if(!m_bIsRunning)
        {
            m_bIsRunning = true;
            m_startTime = Time.time;
        }
    }
    public void StopTimer()
    {
        if(m_bIsRunning)
        {
            // Must be read before m_bIsRunning is cleared, since ElapsedTime only adds the running
            // span while running.
            m_accStopTime = this.ElapsedTime();
            m_bIsRunning = false;
            m_stopTime = Time.time;
        }
    }
    /// <summary>
    /// Clears m_accStopTime too, so the time already gathered does not survive a reset.
    /// </summary>
    public void ResetTimer()
    {
        m_accStopTime = 0f;
        m_startTime = m_stopTime = Time.time;
    }
    public void RestartTimer()
    {
        this.ResetTimer();
        this.StartTimer();
    }
    public float ElapsedTime()
    {
        if(m_bIsRunning)
        {
            // Example: 3s accumulated, started again at 10s, now 12s gives 12 - 10 + 3 = 5s.
            return (Time.time - m_startTime + m_accStopTime);
        }
        return m_accStopTime;
    }
    public bool IsRunning()
    {
        return m_bIsRunning;
    }
}
