/*
 * Drives the ranking panel. Initialize opens it, clears old rows and starts two requests whose
 * answers arrive separately. The ranking answer builds one row per entry under the grid and
 * centers the view on the player's own row. The remaining-time answer starts a one-second
 * countdown shown in the reset labels. isRankingPanel links the two: closing the panel stops the
 * countdown, and a countdown that reaches zero while the panel is open calls Initialize again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using Toast.Analytics;

public class Ranking : MonoBehaviour
{
    private static Ranking _instance;

    public GameObject prefUserRank;
    public GameObject prefMyRank;

    private ComponentFinder finder;

    /// <summary>
    /// Rows made from the last ranking answer, kept so the next Initialize can destroy them.
    /// </summary>
    private List<GameObject> rankerList = new List<GameObject>();

    /// <summary>
    /// Handle of the running countdown, so a newer remaining-time answer can stop the old one.
    /// </summary>
    private IEnumerator remainTime;

    private bool isRankingPanel;
    public bool IsRankingPanel
    {
        get { return isRankingPanel; }
    }

    #region 싱글톤
    private Ranking() { }

    static public Ranking Instance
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

    public void Initialize()
    {
        isRankingPanel = true;
        finder.PanelRanker = true;
        finder.UguiInvisible = true;

        foreach (GameObject ranker in rankerList)
            Destroy(ranker);
        rankerList.Clear();

        GetRankingReq req = new GetRankingReq();
        // The same Play Games user ID is later compared with each entry to choose the own-row
        // prefab.
        req.AccountID = PlayGamesPlatform.Instance.GetUserId();

        StartCoroutine(HttpReq.Request<GetRemainTimeRes>("GetRemainTime.aspx",
            ProcGetRemainTimeSucceed, ProcGetRankingFailed));

        StartCoroutine(HttpReq.Request<GetRankingReq, GetRankingRes[]>("GetRanking.aspx", 
        req, ProcGetRankingSucceed, ProcGetRankingFailed));

    }

    public void ButtonEventBack()
    {
        isRankingPanel = false;
        finder.UguiInvisible = false;
        finder.PanelRanker = false;
    }

    private IEnumerator RemainTime(int remainSeconds)
    {
        while (remainSeconds > 0)
        {
            // Checked once per tick, so after Back the loop ends within a second without touching
            // the labels.
            if (isRankingPanel == false)
                break;

            // Splits the seconds into parts: 90061 gives 1 day, 1 hour, 1 minute and 1 second,
            // shown as "1D" and "1:1:1" without zero padding.
            int day = remainSeconds / 86400;
            int hour = (remainSeconds - day * 86400) / 3600;
            int minute = (remainSeconds - day * 86400 - hour * 3600) / 60;
            int second = remainSeconds % 60;

            finder.LabelResetDay = day + "D";
            finder.LabelResetTime = string.Format("{0}:{1}:{2}", hour, minute, second);

            yield return new WaitForSeconds(1);
            remainSeconds--;
        }

        if (isRankingPanel == true)
            Initialize();
    }

    private void ProcGetRankingSucceed(GetRankingRes[] res)
    {
        // Stays as this object's transform when no entry matches the signed-in user.
        Transform myItem = transform;

        foreach (GetRankingRes item in res)
        {
            Transform rankItem;
            if (item.AccountID == PlayGamesPlatform.Instance.GetUserId())
            {
                rankItem = Instantiate(prefMyRank).transform;
                myItem = rankItem;
            }
            else
                rankItem = Instantiate(prefUserRank).transform;

            rankItem.parent = finder.GridRanker;
            // Reparenting keeps the world scale, so the local scale is set back to one to fit the
            // grid.
            rankItem.localScale = new Vector3(1, 1, 1);
            rankItem.FindChild("Label_Dynamic_Rank").GetComponent<UILabel>().text = item.Rank.ToString();
            rankItem.FindChild("Label_Dynamic_Name").GetComponent<UILabel>().text = item.DisplayName;
            rankItem.FindChild("Label_Dynamic_Score").GetComponent<UILabel>().text = item.Score.ToString();

            rankerList.Add(rankItem.gameObject);
        }

        // The grid is laid out only after every row has been added.
        finder.GridRanker.GetComponent<UIGrid>().Reposition();

        StartCoroutine(ScrollViewFocusing(myItem));
    }

    private void ProcGetRankingFailed(string error)
    {
        Debug.LogWarning(error);
    }

    private void ProcGetRemainTimeSucceed(GetRemainTimeRes res)
    {
        Debug.Log("Reset remain time : " + res.RemainSeconds);
        // A countdown left from a panel closed and opened again within its second stops here.
        if (remainTime != null)
            StopCoroutine(remainTime);
        remainTime = RemainTime(res.RemainSeconds);
        StartCoroutine(remainTime);
    }

    /// <summary>
    /// Turns centering on for the own row after half a second, then turns it off half a second
    /// later.
    /// </summary>
    private IEnumerator ScrollViewFocusing(Transform myItem)
    {
        yield return new WaitForSeconds(0.5f);
        myItem.GetComponent<UICenterOnChild>().enabled = true;

        yield return new WaitForSeconds(0.5f);
        myItem.GetComponent<UICenterOnChild>().enabled = false;
    }
}
