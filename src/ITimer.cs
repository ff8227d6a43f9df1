// The timer type that CustomTimer, ScaledTimer and UnscaledTimer implement; its members are theirs.
public interface ITimer
{
    void StartTimer();
    void StopTimer();
    void ResetTimer();
    void RestartTimer();
    float ElapsedTime();
    bool IsRunning();
}
