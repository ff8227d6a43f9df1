/*
 * Starts the Toast Analytics SDK at Start with the game version from GameConfig, and records an
 * activation only when initialization returns 0.
 */
using UnityEngine;
using Toast.Analytics;

public class ToastAnalyticsManager : MonoBehaviour
{
    void Start()
    {
        int result = GameAnalytics.initializeSdk("YOUR_TOAST_APP_KEY", "YOUR_TOAST_COMPANY_ID", GameConfig.Instance.GameVersion,false);
        if (result != 0)
        {
            Debug.Log("Toast Analytics Initilize Error Result : " + result);
            return;
        }
        
        Debug.Log("Toast Anlytics Initilized");
        GameAnalytics.traceActivation();
    }

	void Update()
	{
		
	}
}
