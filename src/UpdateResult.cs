/*
 * Computes and posts each player's new rating and score after a match. InitializeMulti fetches the
 * rating and score of every account in the match, filling per-account slots as answers arrive in
 * any order. The answer that fills the last empty slot triggers ExecuteUpdate, which posts a
 * result for every account. InitializeSingle does the same for the signed-in player alone, rated
 * against a fixed bot rating. Ratings follow an Elo-style formula, and scores change by a fixed
 * amount per outcome.
 */
using UnityEngine;
using GooglePlayGames;
using System.Collections.Generic;


public class UpdateResult : MonoBehaviour
{
    private static UpdateResult _instance;

    /// <summary>
    /// Largest rating change a single game can bring, used by CalcRating.
    /// </summary>
    private readonly int K_Value = 30;
    private readonly int Win_Value = 10;
    private readonly int Dodge_Value = -2;
    private readonly int Lose_Value = 3;
    private readonly int BotRating = 800;
    // Marks a slot whose answer has not come yet; the server itself answers -1 for an account
    // with no stored points.
    private readonly int Unanswered = int.MinValue;

    /// <summary>
    /// Its order defines the slots of ratings and scores: index i in all three arrays belongs to
    /// the same account.
    /// </summary>
    private List<string> accountIDs = new List<string>();

    private bool isSingle;
    public bool IsSingle
    {
        get { return isSingle; }
        set { isSingle = value; }
    }

    private bool isSingleWin;

    private int[] ratings;
    private int[] scores;

    private GetRatingRes singleRatingRes;
    private GetScoreRes singleScoreRes;

    public bool IsDodge { get; set; }
    public bool IsDisconnect { get; set; }
    

    #region 싱글톤
    private UpdateResult() { }

    static public UpdateResult Instance
    {
        get { return _instance; }
    }
    #endregion

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void InitializeMulti()
    {
        // After a disconnect, nothing is fetched or posted.
        if (IsDisconnect)
            return;

        accountIDs.Clear();

        foreach (string accountID in Game.DicGooglePlayerID.Values)
            accountIDs.Add(accountID);

        ratings = new int[accountIDs.Count];
        scores = new int[accountIDs.Count];

        // Every slot starts as Unanswered, so the completion check passes only once each account
        // has its own answer.
        for (int i = 0; i < accountIDs.Count; i++)
        {
            ratings[i] = Unanswered;
            scores[i] = Unanswered;
        }

        foreach (string accountID in accountIDs)
        {
            GetPointReq req = new GetPointReq();
            req.AccountID = accountID;

            StartCoroutine(HttpReq.Request<GetPointReq, GetRatingRes>("GetRating.aspx",
                req, ProcGetRatingSucceed, ProcPointFailed));

            StartCoroutine(HttpReq.Request<GetPointReq, GetScoreRes>("GetScore.aspx",
                req, ProcGetScoreSucceed, ProcPointFailed));
        }
    }

    public void InitializeSingle(bool isWin)
    {
        isSingleWin = isWin;

        // Cleared so that both answers for this match must arrive before ExecuteUpdateSingle runs;
        // whichever answer arrives second triggers it.
        singleRatingRes = null;
        singleScoreRes = null;

        GetPointReq req = new GetPointReq();
        req.AccountID = PlayGamesPlatform.Instance.GetUserId();

        StartCoroutine(HttpReq.Request<GetPointReq, GetRatingRes>("GetRating.aspx",
            req, ProcGetRatingSucceedSingle, ProcPointFailed));

        StartCoroutine(HttpReq.Request<GetPointReq, GetScoreRes>("GetScore.aspx",
            req, ProcGetScoreSucceedSingle, ProcPointFailed));
    }

