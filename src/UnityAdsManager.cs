/*
 * Keeps one ads component that survives scene loads and is reachable through Instance once Awake
 * has run. It initializes Unity Ads and shows an ad with a stored probability.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
    #region Fields.
    static UnityAdsManager _instance;
    #endregion

    #region Properties.
    private readonly string AppId = "YOUR_UNITY_ADS_GAME_ID";
    #endregion

    #region Constructors.
    private UnityAdsManager()
    {
        
    }
    #endregion

    #region Properties.
    public static UnityAdsManager Instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    #region MonoBehaviour Methods.
    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
        Advertisement.Initialize(AppId);
    }
    #endregion

    #region Public Methods.
    public void ShowAds()
    {
        float adProb = PlayerPrefs.GetFloat("AdProb");
        // Draws a value from 0.00 to 1.00 in 0.01 steps. With AdProb 0.3, 31 of the 101 values
        // show an ad; an unset AdProb reads as 0.
        float randomValue = Random.Range(0, 101) / 100.0f;

        if (Advertisement.IsReady())
        {
            if(randomValue <= adProb)
                Advertisement.Show();
        }
    }
    #endregion
}
