/*
 * Shows one participant's name, score and three life icons. Awake caches the child Text and Image
 * components by name, so ParticipantID must be set and Initialize called after Awake. Initialize
 * resolves the player's index and name, then requests the score over HTTP, and the success or
 * failure callback fills the ranking text. UpdateUI reads the shared life count for that index and
 * can be called again at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPlayerInfo : MonoBehaviour {
    #region Static Fields.
    /// <summary>
    /// Unlit life icons stay white but have 100/255 alpha, about 39% opacity, so they look dimmed
    /// next to the fully opaque ColorHighLight.
    /// </summary>
    public static Color ColorNormal = new Color(1f, 1f, 1f, 100f / 255f);
    public static Color ColorHighLight = new Color(1f, 1f, 1f, 1f);
    #endregion

    #region Fields.
    int m_playerIndex;

    Text m_textRanking;
    List<Image> m_listImageLife;
    Text m_textName;
    #endregion

    #region Properties.
    public string ParticipantID { get; set; }
    #endregion

    #region MonoBehaviour Methods.
    void Awake() {
        m_textRanking = Utilities.FindComponent<Text>(transform, "TextRanking");

        m_listImageLife = new List<Image>();
        m_listImageLife.Add(Utilities.FindComponent<Image>(transform, "ImageLife0"));
        m_listImageLife.Add(Utilities.FindComponent<Image>(transform, "ImageLife1"));
        m_listImageLife.Add(Utilities.FindComponent<Image>(transform, "ImageLife2"));

        m_textName = Utilities.FindComponent<Text>(transform, "TextName");
    }
    #endregion

    #region Public Methods.
    public void Initialize() {
        // Position in the sorted participant list. UpdateUI uses it to index
        // Game.ChampionPlayerLifeCouts.
        m_playerIndex = Game.SortedListParticipantID.IndexOfValue(ParticipantID);
        m_textRanking.text = string.Empty;
        m_textName.text = Game.DicGooglePlayerName[ParticipantID];

        // Placeholder shown until the score request completes.
        m_textRanking.text = "0000";
        GetPointReq getPointReq = new GetPointReq();
        // In single-player mode the account is the signed-in Play Games user; otherwise it is
        // looked up by the participant's ID.
        if(UpdateResult.Instance.IsSingle) {
            getPointReq.AccountID = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId();
        } else {
            getPointReq.AccountID = Game.DicGooglePlayerID[ParticipantID];
        }

        StartCoroutine(HttpReq.Request<GetPointReq, GetScoreRes>(
                "GetScore.aspx", getPointReq,
                ProcGetScoreSucceed, ProcGetScoreFailed
                ));
    }

    public void UpdateUI() {
        // Lights the first N icons for a life count N from 0 to 3; for example, 2 lights
        // ImageLife0 and ImageLife1. Any other count leaves the colors unchanged.
        switch(Game.ChampionPlayerLifeCouts[m_playerIndex]) {
            case 0:
                m_listImageLife[0].color = ColorNormal;
                m_listImageLife[1].color = ColorNormal;
                m_listImageLife[2].color = ColorNormal;
                break;
            case 1:
                m_listImageLife[0].color = ColorHighLight;
                m_listImageLife[1].color = ColorNormal;
                m_listImageLife[2].color = ColorNormal;
                break;
            case 2:
                m_listImageLife[0].color = ColorHighLight;
                m_listImageLife[1].color = ColorHighLight;
                m_listImageLife[2].color = ColorNormal;
                break;
            case 3:
                m_listImageLife[0].color = ColorHighLight;
                m_listImageLife[1].color = ColorHighLight;
                m_listImageLife[2].color = ColorHighLight;
                break;
        }
    }

    void ProcGetScoreSucceed(GetScoreRes res) {
        // A score of -1 is shown like a failed request: as a random integer from 800 to 999,
        // because Random.Range with int arguments excludes the upper bound.
        if(res.Score == -1) {
            m_textRanking.text = Random.Range(800, 1000).ToString();
        } else {
            m_textRanking.text = res.Score.ToString();
        }
    }

    void ProcGetScoreFailed(string error) {
        m_textRanking.text = Random.Range(800, 1000).ToString();
    }
    #endregion
}
