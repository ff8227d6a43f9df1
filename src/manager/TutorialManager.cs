/*
 * Runs a seven-stage tutorial (orders 0 to 6) on the shared static Game state. Start resumes from
 * the saved stage, and StartTutorial launches that stage's coroutine. The coroutine builds a
 * hidden map and four participants, waits for the player to dismiss a briefing, then reveals the
 * map and sets IsTutorialOn. While that flag is set, Update checks the current stage's win and
 * loss conditions about every 0.2 s. On a result it clears the flag and, through delayed
 * CoDelayTask calls, runs DestroyObjects and then restarts the stage or saves progress and starts
 * the next one; the last stage loads the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Bot12Enum;
using map;
using game_player;
using block;
using upgrowth;
using item;

namespace manager
{
  /// <summary>
  /// Scene component in which Awake sets up references, Start begins the saved stage, and Update
  /// decides when a stage ends. Stage coroutines only build a stage; each stage is started either
  /// from Start or from a delayed callback that runs after DestroyObjects has already torn down the
  /// previous stage.
  /// </summary>
  public class TutorialManager : MonoBehaviour
  {

    /// <summary>
    /// One map prefab per stage, indexed by tutorial order. StartTutorial uses indices 0 to 6, so
    /// seven entries are needed, and entry 6 is the final test's map.
    /// </summary>
    public GameObject[] PrfTutorialMap;
    public GameObject PrfTextAnimation;
    public GameObject PrfLabelAnimation;
    public GameObject PrfLargeLabelAnimation;
    /// <summary>
    /// Template for the three objective labels the final test places over the on-screen objective
    /// texts. Its instances are read as a UILabel (for the text) and a UITweener (for the exit
    /// animation), so the prefab must carry both components.
    /// </summary>
    public GameObject PrfObjectiveLabelAnimation;
    public GameObject PrfButtonHighLightAnimation;

    /// <summary>
    /// Clamped to 0..6 when loaded in Start, incremented by one after each passed stage, and set to
    /// int.MaxValue after the final test. Update picks which condition to check from it, and a
    /// restart reuses it unchanged.
    /// </summary>
    private int m_tutorialOrder = 0; // 현재 시작해야하는 튜토리얼의 순서
    /// <summary>
    /// Lazy cache behind Instance.
    /// </summary>
    private static TutorialManager oneInstance = null; // 스태틱 인스턴스

    // 임무 라벨
    private GameObject m_objObjectiveLabelSnatch;
    /// <summary>
    /// These label fields hold the final test's live objective labels. Each is set to null as soon
    /// as its label begins its exit tween, so the loss path destroys only labels that have not
    /// started fading.
    /// </summary>
    private GameObject m_objObjectiveLabelMulti;
    private GameObject m_objObjectiveLabelAttack;

    // 임무 완료 플래그
    private bool m_bIsCompleteObjetiveSnatch;
    /// <summary>
    /// Objective flags for stages 5 and 6. Each is set once, when its objective is first met in an
    /// attempt, and the check for it is skipped after that. All three are cleared when the final
    /// test starts and on a lost attempt of either stage, so each objective is reported once per
    /// attempt.
    /// </summary>
    private bool m_bIsCompleteObjetiveMulti;
    private bool m_bIsCompleteObjetiveAttack;
    /// <summary>
    /// Set in the final test once the user's flower on its first starting block is full grown.
    /// Guarding on it means the delayed minion respawn is scheduled at most once per attempt.
    /// </summary>
    private bool m_bIsStartingBlockFullInTutorialTest;

    /// <summary>
    /// Handle of the pending minion respawn started in the final test. It is kept so that both the
    /// winning and the losing ending can stop the respawn before DestroyObjects removes the
    /// players.
    /// </summary>
    private IEnumerator m_iEnuRespawnMinion;

    // 업데이트 주기 타이머
    private float tempTime;

    // 튜토리얼 관련 프로퍼티 1 정적 인스턴스 프로퍼티
    public static TutorialManager Instance
    {
      get
      {
        // Unity's == null is also true for a destroyed component, so after a scene reload the
        // stale static reference fails this test and a fresh lookup replaces it.
        if (oneInstance == null)
        {
          // Depends on a GameObject named "Manager" with this component attached. If no such
          // object exists, Find returns null and the GetComponent call throws.
          oneInstance = GameObject.Find("Manager").GetComponent<TutorialManager>();
        }
        return oneInstance;
      }
    }

    // 튜토리얼 관련 프로퍼티 2
    public CanvasTutorialScript CanvasTutorialScript { get; set; }

    // 튜토리얼 관련 프로퍼티 3
    public int MaxMinionCount { get; set; } // 불멸하는 미니언 수 프로퍼티

    // 튜토리얼 관련 프로퍼티 4
    public bool IsTutorialOn { get; set; } // 튜토리얼이 실행중인지의 유무

    // 초기화 함수
    void Awake()
    {
      // 상수 초기화
      MaxMinionCount = 3;

      // 캔버스 튜토리얼 정보 참조
      CanvasTutorialScript = GameObject.Find("CanvasTutorial").GetComponent<CanvasTutorialScript>();

      // 잠금 플래그 초기화      
      IsTutorialOn = false;
    }

    // 초기화 함수
    void Start()
    {
      // 저장된 튜토리얼 순서를 불러옴
      m_tutorialOrder = Mathf.Clamp(UserDataManager.Instance.TutorialIndex, 0, 6);

      // The saved index is clamped to 0..6 first; for example, the int.MaxValue stored after the
      // final test resumes here at stage 6. The first stage then starts after a 0.5 s CoDelayTask,
      // by which time Awake has set MaxMinionCount and CanvasTutorialScript, both used by the
      // stage coroutines.
      StartCoroutine(CoDelayTask(
        () => 
        {
          // 튜토리얼 시작
          StartTutorial(m_tutorialOrder);
        }, 0.5f));

    }

    #region 게임 오브젝트
    // 게임 오브젝트를 생성하거나 파괴함.

    // 플레이어를 숨겨진 자리에 미리 배치
    private void InitializeGamePlayer()
    {

      // 1. 구글 플래이어 ID와 참여자 ID와의 큐 초기화
      for (int i = 0; i < 4; i++)
      {
        // 'A' + i gives the code points A to D, so the four participants are named "A", "B", "C"
        // and "D". The same string serves as key, Google player ID, participant ID and name.
        string id = char.ConvertFromUtf32('A' + i);
        // Key and value are equal and the list is sorted, so IndexOfKey and IndexOfValue both give
        // 0 for "A" up to 3 for "D". Those positions are what the rest of the class uses to index
        // starting blocks and life counts.
        Game.SortedListParticipantID.Add(id, id);
        Game.DicGooglePlayerID.Add(id, id);
        Game.DicGooglePlayerName.Add(id, id);
        // Every champion starts each stage with one life. Update ends an attempt when the user's
        // count reaches 0, and treats the count at index 1 reaching 0 as having beaten "B".
        Game.ChampionPlayerLifeCouts[i] = 1;
      }

      // 2. 각 게임플레이어의 매트릭스 생성
      // 게임 플레이어         

      foreach (KeyValuePair<string, string> kv in Game.SortedListParticipantID)
      {
        string googlePlayerID = kv.Key;
        string participantID = kv.Value;
        // Position in the sorted list: 0 for "A" up to 3 for "D". It chooses the pooled prefab
        // variant and is stored as GooglePlayerIndex, which the stages use to find the player's
        // starting blocks.
        int index = Game.SortedListParticipantID.IndexOfKey(kv.Key);

        // Per participant, a map from GamePlayerID to player. ID 0 is the champion and IDs 1 to
        // MaxMinionCount are the minions.
        Game.DicDicGamePlayer.Add(participantID, new Dictionary<int, GamePlayer>());

        // 챔피언
        GameObject go_single_player = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.Champion, index);
        // The champion is taken from the object pool and gets a SinglePlayer component carrying
        // its IDs, its index and the Champion role.
        SinglePlayer single_player_champion = go_single_player.AddComponent<SinglePlayer>();
        single_player_champion.GamePlayerID = 0;
        single_player_champion.GooglePlayerID = googlePlayerID;
        single_player_champion.ParticipantID = participantID;
        single_player_champion.GooglePlayerIndex = index;
        single_player_champion.EPlayerRole = Bot12Enum.EPlayerRole.Champion;
        // Parked at (1e7, 1e7, 1e7) and flagged dead. It stays there until a stage calls Respawn
        // on it.
        go_single_player.transform.position = Vector3.one * 1e7f; // 일단 아무 위치에 보냄
        single_player_champion.IsDead = true; // Dead 상태를 true로 바꿈

        // 딕셔너리 완성
        Game.DicDicGamePlayer[participantID].Add(single_player_champion.GamePlayerID, single_player_champion);

        // 코치로 참여하였으면 각각의 매니지먼트 매니저 설치
        AI_Controller ai_controller = null;
        // Only participant index 0 ("A"), which every stage makes the user, gets controllers. The
        // minions below get controllers only under the same test.
        if (index == 0)
        {
          // A pooled object may already carry an AI_Controller, so an existing one is reused
          // rather than a second being added. The same pattern is used for the minions'
          // GamePlayerContoller.
          if (!go_single_player.GetComponent<AI_Controller>())
          {
            ai_controller = go_single_player.AddComponent<AI_Controller>();
          }
          else
          {
            ai_controller = go_single_player.GetComponent<AI_Controller>();
          }

          // 참조 입력
          ai_controller.AgentPlayer = single_player_champion;
        }

        // 미니언
        for (int i = 0; i < MaxMinionCount; i++)
        {
          // Minions take further pooled objects for the same participant. With MaxMinionCount at
          // 3, they get GamePlayerID 1, 2 and 3.
          go_single_player = PrefabManager.Instance.GameObjectPool.GetGameObject(Bot12Enum.EPrefabType.Minion, index);
          SinglePlayer single_player_minion = go_single_player.AddComponent<SinglePlayer>();
          single_player_minion.GamePlayerID = i + 1;
          single_player_minion.GooglePlayerID = googlePlayerID;
          single_player_minion.ParticipantID = participantID;
          single_player_minion.GooglePlayerIndex = index;
          single_player_minion.EPlayerRole = Bot12Enum.EPlayerRole.Minion;
          go_single_player.transform.position = Vector3.one * 1e7f; // 일단 아무 위치에 보냄
          single_player_minion.IsDead = true; // Dead 상태를 true로 바꿈

          // 딕셔너리 완성
          Game.DicDicGamePlayer[participantID].Add(single_player_minion.GamePlayerID, single_player_minion);

          // 코치로 참여하였으면 각각의 매니지먼트 매니저 설치
          if (index == 0)
          {
            GamePlayerContoller game_player_controller = null;
            if (!go_single_player.GetComponent<GamePlayerContoller>())
            {
              game_player_controller = go_single_player.AddComponent<GamePlayerContoller>();
            }
            else
            {
              game_player_controller = go_single_player.GetComponent<GamePlayerContoller>();
            }

            // 참조 입력
            game_player_controller.AgentPlayer = single_player_minion;
            // Each of the user's minion controllers is given the champion's AI_Controller, so all
            // three minions share that one controller.
            game_player_controller.AI_Controller = ai_controller;
          }
        }


      }
    }

    // 오브젝트들 전부 파괴
    private void DestroyObjects()
    {

      // 1. 알뜰하게 게임 플레이어 다 삭제
      foreach (Dictionary<int, GamePlayer> dic_game_player in Game.DicDicGamePlayer.Values)
      {
        foreach (GamePlayer game_player in dic_game_player.Values)
        {
          // Unity defers Destroy to the end of the frame, so the objects are still valid while
          // these loops run, and the collections can be cleared right after.
          GameObject.Destroy(game_player.gameObject);
        }
      }
      // Clearing these lets the next stage's InitializeGamePlayer add the ids "A" to "D" again. If
      // the teardown did not run first, those Add calls would meet keys that already exist.
      Game.DicDicGamePlayer.Clear();
      Game.SortedListParticipantID.Clear();
      Game.DicGooglePlayerID.Clear();
      Game.DicGooglePlayerName.Clear();

      // 맵 파괴
      GameObject.Destroy(Game.Map.gameObject);
      Game.Map = null;

      // 유저게임플레이어 파괴
      Game.UserGamePlayer = null;

      // 아이템 반납
      foreach (Item item in Game.DicItem.Values)
      {
        GameObject.Destroy(item.gameObject);
      }
      Game.DicItem.Clear();

      // 꽃 아이템 반납
      Game.FollowCamera.Target = null;
      // Destroys the flowers in each shared set and then empties the set, so the next stage plants
      // into empty sets. The camera target is cleared just before these objects go.
      Array.ForEach(Game.SharedHashSetFlowers, (hs) =>
      {
        foreach (Flower fl in hs)
        {
          GameObject.Destroy(fl.gameObject);
        }
        hs.Clear();
      });

      // Puts every shared order slot back to TerritorialExpansion, so the next stage starts from
      // that order type whatever the previous stage set.
      for (int i = 0; i < Game.SharedEOrderTypes.Length; i++)
      {
        Game.SharedEOrderTypes[i] = Bot12Enum.EOrderType.TerritorialExpansion;
      }

    }
    #endregion


    #region 튜토리얼 시작
    // order
    // 0 : 튜토리얼 최초실행 (Jumping)
    // 1 : 튜토리얼 회전 (Turn)
    // 2 : 에너지 획득 (EnegyPack)
    // 3 : 닥터스톤 설치 (InstallBomb)
    // 4 : 꽃 키우기 (RaiseFlower)
    // 5 : 명령 내리기 (GiveOrder)
    // 6 : 종합 평가 (FinalTest)

    // 튜토리얼을 시작하는 함수
    private void StartTutorial(int order)
    {

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceLevelUp(order + 1);

      // Each order from 0 to 6 starts exactly one stage coroutine, and any other value, such as
      // int.MaxValue, starts nothing. The analytics level logged above is order + 1, which gives 1
      // to 7.
      switch (order)
      {
        case 0:

          // 점프
          StartCoroutine(CoTutorialJump());
          break;

        case 1:

          // 회전
          StartCoroutine(CoTutorialTurn());
          break;

        case 2:

          // 에너지 획득
          StartCoroutine(CoTutorialGainEnegyPack());
          break;

        case 3:

          // 폭파
          StartCoroutine(CoTutorialInstallBomb());
          break;

        case 4:

          // 꽃 띄우기
          StartCoroutine(CoTutorialRaiseFlower());
          break;

        case 5:

          // 명령 내리기
          StartCoroutine(CoTutorialGiveOrder());
          break;

        case 6:

          // 최종 테스트
          StartCoroutine(CoTutorialFinalTest());
          break;

      }

    }

    // 점프 튜토리얼
    private IEnumerator CoTutorialJump()
    {
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_Jump");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.Jumping);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        // Every mapped button is disabled and its label blanked. Each stage then re-enables only
        // the controls it teaches once play begins.
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }

      // Stage 0 uses map prefab 0. The map waits at y = 100000, deactivated, while the briefing
      // plays, and is moved to the origin and activated only when play starts. The other stages
      // use the same pattern with their own prefab index.
      Map map = GameObject.Instantiate(PrfTutorialMap[0]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.JumpingDescription;
      // During the briefing the taught button is highlighted and labeled "J". Its interactable
      // state stays off until play starts.
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonJump);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonJump].text = "J";
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      // Polls every 0.2 s until ButtonNext is deactivated elsewhere, which is how the player
      // dismisses the briefing. The coroutine waits here for as long as that takes.
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);

      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.
      IsTutorialOn = true;

      // 조작버튼만 갖고
      CanvasTutorialScript.ButtonJump.interactable = true;

      // 맵 준비
      foreach (KeyValuePair<string, string> kvp in Game.SortedListParticipantID)
      {
        // Sorted-list position of this participant, used as the key into DicDicStartingBlock.
        int index = Game.SortedListParticipantID.IndexOfKey(kvp.Key);

        // 깃발 배치
        foreach (Block block in Game.Map.DicDicStartingBlock[index].Values)
        {
          // Every starting block of every participant gets a flower owned by that participant's
          // champion (GamePlayerID 0).
          block.PlantFlower(Game.DicDicGamePlayer[kvp.Value][0]);
        }
      }

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      // From the moment IsTutorialOn is set to the end of this coroutine there is no yield. Update
      // therefore never sees a half-built stage: the map, flowers and user are all in place before
      // its next check.
      Game.Map.gameObject.SetActive(true);

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      // The user is participant "A"'s champion, respawned on its first starting block facing
      // North. Stage 0 passes in Update once the user stands on Blocks[1, 0].
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(1.7f, -1.7f, -47f);

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_Jump");
    }

    // 회전 튜토리얼
    private IEnumerator CoTutorialTurn()
    {
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_Turn");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.Turning);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }

      // The same sequence as the jump stage, with map prefab 1 and only the turn button taught.
      Map map = GameObject.Instantiate(PrfTutorialMap[1]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.TurningDescription;
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonTurn);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonTurn].text = "T";
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);

      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.      
      IsTutorialOn = true;

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      // Here the map is shown before the button is enabled, unlike stage 0. With no yield in
      // between, Update cannot tell the difference.
      Game.Map.gameObject.SetActive(true);

      // 조작버튼만 갖고
      CanvasTutorialScript.ButtonTurn.interactable = true;

      // 맵 준비
      foreach (KeyValuePair<string, string> kvp in Game.SortedListParticipantID)
      {
        int index = Game.SortedListParticipantID.IndexOfKey(kvp.Key);

        // 깃발 배치
        foreach (Block block in Game.Map.DicDicStartingBlock[index].Values)
        {
          block.PlantFlower(Game.DicDicGamePlayer[kvp.Value][0]);
        }
      }

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      // Spawned facing North, so stage 1 passes in Update once the user's orientation becomes
      // East.
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(0f, -1.7f, -47f);

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_Turn");
    }

    // 에너지 획득 튜토리얼
    private IEnumerator CoTutorialGainEnegyPack()
    {
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_GainEnergypack");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.Eating);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }

      // Map prefab 2. Both jump and turn are highlighted, labeled and then enabled for this stage.
      Map map = GameObject.Instantiate(PrfTutorialMap[2]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.EatingDescription;
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonTurn);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonTurn].text = "T";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonJump);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonJump].text = "J";
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);

      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.      
      IsTutorialOn = true;

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      Game.Map.gameObject.SetActive(true);

      // 조작버튼만 갖고
      CanvasTutorialScript.ButtonJump.interactable = true;
      CanvasTutorialScript.ButtonTurn.interactable = true;

      // 맵 준비
      foreach (KeyValuePair<string, string> kvp in Game.SortedListParticipantID)
      {
        int index = Game.SortedListParticipantID.IndexOfKey(kvp.Key);

        // 깃발 배치
        foreach (Block block in Game.Map.DicDicStartingBlock[index].Values)
        {
          block.PlantFlower(Game.DicDicGamePlayer[kvp.Value][0]);
        }
      }

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      // Stage 2 passes in Update once the user's LinkedListGainedEItemType holds at least one
      // entry.
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(1.7f, -1.7f, -47f);

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_GainEnergypack");
    }

    // 설치
    private IEnumerator CoTutorialInstallBomb()
    {
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_InstallBomb");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.Bombing);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }

      // Map prefab 3. From this stage on, the action button is taught alongside jump and turn.
      Map map = GameObject.Instantiate(PrfTutorialMap[3]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.BombingDescription;
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonTurn);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonTurn].text = "T";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonJump);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonJump].text = "J";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonAction);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = "A";
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);

      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.      
      IsTutorialOn = true;

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      Game.Map.gameObject.SetActive(true);

      // 조작버튼만 갖고
      CanvasTutorialScript.ButtonJump.interactable = true;
      CanvasTutorialScript.ButtonTurn.interactable = true;
      CanvasTutorialScript.ButtonAction.interactable = true;

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      // Unlike the other stages, no flowers are planted before the user respawns here.
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(3.8f, -1.7f, -47f);

      // 적 배치
      int enemyIndex = Game.SortedListParticipantID.IndexOfValue("B");
      // IndexOfValue("B") is 1, so participant "B" respawns on its own first starting block. Stage
      // 3 passes when ChampionPlayerLifeCouts[1] reaches 0 and restarts when the user's count
      // reaches 0.
      Game.DicDicGamePlayer["B"][0].Respawn(Game.Map.DicDicStartingBlock[enemyIndex][0], Bot12Enum.EOrientation.North);

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_InstallBomb");
    }

    // 꽃 띄우기 튜토리얼
    private IEnumerator CoTutorialRaiseFlower()
    {
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_RaiseFlower");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.FeedingFlowers);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }

      // Map prefab 4. This stage plants flowers and then grows the user's flowers before play.
      Map map = GameObject.Instantiate(PrfTutorialMap[4]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.FeedingFlowerDescription;
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonTurn);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonTurn].text = "T";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonJump);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonJump].text = "J";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonAction);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = "A";
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);

      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.      
      IsTutorialOn = true;

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      Game.Map.gameObject.SetActive(true);

      // 조작버튼만 갖고
      CanvasTutorialScript.ButtonJump.interactable = true;
      CanvasTutorialScript.ButtonTurn.interactable = true;
      CanvasTutorialScript.ButtonAction.interactable = true;

      // 맵 준비
      foreach (KeyValuePair<string, string> kvp in Game.SortedListParticipantID)
      {
        int index = Game.SortedListParticipantID.IndexOfKey(kvp.Key);

        // 깃발 배치
        foreach (Block block in Game.Map.DicDicStartingBlock[index].Values)
        {
          block.PlantFlower(Game.DicDicGamePlayer[kvp.Value][0]);
        }
      }

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 꽃 성장
      foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
      {
        // Each of the user's flowers is grown twice before play starts. Stage 4 passes in Update
        // as soon as any user flower is full grown.
        flower.GrowUp();
        flower.GrowUp();
      }

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(3.8f, -1.7f, -47f);

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_RaiseFlower");
    }

    // 명령 내리기
    private IEnumerator CoTutorialGiveOrder()
    {
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_GiveOrder");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.Commanding);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }

      // Map prefab 5, used for the order-giving stage with three objectives checked in Update.
      Map map = GameObject.Instantiate(PrfTutorialMap[5]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.CommandingDescription;
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonTurn);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonTurn].text = "T";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonJump);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonJump].text = "J";
      CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonAction);
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = "A";
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);

      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.      
      IsTutorialOn = true;

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      Game.Map.gameObject.SetActive(true);

      // 조작버튼만 갖고
      CanvasTutorialScript.ButtonJump.interactable = true;
      CanvasTutorialScript.ButtonTurn.interactable = true;
      CanvasTutorialScript.ButtonAction.interactable = true;

      // 맵 준비
      foreach (KeyValuePair<string, string> kvp in Game.SortedListParticipantID)
      {
        int index = Game.SortedListParticipantID.IndexOfKey(kvp.Key);

        // 깃발 배치
        foreach (Block block in Game.Map.DicDicStartingBlock[index].Values)
        {
          block.PlantFlower(Game.DicDicGamePlayer[kvp.Value][0]);
        }
      }

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(3.8f, -1.7f, -47f);

      // 지휘관을 내보낸다
      foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
      {
        // Only the user's flower on its second starting block (entry [1]) is grown, and the break
        // stops after that single match. This lookup expects participant 0 to have at least two
        // starting blocks.
        if (flower.Block.Equals(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][1]))
        {
          // GrowUp is called until Level is at least 3. A flower that already starts at level 3 or
          // above is left unchanged.
          while (flower.Level < 3)
          {
            flower.GrowUp();
          }
          break;
        }
      }

      // 필승 지휘관을 내 보낸다
      foreach (Flower flower in Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[1]][0].SharedHashSetFlower)
      {
        // Values[1] is "B" and IndexOfValue("B") is 1, so this finds B's flower on B's first
        // starting block and grows it to level 3.
        if (flower.Block.Equals(Game.Map.DicDicStartingBlock[Game.SortedListParticipantID.IndexOfValue(Game.SortedListParticipantID.Values[1])][0]))
        {
          while (flower.Level < 3)
          {
            flower.GrowUp();
          }
          break;
        }
      }

      // "B" respawns only after its flower has been grown. The stage's objectives are then checked
      // in Update.
      Game.DicDicGamePlayer["B"][0].Respawn(Game.Map.DicDicStartingBlock[Game.SortedListParticipantID.IndexOfValue("B")][0], Bot12Enum.EOrientation.North); // 적 배치
      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_GiveOrder");
    }

    // 액션버튼 콜백
    private void ActionCallbackOnSnatchCompleted()
    {
      // Attached to the action button in stage 5 once the takeover objective is met. When pressed,
      // it turns the button off, blanks its label and removes itself from onClick, so it runs once
      // per time it is added.
      CanvasTutorialScript.ButtonAction.interactable = false;
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = string.Empty;

      CanvasTutorialScript.ButtonAction.onClick.RemoveListener(ActionCallbackOnSnatchCompleted);

      // 꽃 주울 준비완료
      CanvasTutorialScript.TextOrderDescription.text = StringTable.ExpansionCommandIssued;
    }

    // 액션 버튼 콜백
    private void ActionCallbackOnExpansionCompleted()
    {
      // The matching handler for the expansion objective. It also disables the button and unhooks
      // itself after one press, and then shows the attack command text.
      CanvasTutorialScript.ButtonAction.interactable = false;
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = string.Empty;

      CanvasTutorialScript.ButtonAction.onClick.RemoveListener(ActionCallbackOnExpansionCompleted);

      // 공격할 준비완료
      CanvasTutorialScript.TextOrderDescription.text = StringTable.AttackCommandIssued;
    }

    // 최종테스트
    private IEnumerator CoTutorialFinalTest()
    {
      // Resets the time scale to 1. WaitForSeconds and Time.deltaTime, which drive every delay
      // here and the 0.2 s polling in Update, are scaled by it.
      Time.timeScale = 1;

      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceStartSpeed("Tutorial_FinalTest");

      // 게임 배경 지식 드러냄
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, StringTable.Testing);

      // 버튼 전부 비활성화
      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;

      }

      // 임무 달성 플래그 초기화
      m_bIsCompleteObjetiveSnatch = false;
      // Every attempt at the final test starts with all three objectives open. The loss path in
      // Update clears them too, together with the respawn flag.
      m_bIsCompleteObjetiveAttack = false;
      m_bIsCompleteObjetiveMulti = false;

      // 맵 로드
      Map map = GameObject.Instantiate(PrfTutorialMap[6]).GetComponent<Map>();
      map.transform.position = Vector3.up * 100000f; // 숨겨진 곳에 미리 기다림
      map.transform.rotation = Quaternion.identity;
      map.transform.localScale = Vector3.one; // 배치

      // 맵 참조
      Game.Map = map;

      // 숨김
      Game.Map.gameObject.SetActive(false);

      // 플레이어 초기화      
      InitializeGamePlayer();

      // 좀 있다가
      yield return new WaitForSeconds(2f);

      // 좀 해설해본다.
      string description = StringTable.TestingDescription;
      // No button is highlighted during this briefing. Instead all three buttons are enabled and
      // labeled once play starts.
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, true);
      CanvasTutorialScript.ButtonNext.gameObject.SetActive(true);
      while (CanvasTutorialScript.ButtonNext.gameObject.activeSelf)
      {
        yield return new WaitForSeconds(0.2f);
      }
      CanvasTutorialScript.ShowBriefingDescripttionAnimation(1f, description, false);


      // 잠깐 텀을 둔다.
      yield return new WaitForSeconds(2f);

      // 시작한다.      
      IsTutorialOn = true;

      // 맵 보여줌
      map.transform.position = Vector3.zero;
      Game.Map.gameObject.SetActive(true);

      // 조작버튼 다 준다.
      CanvasTutorialScript.ButtonJump.interactable = true;
      CanvasTutorialScript.ButtonTurn.interactable = true;
      CanvasTutorialScript.ButtonAction.interactable = true;

      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonJump].text = "J";
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonTurn].text = "T";
      CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = "A";

      #region 임무 표시 라벨 만들기. 순서는 1 2 3 반대로
      // 킵 & 스냅
      if (m_objObjectiveLabelSnatch != null)
      {
        // A label left over from an earlier attempt is destroyed before a new one is made, so
        // repeated attempts do not stack labels.
        GameObject.Destroy(m_objObjectiveLabelSnatch);
      }
      // NGUITools.AddChild creates the label from the prefab as a child of the NGUI UI root.
      GameObject objLabel = NGUITools.AddChild(CanvasTutorialScript.TransformUIRoot.gameObject, PrfObjectiveLabelAnimation);
      // The label is placed over the uGUI objective text. That text's world position is turned
      // into viewport coordinates through Camera.main, back into world space through the NGUI
      // camera, and then into the UI root's local space, with z flattened to 0 so it sits on the
      // UI plane.
      Vector3 targetViewportPos = Camera.main.WorldToViewportPoint(CanvasTutorialScript.TextObjectiveSnatch.transform.position);
      Vector3 targetWorldPosByNgui = CanvasTutorialScript.NguiCamera.ViewportToWorldPoint(targetViewportPos);
      Vector3 targetLocalPosByUIRoot = CanvasTutorialScript.TransformUIRoot.InverseTransformPoint(targetWorldPosByNgui);
      targetLocalPosByUIRoot.z = 0f;
      objLabel.transform.localPosition = targetLocalPosByUIRoot;
      
      // The text comes from StringTable. The UITweener on the same object is enabled later, when
      // the objective is met.
      UILabel uiLable = objLabel.GetComponent<UILabel>();
      uiLable.text = StringTable.Takeover;

      m_objObjectiveLabelSnatch = objLabel;


      // 멀티웨이브
      if (m_objObjectiveLabelMulti != null)
      {
        GameObject.Destroy(m_objObjectiveLabelMulti);
      }
      objLabel = NGUITools.AddChild(CanvasTutorialScript.TransformUIRoot.gameObject, PrfObjectiveLabelAnimation);
      targetViewportPos = Camera.main.WorldToViewportPoint(CanvasTutorialScript.TextObjectiveMulti.transform.position);
      targetWorldPosByNgui = CanvasTutorialScript.NguiCamera.ViewportToWorldPoint(targetViewportPos);
      targetLocalPosByUIRoot = CanvasTutorialScript.TransformUIRoot.InverseTransformPoint(targetWorldPosByNgui);
      targetLocalPosByUIRoot.z = 0f;
      objLabel.transform.localPosition = targetLocalPosByUIRoot;

      uiLable = objLabel.GetComponent<UILabel>();
      uiLable.text = StringTable.Expansion;

      m_objObjectiveLabelMulti = objLabel;

      // 어택
      if (m_objObjectiveLabelAttack != null)
      {
        GameObject.Destroy(m_objObjectiveLabelAttack);
      }
      objLabel = NGUITools.AddChild(CanvasTutorialScript.TransformUIRoot.gameObject, PrfObjectiveLabelAnimation);
      targetViewportPos = Camera.main.WorldToViewportPoint(CanvasTutorialScript.TextObjectiveAttack.transform.position);
      targetWorldPosByNgui = CanvasTutorialScript.NguiCamera.ViewportToWorldPoint(targetViewportPos);
      targetLocalPosByUIRoot = CanvasTutorialScript.TransformUIRoot.InverseTransformPoint(targetWorldPosByNgui);
      targetLocalPosByUIRoot.z = 0f;
      objLabel.transform.localPosition = targetLocalPosByUIRoot;

      uiLable = objLabel.GetComponent<UILabel>();
      uiLable.text = StringTable.Attack;
      m_objObjectiveLabelAttack = objLabel;
      #endregion

      // 맵 준비
      foreach (KeyValuePair<string, string> kvp in Game.SortedListParticipantID)
      {
        int index = Game.SortedListParticipantID.IndexOfKey(kvp.Key);

        // 깃발 배치
        foreach (Block block in Game.Map.DicDicStartingBlock[index].Values)
        {
          block.PlantFlower(Game.DicDicGamePlayer[kvp.Value][0]);
        }
      }

      // 유저 배치
      Game.UserGamePlayer = Game.DicDicGamePlayer[Game.SortedListParticipantID.Values[0]][0];
      Game.UserGamePlayer.Respawn(Game.Map.DicDicStartingBlock[Game.UserGamePlayer.GooglePlayerIndex][0], Bot12Enum.EOrientation.North);

      // 카메라 위치 조정
      Game.FollowCamera.transform.position = new Vector3(3.8f, 0, -47f);

      // 명령 내리기 쉽도록 영토 점령으로 세팅
      Game.UserGamePlayer.SharedEOrderType = Bot12Enum.EOrderType.TerritorialOccupation;
      
      
      // 지휘관을 성장시킨다
      foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
      {
        // The user's flower on Blocks[0, 1] is grown to level 3. This loop has no break, so every
        // user flower on that block would be grown.
        if (flower.Block.Equals(Game.Map.Blocks[0,1]))
        {
          while (flower.Level < 3)
          {
            flower.GrowUp();
          }
        }
      }

      // 지휘관들2를 성장시킨다
      foreach (Flower flower in Game.DicDicGamePlayer["B"][0].SharedHashSetFlower)
      {
        // B's flower on B's first starting block is grown to level 3 as well.
        if (flower.Block.Equals(Game.Map.DicDicStartingBlock[1][0]))
        {
          while (flower.Level < 3)
          {
            flower.GrowUp();
          }
        }
      }

     
      // 적 배치
      int enemyIndex = Game.SortedListParticipantID.IndexOfValue("B");
      // IndexOfValue("B") is 1, so "B" respawns on its first starting block. Losing B's only life
      // completes the attack objective.
      Game.DicDicGamePlayer["B"][0].Respawn(Game.Map.DicDicStartingBlock[enemyIndex][0], Bot12Enum.EOrientation.North);


      // 로그 남기기
      Toast.Analytics.GameAnalytics.traceEndSpeed("Tutorial_FinalTest");
    }

    // 튜토리얼 성공에 의한 완료 함수
    private void TutorialSuccess()
    {
      // 해당 인덱스를 유저 데이터에 저장함
      UserDataManager.Instance.TutorialIndex = m_tutorialOrder;

      // The index saved just above has already been advanced by the caller, so a later launch
      // resumes after the passed stage. All buttons are then disabled until the next stage enables
      // its own.
      CanvasTutorialScript.ShowLargeLabelAnimation(CanvasTutorialScript.TextBriefing.gameObject, "GOOD!");

      foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
      {
        Button button = kvp.Key;
        button.interactable = false;
        Text text = kvp.Value;
        text.text = string.Empty;
      }
    }
    #endregion

    // 업뎃함수
    void Update()
    {
      // 뒤로가기 버튼
      if (Input.GetKeyUp(KeyCode.Escape))
      {
        // Escape is checked on every frame, before the timer gate, and triggers the back button's
        // onClick handlers.
        CanvasTutorialScript.ButtonBackspace.onClick.Invoke();
      }

      // 타이머
      if (tempTime < 0.2f)
      {
        // The rest of Update runs only once tempTime reaches 0.2 s, after which the timer restarts
        // from 0. At 60 fps that is roughly once every twelve or thirteen frames.
        tempTime += Time.deltaTime;
        return;
      }
      tempTime = 0;

      // 튜토리얼잠금이면 넌 못움직여
      if (!IsTutorialOn)
      {
        // While a briefing plays or a stage is ending, no condition is checked.
        return;
      }

      // 튜토리얼 중에 조건을 체크하는 부분
      if (m_tutorialOrder == 0)
      {
        // Stage 0 passes when the user stands on Blocks[1, 0]. The implicit bool tests are false
        // for null or destroyed Unity objects, which covers the time after DestroyObjects.
        if (Game.UserGamePlayer && Game.UserGamePlayer.CurrentBlock && (Game.UserGamePlayer.CurrentBlock).Equals(Game.Map.Blocks[1, 0]))
        {
          // Cleared at once, so later ticks during the delays below do not schedule the ending
          // sequence a second time.
          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // 게임오브젝트 파괴
            DestroyObjects();
          }, 1f));

          // Both delays are counted from now: DestroyObjects runs at 1 s, the increment and
          // TutorialSuccess at 1.1 s, and the next stage at 3.1 s. That is after the teardown its
          // player setup depends on.
          StartCoroutine(CoDelayTask(
            () =>
            {
              // 튜토리얼 완료 상태로 변경시키고 다음 튜토리얼 시작
              m_tutorialOrder++;
              TutorialSuccess();
              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 시작
                  StartTutorial(m_tutorialOrder);
                }, 2f)); // 2초 뒤에 다른 튜토리얼 진행
            }, 1.1f));

        }

      }
      else if (m_tutorialOrder == 1)
      {
        // Stage 1 passes once the user, spawned facing North, faces East. The ending follows the
        // same 1 s, 1.1 s and 3.1 s timeline as stage 0.
        if (Game.UserGamePlayer && Game.UserGamePlayer.CurrentBlock && (Game.UserGamePlayer.EOrientation).Equals(Bot12Enum.EOrientation.East))
        {

          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // 게임오브젝트 파괴
            DestroyObjects();
          }, 1f));

          StartCoroutine(CoDelayTask(
            () =>
            {
              // 튜토리얼 완료 상태로 변경시키고 다음 튜토리얼 시작
              m_tutorialOrder++;
              TutorialSuccess();
              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 시작
                  StartTutorial(m_tutorialOrder);
                }, 2f)); // 2초 뒤에 다른 튜토리얼 진행
            }, 1.1f));

        }

      }
      else if (m_tutorialOrder == 2)
      {
        // Stage 2 passes once the user has any entry in LinkedListGainedEItemType, with the same
        // ending timeline as stage 0.
        if (Game.UserGamePlayer && Game.UserGamePlayer.CurrentBlock && (Game.UserGamePlayer.LinkedListGainedEItemType.Count) > 0)
        {

          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // 게임오브젝트 파괴
            DestroyObjects();
          }, 1f));

          StartCoroutine(CoDelayTask(
            () =>
            {
              // 튜토리얼 완료 상태로 변경시키고 다음 튜토리얼 시작
              m_tutorialOrder++;
              TutorialSuccess();
              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 시작
                  StartTutorial(m_tutorialOrder);
                }, 2f)); // 2초 뒤에 다른 튜토리얼 진행
            }, 1.1f));

        }
      }
      else if (m_tutorialOrder == 3)
      {
        // The loss is checked first. If the user's and B's life counts are both 0 on the same
        // tick, the stage restarts rather than passing.
        if (Game.UserGamePlayer && Game.ChampionPlayerLifeCouts[Game.UserGamePlayer.GooglePlayerIndex] == 0)
        {

          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // 게임오브젝트 파괴
            DestroyObjects();
          }, 2f));

          // Restart path: teardown at 2 s, buttons cleared at 2.5 s, and the same stage started
          // again at 4.5 s. m_tutorialOrder and the saved progress are left unchanged.
          StartCoroutine(CoDelayTask(
            () =>
            {
              foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
              {
                Button button = kvp.Key;
                button.interactable = false;
                Text text = kvp.Value;
                text.text = string.Empty;
              }

              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 다시 시작
                  StartTutorial(m_tutorialOrder);

                }, 2f));
            }, 2.5f));
        }
        else if (Game.UserGamePlayer && Game.UserGamePlayer.CurrentBlock && Game.ChampionPlayerLifeCouts[1] <= 0)
        {

          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // 게임오브젝트 파괴
            DestroyObjects();
          }, 2f));

          // Pass path with longer delays than stages 0 to 2: teardown at 2 s, increment and
          // TutorialSuccess at 2.5 s, next stage at 4.5 s.
          StartCoroutine(CoDelayTask(
            () =>
            {
              // 튜토리얼 완료 상태로 변경시키고 다음 튜토리얼 시작
              m_tutorialOrder++;
              TutorialSuccess();
              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 시작
                  StartTutorial(m_tutorialOrder);
                }, 2f));
            }, 2.5f));

        }
      }
      else if (m_tutorialOrder == 4)
      {
        // As in stage 3, the user running out of lives restarts the stage on the 2 s, 2.5 s and
        // 4.5 s timeline.
        if (Game.UserGamePlayer && Game.ChampionPlayerLifeCouts[Game.UserGamePlayer.GooglePlayerIndex] == 0)
        {
          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // 게임오브젝트 파괴
            DestroyObjects();
          }, 2f));

          StartCoroutine(CoDelayTask(
            () =>
            {
              foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
              {
                Button button = kvp.Key;
                button.interactable = false;
                Text text = kvp.Value;
                text.text = string.Empty;
              }

              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 다시 시작
                  StartTutorial(m_tutorialOrder);

                }, 2f));

            }, 2.5f));

        }
        else if (Game.UserGamePlayer && Game.UserGamePlayer.CurrentBlock)
        {
          // Any one full-grown user flower passes the stage. The break means the ending is
          // scheduled only once, even if several flowers are full grown.
          foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
          {
            if (flower.IsFullGrown)
            {
              IsTutorialOn = false;

              // 끝나는 모션
              StartCoroutine(CoDelayTask(() =>
              {
                // 게임오브젝트 파괴
                DestroyObjects();
              }, 2f));

              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 튜토리얼 완료 상태로 변경시키고 다음 튜토리얼 시작
                  m_tutorialOrder++;
                  TutorialSuccess();
                  StartCoroutine(CoDelayTask(
                    () =>
                    {
                      // 튜토리얼 시작
                      StartTutorial(m_tutorialOrder);
                    }, 2f));
                }, 2.5f));

              break;
            }
          }

        }
      }

      // 명령 내리기
      else if (m_tutorialOrder == 5)
      {
        // 졌을때
        if (Game.UserGamePlayer && Game.ChampionPlayerLifeCouts[Game.UserGamePlayer.GooglePlayerIndex] == 0)
        {
          // In stage 5 the objective flags are cleared only here, on a loss, before the teardown,
          // so the next attempt rechecks all three objectives.
          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {
            // The retry starts with no objective done, as the final test's retry does.
            m_bIsCompleteObjetiveAttack = false;
            m_bIsCompleteObjetiveMulti = false;
            m_bIsCompleteObjetiveSnatch = false;

            // 게임오브젝트 파괴
            DestroyObjects();
          }, 2f));

          StartCoroutine(CoDelayTask(
            () =>
            {
              foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
              {
                Button button = kvp.Key;
                button.interactable = false;
                Text text = kvp.Value;
                text.text = string.Empty;
              }

              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 진 상태로 다시 돌아간다.
                  StartTutorial(m_tutorialOrder);
                }, 2f));
            }, 2.5f));
        }

        // 조건 발생시
        else if (Game.UserGamePlayer)
        {
          // 1. 시작 블록 밖의 꽃을 다 키우면 확장 명령 완료
          if (m_bIsCompleteObjetiveMulti == false)
          {
            // Expansion counts a full-grown user flower on any block other than the first starting
            // blocks of participants 0 and 1.
            bool isFullGrownOffStartingBlocks = false;
            foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
            {
              if (flower.Block.Equals(Game.Map.DicDicStartingBlock[0][0]) == false && flower.Block.Equals(Game.Map.DicDicStartingBlock[1][0]) == false && flower.IsFullGrown)
              {
                isFullGrownOffStartingBlocks = true;
                break;
              }
            }

            if (isFullGrownOffStartingBlocks == true)
            {
              // The flag is set now, but the prompt appears 1 s later. It offers the action button
              // with ActionCallbackOnExpansionCompleted attached.
              m_bIsCompleteObjetiveMulti = true;
              StartCoroutine(CoDelayTask(
                () =>
                {
                  CanvasTutorialScript.TextOrderDescription.text = StringTable.ExpansionCommandCarriedOut + StringTable.PressActionToNextCommand;
                  CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonAction);
                  CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = "A";
                  CanvasTutorialScript.ButtonAction.interactable = true;
                  CanvasTutorialScript.ButtonAction.onClick.AddListener(ActionCallbackOnExpansionCompleted);
                }, 1f));
            }
          }

          // 2. 적 시작 블록 점령
          if (m_bIsCompleteObjetiveSnatch == false)
          {
            // Takeover needs a full-grown user flower on B's first starting block.
            bool isFullGrownOnEnemyStartingBlock = false;
            foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
            {
              if (flower.Block.Equals(Game.Map.DicDicStartingBlock[1][0]) && flower.IsFullGrown)
              {
                isFullGrownOnEnemyStartingBlock = true;
                break;
              }
            }

            if (isFullGrownOnEnemyStartingBlock == true)
            {
              // As with expansion, the flag is set immediately and the prompt, with
              // ActionCallbackOnSnatchCompleted attached, follows after 1 s.
              m_bIsCompleteObjetiveSnatch = true;
              StartCoroutine(CoDelayTask(
                () =>
                {
                  CanvasTutorialScript.TextOrderDescription.text = StringTable.TakeoverCommandCarriedOut + StringTable.PressActionToNextCommand;
                  CanvasTutorialScript.ShowButtonHighLightAnimation(CanvasTutorialScript.ButtonAction);
                  CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = "A";
                  CanvasTutorialScript.ButtonAction.interactable = true;
                  CanvasTutorialScript.ButtonAction.onClick.AddListener(ActionCallbackOnSnatchCompleted);
                }, 1f));
            }
          }

          // 3. 적 타도
          if (m_bIsCompleteObjetiveAttack == false && Game.ChampionPlayerLifeCouts[1] == 0)
          {
            // Attack needs B's life count at exactly 0. One second after detection the message
            // appears and the action button is switched off, and the order description is hidden 1
            // s after that.
            m_bIsCompleteObjetiveAttack = true;
            StartCoroutine(CoDelayTask(
              () =>
              {
                CanvasTutorialScript.TextOrderDescription.text = StringTable.AttackCommandCarriedOut;
                CanvasTutorialScript.ButtonAction.interactable = false;
                CanvasTutorialScript.DicButtonText[CanvasTutorialScript.ButtonAction].text = string.Empty;
                StartCoroutine(CoDelayTask(
                  () =>
                  {
                    CanvasTutorialScript.TextOrderDescription.gameObject.SetActive(false);
                  }, 1f));
              }, 1f));
          }

          // 4. 종료
          if (m_bIsCompleteObjetiveAttack && m_bIsCompleteObjetiveMulti && m_bIsCompleteObjetiveSnatch)
          {
            // Checked on the same tick the last flag is set. A pending 1 s prompt still runs
            // before the 2 s teardown.
            IsTutorialOn = false;

            // 끝나는 모션
            StartCoroutine(CoDelayTask(() =>
            {
              // 게임오브젝트 파괴
              DestroyObjects();
            }, 2f));

            StartCoroutine(CoDelayTask(
              () =>
              {
                // 튜토리얼 완료 상태로 변경시키고 다음 튜토리얼 시작
                m_tutorialOrder++;
                TutorialSuccess();
                StartCoroutine(CoDelayTask(
                  () =>
                  {
                    // 튜토리얼 시작
                    StartTutorial(m_tutorialOrder);
                  }, 2f));
              }, 2.5f));
          }
        }
      }

      // 파이널 테스트
      else if (m_tutorialOrder == 6)
      {
        // During the final test the time scale is forced back to 1 on every check.
        Time.timeScale = 1;

        // 졌을때
        if (Game.UserGamePlayer && Game.ChampionPlayerLifeCouts[Game.UserGamePlayer.GooglePlayerIndex] == 0 )
        {
          IsTutorialOn = false;

          // 끝나는 모션
          StartCoroutine(CoDelayTask(() =>
          {

            // 임무 라벨
            if (m_objObjectiveLabelSnatch)
            {
              // A label may already be null because its objective was met, so each one is tested
              // before it is destroyed.
              GameObject.Destroy(m_objObjectiveLabelSnatch);
              m_objObjectiveLabelSnatch = null;
            }
            if (m_objObjectiveLabelMulti)
            {
              GameObject.Destroy(m_objObjectiveLabelMulti);
              m_objObjectiveLabelMulti = null;
            }
            if (m_objObjectiveLabelAttack)
            {
              GameObject.Destroy(m_objObjectiveLabelAttack);
              m_objObjectiveLabelAttack = null;
            }

            m_bIsCompleteObjetiveAttack = false;
            m_bIsCompleteObjetiveMulti = false;
            m_bIsCompleteObjetiveSnatch = false;
            // Resetting the respawn flag lets the next attempt schedule the minion respawn again.
            m_bIsStartingBlockFullInTutorialTest = false;
            if (m_iEnuRespawnMinion != null)
            {
              // Stops a pending minion respawn so it cannot run after DestroyObjects has removed
              // the players.
              StopCoroutine(m_iEnuRespawnMinion);
            }

            // 게임오브젝트 파괴
            DestroyObjects();
          }, 2f));

          StartCoroutine(CoDelayTask(
            () =>
            {
              foreach (KeyValuePair<Button, Text> kvp in CanvasTutorialScript.DicButtonText)
              {
                Button button = kvp.Key;
                button.interactable = false;
                Text text = kvp.Value;
                text.text = string.Empty;
              }

              StartCoroutine(CoDelayTask(
                () =>
                {
                  // 진 상태로 다시 돌아간다.
                  StartTutorial(m_tutorialOrder);
                }, 2f));
            }, 2.5f));

        }

        // 조건 발샹시
        else if (Game.UserGamePlayer)
        {
          // 1. 시작 블록의 꽃이 다 자라면 미니언을 내보낸다.
          if (m_bIsStartingBlockFullInTutorialTest == false)
          {
            // Looks for a full-grown user flower on the user's own first starting block.
            bool isFullGrownOnStartingBlock = false;
            foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
            {
              if (flower.Block.Equals(Game.Map.DicDicStartingBlock[0][0]) && flower.IsFullGrown)
              {
                isFullGrownOnStartingBlock = true;
                break;
              }
            }

            if (isFullGrownOnStartingBlock)
            {
              m_bIsStartingBlockFullInTutorialTest = true;

              // 5초 뒤에 리스폰
              m_iEnuRespawnMinion = CoDelayTask(
                () =>
                {

                  // After 5 s the user's minion with GamePlayerID 1 respawns on the user's first
                  // starting block, facing North.
                  Game.DicDicGamePlayer[Game.UserGamePlayer.ParticipantID][1].Respawn(Game.Map.DicDicStartingBlock[0][0], Bot12Enum.EOrientation.North);

                }, 5f);
              // The enumerator is stored before it is started, so both endings can stop it with
              // StopCoroutine.
              StartCoroutine(m_iEnuRespawnMinion);
            }
          }

          // 1-1. 뭐라도지킨다.
          if (m_bIsCompleteObjetiveMulti == false)
          {
            // The same expansion test as in stage 5: a full-grown user flower outside the first
            // starting blocks of participants 0 and 1.
            bool isFullGrownOffStartingBlocks = false;
            foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
            {
              if (flower.Block.Equals(Game.Map.DicDicStartingBlock[0][0]) == false && flower.Block.Equals(Game.Map.DicDicStartingBlock[1][0]) == false && flower.IsFullGrown )
              {
                isFullGrownOffStartingBlocks = true;
                break;
              }
            }

            if (isFullGrownOffStartingBlocks == true)
            {
              m_bIsCompleteObjetiveMulti = true;
              // Enables the label's exit tween and destroys the label after the tween's duration.
              // The field is nulled so the loss path does not try to destroy the label again.
              UITweener uiTweener = m_objObjectiveLabelMulti.GetComponent<UITweener>();
              uiTweener.enabled = true;
              GameObject.Destroy(m_objObjectiveLabelMulti, uiTweener.duration);
              m_objObjectiveLabelMulti = null;
            }

          }

          // 2. 우리 꽃 필드 점령
          if (m_bIsCompleteObjetiveSnatch == false)
          {
            // Unlike stage 5, takeover here needs only a user flower on B's first starting block,
            // whether full grown or not.
            bool isFlowerOnEnemyStartingBlock = false;
            foreach (Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
            {
              if (flower.Block.Equals(Game.Map.DicDicStartingBlock[1][0]))
              {
                isFlowerOnEnemyStartingBlock = true;
                break;
              }
            }

            if (isFlowerOnEnemyStartingBlock == true)
            {
              m_bIsCompleteObjetiveSnatch = true;
              UITweener uiTweener = m_objObjectiveLabelSnatch.GetComponent<UITweener>();
              uiTweener.enabled = true;
              GameObject.Destroy(m_objObjectiveLabelSnatch, uiTweener.duration);
              m_objObjectiveLabelSnatch = null;
            }
          }

          // 3. 적 전부 타도
          if (m_bIsCompleteObjetiveAttack == false && Game.ChampionPlayerLifeCouts[1] == 0)
          {
            // The attack objective completes when B's life count is exactly 0, and its label fades
            // out like the others.
            m_bIsCompleteObjetiveAttack = true;
            UITweener uiTweener = m_objObjectiveLabelAttack.GetComponent<UITweener>();
            uiTweener.enabled = true;
            GameObject.Destroy(m_objObjectiveLabelAttack, uiTweener.duration);
            m_objObjectiveLabelAttack = null;
          }

          // 4. 종료
          if (m_bIsCompleteObjetiveAttack && m_bIsCompleteObjetiveMulti && m_bIsCompleteObjetiveSnatch)
          {
            IsTutorialOn = false;

            // 끝나는 모션
            StartCoroutine(CoDelayTask(() =>
            {
              // A minion respawn still pending would run after DestroyObjects, as on a loss.
              if (m_iEnuRespawnMinion != null)
              {
                // The respawn is cancelled here too, because a respawn still waiting would
                // otherwise fire after the players are gone.
                StopCoroutine(m_iEnuRespawnMinion);
              }

              // 게임오브젝트 파괴
              DestroyObjects();
            }, 2f));

            // TutorialSuccess then saves int.MaxValue as the index, which Start clamps back to 6,
            // and IsTutorialCompleted is set to true before it.
            StartCoroutine(CoDelayTask(
              () =>
              {
                // 튜토리얼 순서를 끝으로 변경
                m_tutorialOrder = int.MaxValue;

                // 튜토리얼 완료 상태로 설정해준다.
                UserDataManager.Instance.IsTutorialCompleted = true;

                // 무조건 성공.
                TutorialSuccess();
                // No further stage is started. Two seconds later the menu scene is loaded by its
                // SceneIndex value.
                StartCoroutine(CoDelayTask(
                  () =>
                  {
                    // 게임 화면으로 돌아간다.
                    Application.LoadLevel((int)SceneIndex.Menu);

                  }, 2f));
              }, 2.5f));
          }

        }
      }
    }

    // 딜레이 코루틴
    private IEnumerator CoDelayTask(System.Action action, float waitTime)
    {
      // A zero or negative wait yields nothing, so the action runs inside the StartCoroutine call
      // itself. Positive waits use WaitForSeconds, which follows Time.timeScale.
      if (waitTime > 0)
      {
        yield return new WaitForSeconds(waitTime);
      }

      action();
    }
  }
}
