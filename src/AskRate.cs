/*
 * Counts plays in PlayerPrefs and shows a rating prompt on every fifth counted play. CheckAskRate
 * uses the ComponentFinder that Start caches, so it must not run before Start. Choosing yes or no
 * stores the completion flag as "true", which stops all later prompts; "not yet" only closes the
 * panel.
 */
using UnityEngine;
using Toast.Analytics;
using Newtonsoft.Json;

public class AskRate : MonoBehaviour
{
    private static AskRate _instance;

    private ComponentFinder finder;

    private readonly string AskRateComplete = "AskRateComplete";
    private readonly string AskRateCountKey = "AskRateCount";

    #region 싱글톤
    private AskRate() { }

    static public AskRate Instance
    {
        get { return _instance; }
    }
    #endregion

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    private void Start()
    {
        finder = ComponentFinder.Instance;
    }

    public void CheckAskRate()
    {
        int playCount;

        // Only a missing flag key resets the count, so the first call stores 1; later calls
        // continue from the saved value.
        if (!PlayerPrefs.HasKey(AskRateComplete))
        {
            playCount = 0;
            PlayerPrefs.SetString(AskRateComplete, "false");
        }

        else
            playCount = PlayerPrefs.GetInt(AskRateCountKey);

        playCount++;
        PlayerPrefs.SetInt(AskRateCountKey, playCount);
        PlayerPrefs.Save();

        // Sends the new count plus seven, so the third play reports 10.
        GameAnalytics.traceLevelUp(playCount + 7);

        if (PlayerPrefs.GetString(AskRateComplete) != "true" && playCount % 5 == 0)
            SwitchAskRatePanel(true);
    }

    private void SwitchAskRatePanel(bool enable)
    {
        finder.UguiInvisible = enable;
        finder.PanelAskRate = enable;
    }

    #region 패널 버튼 이벤트 콜백
    public void ButtonEventYes()
    {
        Application.OpenURL("market://details?id=com.example.fallinggirlslite_global");
        PlayerPrefs.SetString(AskRateComplete, "true");
        PlayerPrefs.Save();
        SwitchAskRatePanel(false);
    }

    public void ButtonEventNo()
    {
        PlayerPrefs.SetString(AskRateComplete, "true");
        PlayerPrefs.Save();
        SwitchAskRatePanel(false);
    }

    public void ButtonEventNotyet()
    {
        // Raising the count moves the next prompt one play earlier: dismissing at 5 stores 6, the
        // next check makes it 7, and the panel returns at 10 after four more plays instead of
        // five.
        int askCount = PlayerPrefs.GetInt(AskRateCountKey);
        PlayerPrefs.SetInt(AskRateCountKey, askCount + 1);
        PlayerPrefs.Save();
        SwitchAskRatePanel(false);
    }
    #endregion
}