    private void ExecuteUpdate()
    {
        string ownAccountID = PlayGamesPlatform.Instance.GetUserId();
        // Stays 0 when the signed-in account is not in the list, and the first account is then
        // treated as the winner.
        int ownIndex = 0;

        for (int i = 0; i < accountIDs.Count; i++)
        {
            if (accountIDs[i] == ownAccountID)
            {
                ownIndex = i;
                break;
            }
        }

        for (int i = 0; i < accountIDs.Count; i++)
        {
            int[] pairRatings = new int[accountIDs.Count];

            bool isWin;
            // Only the signed-in player's slot counts as a win; every other account is scored as a
            // loss against all the others.
            if (i == ownIndex)
                isWin = true;
            else
                isWin = false;

            for (int j = 0; j < accountIDs.Count; j++)
            {
                if (i == j)
                    pairRatings[j] = 0;
                else
                    pairRatings[j] = CalcRating(ratings[i], ratings[j], isWin);
            }

            int resultRating = 0;
            foreach (int pairRating in pairRatings)
                resultRating += pairRating;

            // Averages over the opponents only, because the player's own entry was left at 0. With
            // three players and an own rating of 1000 against 800 and 1200, a win gives 1007 plus
            // 1022, which is 2029, and integer division by 2 gives 1014.
            resultRating /= accountIDs.Count - 1;

            SetResultReq req = new SetResultReq();
            req.AccountID = accountIDs[i];
            req.Rating = resultRating;
            req.Score = CalcScore(scores[i], isWin);

            StartCoroutine(HttpReq.Request<SetResultReq, SetResultRes>("SetResult.aspx",
                req, ProcSetResultSucceed, ProcPointFailed));
        }
    }

    private void ExecuteUpdateSingle()
    {
        SetResultReq req = new SetResultReq();
        req.AccountID = singleRatingRes.AccountID;
        // In single play the opponent is always the fixed BotRating.
        req.Rating = CalcRating(singleRatingRes.Rating, BotRating, isSingleWin);
        req.Score = CalcScore(singleScoreRes.Score, isSingleWin);

        Debug.Log(req.Score);

        StartCoroutine(HttpReq.Request<SetResultReq, SetResultRes>("SetResult.aspx",
            req, ProcSetResultSucceed, ProcPointFailed));
    }

    private int CalcRating(int ownRating, int opponentRating, bool win)
    {
        // exp is the expected score, between 0 and 1. For 1000 against 800, (800-1000)/400 is
        // -0.5, 10^-0.5 is about 0.316 and exp is about 0.760. A win gives 1000 + 30 × 0.240 =
        // 1007.2 and a loss gives 1000 − 30 × 0.760 = 977.2, which the cast truncates to 1007 and
        // 977.
        float exp = ((float)opponentRating - ownRating) / 400;
        exp = 1 / (1 + Mathf.Pow(10, exp));

        if (win)
            return (int)(ownRating + K_Value * (1 - exp));
        else
            return (int)(ownRating + K_Value * (0 - exp));
    }

    private int CalcScore(int ownScore, bool win)
    {
        int resultScore = ownScore;

        // A win adds 10, a loss adds 3, and a loss while IsDodge is set adds -2; IsDodge has no
        // effect on a win.
        if (win)
            resultScore += Win_Value;
        else if(!win && !IsDodge)
            resultScore += Lose_Value;
        else
            resultScore += Dodge_Value;

        return resultScore;
    }

    private void ProcGetRatingSucceed(GetRatingRes res)
    {
        // Every slot with a matching ID is filled, so a repeated account gets the same value in
        // each of its slots.
        for (int i = 0; i < accountIDs.Count; i++)
        {
            if (accountIDs[i] == res.AccountID)
            {
                ratings[i] = res.Rating;
            }
        }

        // Returns while any slot in either array is still Unanswered; only the last answer gets
        // past both loops.
        foreach (int rating in ratings)
            if (rating == Unanswered)
                return;

        foreach (int score in scores)
            if (score == Unanswered)
                return;

        ExecuteUpdate();
    }

    private void ProcGetScoreSucceed(GetScoreRes res)
    {
        for (int i = 0; i < accountIDs.Count; i++)
        {
            if (accountIDs[i] == res.AccountID)
            {
                scores[i] = res.Score;
            }
        }

        foreach (int rating in ratings)
            if (rating == Unanswered)
                return;

        foreach (int score in scores)
            if (score == Unanswered)
                return;

        ExecuteUpdate();
    }

    private void ProcGetRatingSucceedSingle(GetRatingRes res)
    {
        singleRatingRes = res;

        if (singleScoreRes != null)
            ExecuteUpdateSingle();
    }

    private void ProcGetScoreSucceedSingle(GetScoreRes res)
    {
        singleScoreRes = res;

        if (singleRatingRes != null)
            ExecuteUpdateSingle();
    }

    private void ProcSetResultSucceed(SetResultRes res)
    {
        Debug.Log("Result update succeed");
    }

    /// <summary>
    /// A failed fetch leaves its slot at Unanswered, or its single-mode field null, so no result is
    /// posted for that match.
    /// </summary>
    private void ProcPointFailed(string error)
    {
        Debug.LogError(error);
    }
}
