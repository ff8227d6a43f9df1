/*
 * Registers the signed-in Play Games account with the game server, sending its ID and display
 * name. Only a successful answer sets isLogin. After a failure, the next Initialize call tries
 * again; after a success, later calls do nothing.
 */
using UnityEngine;
using GooglePlayGames;

public class ServerLogin : MonoBehaviour
{
    private static ServerLogin _instance;

    private bool isLogin;

    #region 싱글톤
    private ServerLogin() { }

    static public ServerLogin Instance
    {
        get { return _instance; }
    }
    #endregion

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void Initialize()
    {
        if (isLogin)
            return;

        LoginReq req = new LoginReq();
        req.AccountID = PlayGamesPlatform.Instance.GetUserId();
        req.DisplayName = PlayGamesPlatform.Instance.GetUserDisplayName();

        StartCoroutine(HttpReq.Request<LoginReq, LoginRes>("Login.aspx",
            req, ProcLoginSucceed, ProcLoginFailed));
    }

    private void ProcLoginSucceed(LoginRes res)
    {
        isLogin = true;
    }

    private void ProcLoginFailed(string error)
    {
        Debug.LogError(error);
    }
}
