/*
 * Fetches the game version and the ad probability from the server at startup and raises
 * ConfigCheck, which the splash loader polls before it leaves. Both requests run at the same time.
 * ConfigCheck turns true once both have succeeded, or as soon as either one fails.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour 
{
    private static GameConfig _instance;

    private bool configCheck;
    public bool ConfigCheck
    {
        get { return configCheck; }
    }

    private bool syncAdProb;
    private bool checkGameVersion;

    public string GameVersion = "1.0";

    private GameConfig() { }

    static public GameConfig Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void Initialize()
    {
        StartCoroutine(HttpReq.Request<GetGameVersionRes>("GetGameVersion.aspx",
            ProcGetGameVersionSucceed, ProcGetGameConfigFailed));

        StartCoroutine(HttpReq.Request<GetAdProbRes>("GetAdProb.aspx",
            ProcGetAdProbSucceed, ProcGetGameConfigFailed));
    }

    private void ProcGetAdProbSucceed(GetAdProbRes res)
    {
        Debug.Log(res.probability);
        // The invariant culture makes a dot decimal point parse the same way on every device
        // locale.
        PlayerPrefs.SetFloat("AdProb", float.Parse(res.probability, System.Globalization.CultureInfo.InvariantCulture));
        syncAdProb = true;

        if (syncAdProb && checkGameVersion)
            configCheck = true;
    } 

    private void ProcGetGameVersionSucceed(GetGameVersionRes res)
    {
        Debug.Log(res.version);
        // On a version mismatch the store page opens and checkGameVersion stays false, so
        // ConfigCheck is then raised only if a request fails.
        if (GameVersion != res.version)
        {
            Application.OpenURL("market://details?id=com.example.bot12");
            return;
        }

        checkGameVersion = true;

        if (syncAdProb && checkGameVersion)
            configCheck = true;
    }

    private void ProcGetGameConfigFailed(string error)
    {
        configCheck = true;
    }
}
