/*
 * Sets up, runs and tears down a match held in the shared static Game state. Awake resets that
 * state and the physics layer rules. PrepareMultiGame builds the map and one roster (champion,
 * minions, monster) per participant, and ReadyMultiGame then plants starting flowers, respawns the
 * user's units, picks the controlled player and starts polling champion lives. Ready must follow
 * Prepare because it reads Game.Map and Game.DicDicGamePlayer. DestroyGameObject undoes the build
 * and resets the shared arrays; it runs on errors, on pausing a live match and once a result is
 * found. A test path does the same with two fake participants.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using game_player;
using upgrowth;
using map;
using block;
using item;

namespace manager
{
    public class GameManager : MonoBehaviour
    {
		// testmode
		public bool IsTestMode = false;

		[HideInInspector]
		public double RoomConnectedTime;
		private float tempTime;

        /// <summary>
        /// Set true only at the end of a ready step; OnApplicationPause ignores pauses while it is
        /// false, and nothing shown sets it back to false.
        /// </summary>
        public bool IsGameOn { get; set; }
		/// <summary>
		/// Set true when CoCheckPlayerLifeCount finds a champion out of lives; after that, pause
		/// and resume no longer tear down or reload.
		/// </summary>
		public bool IsResultDerived { get; set; }
        /// <summary>
        /// Roster sizes per participant, assigned in Awake as 1 champion, 9 minions and 1 monster;
        /// they also fix the GamePlayerID ranges handed out in the prepare methods.
        /// </summary>
        public int MaxChampionCount { get; set; }
        public int MaxMinionCount { get; set; }        
        public int MaxMonsterCount { get; set; }

        ITimer m_unScaledtimer = new UnscaledTimer();
        ITimer m_scaledtimer = new ScaledTimer();

        /// <summary>
        /// Size of one participant's roster, 1 + 9 + 1 = 11 with the Awake values. Ready and Switch
        /// size their copy arrays with it, so it must not be smaller than the roster actually
        /// built, or CopyTo throws.
        /// </summary>
        public int MaxGamePlayerCount
        {
            get
            {
                return MaxChampionCount + MaxMinionCount + MaxMonsterCount;
            }
        }

        /// <summary>
        /// Cached on first access of Instance, which looks the component up on the scene object
        /// named "Manager"; if that object is missing, Find returns null and GetComponent throws.
        /// </summary>
        static GameManager oneInstance = null;
        public static GameManager Instance
        {
			get
            {
                if (oneInstance == null)
                {
                    oneInstance = GameObject.Find("Manager").GetComponent<GameManager>();
                }
                return oneInstance;
            }
        }

        public ITimer UnscaledTimer
        {
            get
            {
                return m_unScaledtimer;
            }
        }

        public ITimer ScaledTimer
        {
            get
            {
                return m_scaledtimer;
            }
        }

        public float CurrentSetTime { get; set; }

        public float CurrentDiffTime { get; set; }

        /// <summary>
        /// Runs on scene load, before Start, so every scene begins from the same layer rules,
        /// roster sizes and empty shared collections.
        /// </summary>
        void Awake()
        {
            // WaitForSeconds in the coroutines below runs on scaled time and would never finish at
            // a time scale of 0, so normal time is restored here.
            Time.timeScale = 1;
            System.GC.Collect();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            
            MaxChampionCount = 1;
            MaxMinionCount = 9;
            MaxMonsterCount = 1;

            //champion, minion<->block
            int champinoLayer = LayerMask.NameToLayer("Character");
            int blockLayer = LayerMask.NameToLayer("Block");
            // Characters pass through blocks and through each other; the rule holds for every
            // collider on those layers.
            Physics.IgnoreLayerCollision(champinoLayer, blockLayer);
            Physics.IgnoreLayerCollision(champinoLayer, champinoLayer);

            //player1,2,3,4<->block
            int player1Layer = LayerMask.NameToLayer("Player1");
            // Assumes Player1 to Player4 are four consecutive layer indices starting at Player1;
            // each one ignores blocks and itself.
            for (int i = 0; i < 4; i++)
            {
                Physics.IgnoreLayerCollision(player1Layer + i, blockLayer);
                Physics.IgnoreLayerCollision(player1Layer + i, player1Layer + i);
            }

            //exchange data
            Game.DicDicGamePlayer.Clear();
            Game.DicGooglePlayerID.Clear();
            Game.SortedListParticipantID.Clear();
            Game.DicGooglePlayerName.Clear();
            Game.UserGamePlayer = null;
            Game.Map = null;
            Game.DicItem.Clear();
            Array.ForEach(Game.SharedHashSetFlowers, hs => hs.Clear());
            for(int i = 0; i < Game.SharedEOrderTypes.Length; ++i)
            {
                Game.SharedEOrderTypes[i] = Bot12Enum.EOrderType.TerritorialExpansion;
            }
            // Every champion starts with 3 lives; CoCheckPlayerLifeCount ends the match when any
            // entry reaches 0 or below.
            for(int i = 0; i < Game.ChampionPlayerLifeCouts.Length; ++i)
            {
                Game.ChampionPlayerLifeCouts[i] = 3;
            }
        }
		
		// Use this for initialization
		void Start ()
        {
			// The fake match runs only with IsTestMode on and inside the editor; a device build
			// ignores the flag.
			if(IsTestMode 
			   && Application.isEditor){
				// TestCode
				UIManager.Instance.StartFakeMultiGame(4f);
				StartFakeMultiGame();
			}
		}

        /// <summary>
        /// Destroys everything the prepare methods and play created: every GamePlayer, the map,
        /// items and flowers. It then empties the shared collections and resets orders to
        /// TerritorialExpansion and lives to 3, leaving the same shared state as Awake.
        /// </summary>
        void DestroyGameObject()
        {
            //destroy
            foreach(Dictionary<int, GamePlayer> dicGP in Game.DicDicGamePlayer.Values)
            {
                foreach(GamePlayer gp in dicGP.Values)
                {
                    // Unity defers Destroy to the end of the frame, so these objects remain valid
                    // for the rest of this frame even though the dictionaries are cleared below.
                    Destroy(gp.gameObject);
                }
            }
            Game.DicDicGamePlayer.Clear();

            Game.SortedListParticipantID.Clear();
            Game.DicGooglePlayerID.Clear();
            Game.DicGooglePlayerName.Clear();
			
			// Unity's bool conversion is false both for null and for an already destroyed map, so
			// a second teardown skips the Destroy.
			if(Game.Map)
            {
	            Destroy(Game.Map.gameObject);
            }
            Game.Map = null;

            Game.UserGamePlayer = null;

            foreach(Item singleItem in Game.DicItem.Values)
            {
                Destroy(singleItem.gameObject);
            }
            Game.DicItem.Clear();

            // Cleared so the camera no longer follows a transform that is being destroyed.
            Game.FollowCamera.Target = null;
            // Each flower set is cleared only after its flowers are destroyed; clearing first
            // would lose the references to them.
            Array.ForEach(Game.SharedHashSetFlowers, hs =>
                {
                    foreach(Flower flower in hs)
                    {
                        Destroy(flower.gameObject);
                    }
                    hs.Clear();
                });
            for(int i = 0; i < Game.SharedEOrderTypes.Length; ++i)
            {
                Game.SharedEOrderTypes[i] = Bot12Enum.EOrderType.TerritorialExpansion;
            }
            for(int i = 0; i < Game.ChampionPlayerLifeCouts.Length; ++i)
            {
                Game.ChampionPlayerLifeCouts[i] = 3;
            }
        }

        /// <summary>
        /// Pauses before a match is live, or after its result is known, are ignored.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (IsResultDerived)
            {
                return;
            }
            if (!IsGameOn)
            {
                return;
            }

            // Going to the background tears the match down. Coming back loads the menu scene
            // instead of resuming, since IsGameOn is still true after the teardown.
            if (pauseStatus == true)
            {
                //EXIT
                DestroyGameObject();
            }
            else
            {
                //RESTART
                Application.LoadLevel((int)SceneIndex.Menu);
            }
        }

        //PrepareMultiGame
		public void PrepareMultiGame()
        {
            // Builds one roster per participant from Game.SortedListParticipantID, which maps
            // Google player ID to participant ID and must be filled before this call. The
            // signed-in player gets LocalPlayer objects with controllers and the local UI. Every
            // other participant gets RemotePlayer objects without controllers and the remote UI.
            try
            {
                // Always uses the first map prefab, placed at the origin with identity rotation
                // and unit scale.
                Map newMap = Instantiate(PrefabManager.Instance.PrfMaps[0]).GetComponent<Map>();
                newMap.transform.position = Vector3.zero;
                newMap.transform.rotation = Quaternion.identity;
                newMap.transform.localScale = Vector3.one;
                Game.Map = newMap;

                // SortedList enumerates in key order, so each participant's index depends on where
                // its Google player ID sorts. That index selects its prefabs and, in
                // ReadyMultiGame, its starting blocks.
                foreach (KeyValuePair<string, string> kv in Game.SortedListParticipantID)
                {
                    string googlePlayerID = kv.Key;
                    string participantID = kv.Value;
                    //Game.DicDicGamePlayer has all participant, so we need this index
                    int googlePlayerIndex = Game.SortedListParticipantID.IndexOfKey(kv.Key);

                    Debug.Log("participant Index : " + participantID
                              + ", index : " + googlePlayerIndex);

                    // Matching the signed-in player's Google ID decides which single participant
                    // is built as the local user.
                    if (googlePlayerID.Equals(PlayServiceManager.Instance.SelfParticipant.Player.PlayerId))
                    {
                        // Adding an existing participant ID throws, which lands in the catch below
                        // and returns to the menu.
                        Game.DicDicGamePlayer.Add(participantID, new Dictionary<int, GamePlayer>());

                        AI_Controller ai_controller = null;

                        // Champion
                        for (int i = 0; i < MaxChampionCount; i++)
                        {
                            // Champion and minion prefabs are picked by participant index, so
                            // those arrays need one entry per participant; monsters always use the
                            // first monster prefab.
                            GameObject go = Instantiate(PrefabManager.Instance.PrfChampions[googlePlayerIndex]);
                            LocalPlayer lp = go.AddComponent<LocalPlayer>();
                            // With the Awake counts, the champion gets ID 0, minions 1 to 9 and
                            // the monster 10; ReadyMultiGame uses key 0 as the champion when
                            // planting flowers.
                            lp.GamePlayerID = i;
                            lp.GooglePlayerID = googlePlayerID;
                            lp.ParticipantID = participantID;
                            lp.GooglePlayerIndex = googlePlayerIndex;
                            lp.EPlayerRole = Bot12Enum.EPlayerRole.Champion;

                            // Parked far away and marked dead, so the unit stays out of play until
                            // Respawn places it on a block.
                            go.transform.position = Vector3.one * 10000000;
                            lp.IsDead = true;
                            Game.DicDicGamePlayer[participantID].Add(lp.GamePlayerID, lp);

                            // Kept after the loop so each minion's controller below is linked to
                            // the champion's AI_Controller; with more than one champion, only the
                            // last is linked.
                            ai_controller = lp.gameObject.AddComponent<AI_Controller>();
                            ai_controller.AgentPlayer = lp;
                        }

                        // Minion
                        for (int i = 0; i < MaxMinionCount; i++)
                        {
                            GameObject go = Instantiate(PrefabManager.Instance.PrfMinions[googlePlayerIndex]);
                            LocalPlayer lp = go.AddComponent<LocalPlayer>();
                            lp.GamePlayerID = i + MaxChampionCount;
                            lp.GooglePlayerID = googlePlayerID;
                            lp.ParticipantID = participantID;
                            lp.GooglePlayerIndex = googlePlayerIndex;
                            lp.EPlayerRole = Bot12Enum.EPlayerRole.Minion;

                            go.transform.position = Vector3.one * 10000000;
                            lp.IsDead = true;
                            Game.DicDicGamePlayer[participantID].Add(lp.GamePlayerID, lp);

                            GamePlayerContoller contoller = lp.gameObject.AddComponent<GamePlayerContoller>();
                            contoller.AgentPlayer = lp;
                            contoller.AI_Controller = ai_controller;
                        }

                        // Monster
                        for (int i = 0; i < MaxMonsterCount; i++)
                        {
                            GameObject go = Instantiate(PrefabManager.Instance.PrfMonsters[0]);
                            LocalPlayer lp = go.AddComponent<LocalPlayer>();
                            lp.GamePlayerID = i + MaxChampionCount + MaxMinionCount;
                            lp.GooglePlayerID = googlePlayerID;
                            lp.ParticipantID = participantID;
                            lp.GooglePlayerIndex = googlePlayerIndex;
                            lp.EPlayerRole = Bot12Enum.EPlayerRole.Monster;

                            go.transform.position = Vector3.one * 10000000;
                            lp.IsDead = true;
                            Game.DicDicGamePlayer[participantID].Add(lp.GamePlayerID, lp);

                            MonsterController monster = lp.gameObject.AddComponent<MonsterController>();
                            monster.AgentPlayer = lp;
                        }

                        // UI setup runs only after this participant's whole roster is registered.
                        UIManager.Instance.UILocalUserPlayerInitialize(participantID);
                    }
                    else
                    {
                        Game.DicDicGamePlayer.Add(participantID, new Dictionary<int, GamePlayer>());

                        // Champion
                        for (int i = 0; i < MaxChampionCount; i++)
                        {
                            GameObject go = Instantiate(PrefabManager.Instance.PrfChampions[googlePlayerIndex]);
                            RemotePlayer rp = go.AddComponent<RemotePlayer>();
                            rp.GamePlayerID = i;
                            rp.GooglePlayerID = googlePlayerID;
                            rp.ParticipantID = participantID;
                            rp.GooglePlayerIndex = googlePlayerIndex;
                            rp.EPlayerRole = Bot12Enum.EPlayerRole.Champion;

                            go.transform.position = Vector3.one * 10000000;
                            rp.IsDead = true;
                            Game.DicDicGamePlayer[participantID].Add(rp.GamePlayerID, rp);
                        }

                        // Minion
                        for (int i = 0; i < MaxMinionCount; i++)
                        {
                            GameObject go = Instantiate(PrefabManager.Instance.PrfMinions[googlePlayerIndex]);
                            RemotePlayer rp = go.AddComponent<RemotePlayer>();
                            rp.GamePlayerID = i + MaxChampionCount;
                            rp.GooglePlayerID = googlePlayerID;
                            rp.ParticipantID = participantID;
                            rp.GooglePlayerIndex = googlePlayerIndex;
                            rp.EPlayerRole = Bot12Enum.EPlayerRole.Minion;

                            go.transform.position = Vector3.one * 10000000;
                            rp.IsDead = true;
                            Game.DicDicGamePlayer[participantID].Add(rp.GamePlayerID, rp);
                        }

                        // Monster
                        for (int i = 0; i < MaxMonsterCount; i++)
                        {
                            GameObject go = Instantiate(PrefabManager.Instance.PrfMonsters[0]);
                            RemotePlayer rp = go.AddComponent<RemotePlayer>();
                            rp.GamePlayerID = i + MaxChampionCount + MaxMinionCount;
                            rp.GooglePlayerID = googlePlayerID;
                            rp.ParticipantID = participantID;
                            rp.GooglePlayerIndex = googlePlayerIndex;
                            rp.EPlayerRole = Bot12Enum.EPlayerRole.Monster;

                            go.transform.position = Vector3.one * 10000000;
                            rp.IsDead = true;
                            Game.DicDicGamePlayer[participantID].Add(rp.GamePlayerID, rp);
                        }

                        UIManager.Instance.UIRemotePlayerInitialize(participantID);
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure during the build, such as a prefab index out of range or a duplicate
                // key, is logged. What was built so far is torn down and the menu scene is loaded.
                Debug.LogError(e);
                Debug.Log("Exception in PrepareGame");
                DestroyGameObject();
                Application.LoadLevel((int)SceneIndex.Menu);
            }
		}

        public void ReadyMultiGame()
        {
            // Must run after PrepareMultiGame. It plants every participant's starting flowers but
            // respawns only the user's champion and monster, selects the user's champion and
            // starts the life check. IsGameOn is set only if every step succeeds.
            try
            {
                //set BlockState
                foreach (KeyValuePair<string, string> kv in Game.SortedListParticipantID)
                {
                    int googlePlayerIndex = Game.SortedListParticipantID.IndexOfKey(kv.Key);
                    // Each participant's starting blocks, looked up by its sorted index, get a
                    // flower owned by its key-0 GamePlayer, the champion.
                    foreach (Block block in Game.Map.DicDicStartingBlock[googlePlayerIndex].Values)
                    {
                        block.PlantFlower(Game.DicDicGamePlayer[kv.Value][0]);
                    }
                }

                //respawn
                string userParticipantID = PlayServiceManager.Instance.SelfParticipant.ParticipantId;
                // Minions stay parked and dead here, and remote participants' units are not
                // respawned by this method.
                foreach (GamePlayer gp in Game.DicDicGamePlayer[userParticipantID].Values)
                {
                    if (gp.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
                    {
                        Block respawnBlock = Game.Map.DicDicStartingBlock[gp.GooglePlayerIndex][0];
                        gp.Respawn(respawnBlock, Bot12Enum.EOrientation.North);
                    }
                    else if (gp.EPlayerRole == Bot12Enum.EPlayerRole.Monster)
                    {
                        // The monster spawns at the center block by integer division; for a 15 by
                        // 11 map that is Blocks[7, 5].
                        Block respawnBlock = Game.Map.Blocks[Game.Map.Width / 2, Game.Map.Height / 2];
                        gp.Respawn(respawnBlock, Bot12Enum.EOrientation.North);
                    }
                }

                // CopyTo throws if the array is too small for the roster; Find then takes the
                // first champion as the controlled player and camera target.
                GamePlayer[] gamePlayers = new GamePlayer[MaxGamePlayerCount];
                Game.DicDicGamePlayer[userParticipantID].Values.CopyTo(gamePlayers, 0);
                Game.UserGamePlayer = Array.Find(gamePlayers, gp => gp.EPlayerRole == Bot12Enum.EPlayerRole.Champion);
                Game.FollowCamera.Target = Game.UserGamePlayer.transform;
				
				// Started before IsGameOn is set; it keeps polling lives until a result is found.
				StartCoroutine(CoCheckPlayerLifeCount());

                IsGameOn = true;
                UpdateResult.Instance.IsDisconnect = false;
            }
            catch(Exception e)
            {
                Debug.LogError(e);
                Debug.Log("Exception in ReadyGame");
                DestroyGameObject();
                Application.LoadLevel((int)SceneIndex.Menu);
            }
        }

        /// <summary>
        /// Moves control to the next role in the cycle champion, minion, monster, champion, taking
        /// the first living unit of that role in the user's roster. The camera follows the newly
        /// selected player.
        /// </summary>
        public void SwitchGamePlayer()
        {
            string userParticipantID = PlayServiceManager.Instance.SelfParticipant.ParticipantId;
            GamePlayer[] gamePlayers = new GamePlayer[MaxGamePlayerCount];
            Game.DicDicGamePlayer[userParticipantID].Values.CopyTo(gamePlayers, 0);

            GamePlayer switchGP = null;
            if (Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
            {
                switchGP = Array.Find(gamePlayers, gp => gp.EPlayerRole == Bot12Enum.EPlayerRole.Minion && gp.IsDead == false);
            }
            else if (Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Minion)
            {
                switchGP = Array.Find(gamePlayers, gp => gp.EPlayerRole == Bot12Enum.EPlayerRole.Monster && gp.IsDead == false);
            }
            else if (Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Monster)
            {
                switchGP = Array.Find(gamePlayers, gp => gp.EPlayerRole == Bot12Enum.EPlayerRole.Champion && gp.IsDead == false);
            }

            // With no living unit of the next role, control stays put even if a later role has one
            // alive. For example, a champion whose minions are all dead stays selected while the
            // monster lives.
            if (switchGP == null)
            {
                switchGP = Game.UserGamePlayer;
            }

            Game.UserGamePlayer = switchGP;
            Game.FollowCamera.Target = Game.UserGamePlayer.transform;
        }
		
		// TestCode
		public void StartFakeMultiGame()
		{
			// Builds at once, then readies after 2 seconds of scaled time through CoDelayTask.
			PrepareFakeMultiGame();
			StartCoroutine(CoDelayTask(() => ReadyFakeMultiGame(), 2.0f));
		}
		
		/// <summary>
		/// Test version of PrepareMultiGame with two participants: the user plus one random name.
		/// It fills the participant lookups itself and gives every unit a SinglePlayer with a
		/// controller, the user's included.
		/// </summary>
		void PrepareFakeMultiGame()
        {
			UIManager.Instance.StartFakeMultiGame(2f);
			try
            {
                int participantIDCount = 2;

                string[] participantIDs = new string[participantIDCount]; 
                // The user's display name doubles as the user's participant ID; ReadyFakeMultiGame
                // finds the user's roster by the same name.
                string userParticipantID = PlayGamesPlatform.Instance.GetUserDisplayName();
                participantIDs[0] = userParticipantID;
                for (int i = 1; i < participantIDs.Length; i++)
                {
                    // Each other participant uses one random name from StringTable.Names as key,
                    // participant ID and display name.
                    int randi = UnityEngine.Random.Range(0, StringTable.Names.Length);
                    participantIDs[i] = StringTable.Names[randi];
                }

                for (int i = 0; i < participantIDCount; ++i)
                {
                    // Only the first participant is keyed by the real Google user ID. A repeated
                    // name or ID makes one of these Adds throw, which lands in the catch.
                    if (i == 0)
                    {
                        Game.SortedListParticipantID.Add(PlayGamesPlatform.Instance.GetUserId(), participantIDs[i]);
                        Game.DicGooglePlayerID.Add(participantIDs[i], PlayGamesPlatform.Instance.GetUserId());
                        Game.DicGooglePlayerName.Add(participantIDs[i], participantIDs[i]);
                        Game.ChampionPlayerLifeCouts[i] = 3;
                    }
                    else
                    {
                        Game.SortedListParticipantID.Add(participantIDs[i], participantIDs[i]);
                        Game.DicGooglePlayerID.Add(participantIDs[i], participantIDs[i]);
                        Game.DicGooglePlayerName.Add(participantIDs[i], participantIDs[i]);
                        Game.ChampionPlayerLifeCouts[i] = 3;
                    }
                }

                Map newMap = Instantiate(PrefabManager.Instance.PrfMaps[0]).GetComponent<Map>();
                newMap.transform.position = Vector3.zero;
                newMap.transform.rotation = Quaternion.identity;
                newMap.transform.localScale = Vector3.one;
                Game.Map = newMap;

                foreach (KeyValuePair<string, string> kv in Game.SortedListParticipantID)
                {
                    string googlePlayerID = kv.Key;
                    string participantID = kv.Value;
                    //Game.DicDicGamePlayer has all participant, so we need this index
                    int googlePlayerIndex = Game.SortedListParticipantID.IndexOfKey(kv.Key);

                    Game.DicDicGamePlayer.Add(participantID, new Dictionary<int, GamePlayer>());

                    AI_Controller ai_controller = null;

                    // Champion
                    for (int i = 0; i < MaxChampionCount; i++)
                    {
                        GameObject go = Instantiate(PrefabManager.Instance.PrfChampions[googlePlayerIndex]);
                        // Unlike the networked path, champions here also get a ChampionController
                        // besides the AI_Controller.
                        SinglePlayer sp = go.AddComponent<SinglePlayer>();
                        sp.GamePlayerID = i;
                        sp.GooglePlayerID = googlePlayerID;
                        sp.ParticipantID = participantID;
                        sp.GooglePlayerIndex = googlePlayerIndex;
                        sp.EPlayerRole = Bot12Enum.EPlayerRole.Champion;

                        go.transform.position = Vector3.one * 10000000;
                        sp.IsDead = true;
                        Game.DicDicGamePlayer[participantID].Add(sp.GamePlayerID, sp);

                        ai_controller = sp.gameObject.AddComponent<AI_Controller>();
                        ai_controller.AgentPlayer = sp;

                        ChampionController cc = sp.gameObject.AddComponent<ChampionController>();
                        cc.AgentPlayer = sp;
                    }

                    // Minion
                    for (int i = 0; i < MaxMinionCount; i++)
                    {
                        GameObject go = Instantiate(PrefabManager.Instance.PrfMinions[googlePlayerIndex]);
                        SinglePlayer sp = go.AddComponent<SinglePlayer>();
                        sp.GamePlayerID = i + MaxChampionCount;
                        sp.GooglePlayerID = googlePlayerID;
                        sp.ParticipantID = participantID;
                        sp.GooglePlayerIndex = googlePlayerIndex;
                        sp.EPlayerRole = Bot12Enum.EPlayerRole.Minion;

                        go.transform.position = Vector3.one * 10000000;
                        sp.IsDead = true;
                        Game.DicDicGamePlayer[participantID].Add(sp.GamePlayerID, sp);

                        GamePlayerContoller contoller = sp.gameObject.AddComponent<GamePlayerContoller>();
                        contoller.AgentPlayer = sp;
                        contoller.AI_Controller = ai_controller;
                    }

                    // Monster
                    for (int i = 0; i < MaxMonsterCount; i++)
                    {
                        GameObject go = Instantiate(PrefabManager.Instance.PrfMonsters[0]);
                        SinglePlayer sp = go.AddComponent<SinglePlayer>();
                        sp.GamePlayerID = i + MaxChampionCount + MaxMinionCount;
                        sp.GooglePlayerID = googlePlayerID;
                        sp.ParticipantID = participantID;
                        sp.GooglePlayerIndex = googlePlayerIndex;
                        sp.EPlayerRole = Bot12Enum.EPlayerRole.Monster;

                        go.transform.position = Vector3.one * 10000000;
                        sp.IsDead = true;
                        Game.DicDicGamePlayer[participantID].Add(sp.GamePlayerID, sp);

                        MonsterController monster = sp.gameObject.AddComponent<MonsterController>();
                        monster.AgentPlayer = sp;
                    }

                    // The participant whose ID equals the user's display name gets the local UI;
                    // the others get the remote UI.
                    if (participantID.Equals(userParticipantID))
                    {
                        UIManager.Instance.UILocalUserPlayerInitialize(participantID);
                    }
                    else
                    {
                        UIManager.Instance.UIRemotePlayerInitialize(participantID);
                    }
                }
            }
            catch(Exception e)
            {
                // Same recovery as the networked path: log, tear down and return to the menu
                // scene.
                Debug.LogError(e);
                DestroyGameObject();
                Application.LoadLevel((int)SceneIndex.Menu);
            }
        }
		
		/// <summary>
		/// Test version of ReadyMultiGame. It plants every participant's flowers and respawns the
		/// champion and monster of every participant, not only the user's. It then selects the
		/// user's champion and starts the life check.
		/// </summary>
		void ReadyFakeMultiGame()
        {
            try
            {
                //set BlockState
                foreach (KeyValuePair<string, string> kv in Game.SortedListParticipantID)
                {
                    int googlePlayerIndex = Game.SortedListParticipantID.IndexOfKey(kv.Key);
                    foreach (Block block in Game.Map.DicDicStartingBlock[googlePlayerIndex].Values)
                    {
                        block.PlantFlower(Game.DicDicGamePlayer[kv.Value][0]);
                    }
                }
				
				foreach(KeyValuePair<string, Dictionary<int, GamePlayer>> kv in Game.DicDicGamePlayer)
				{
					Dictionary<int, GamePlayer> dicGP = kv.Value;
					
	                //respawn
	                foreach (GamePlayer gp in dicGP.Values)
	                {
	                    if (gp.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
	                    {
	                        Block respawnBlock = Game.Map.DicDicStartingBlock[gp.GooglePlayerIndex][0];
	                        gp.Respawn(respawnBlock, Bot12Enum.EOrientation.North);
	                    }
	                    else if (gp.EPlayerRole == Bot12Enum.EPlayerRole.Monster)
	                    {
	                        Block respawnBlock = Game.Map.Blocks[Game.Map.Width / 2, Game.Map.Height / 2];
	                        gp.Respawn(respawnBlock, Bot12Enum.EOrientation.North);
	                    }
	                }
				}
				
				// Must match the participant ID used for the user in PrepareFakeMultiGame, or the
				// lookup below throws KeyNotFoundException.
				string userParticipantID = PlayGamesPlatform.Instance.GetUserDisplayName();
				
                GamePlayer[] gamePlayers = new GamePlayer[MaxGamePlayerCount];
                Game.DicDicGamePlayer[userParticipantID].Values.CopyTo(gamePlayers, 0);
                Game.UserGamePlayer = Array.Find(gamePlayers, gp => gp.EPlayerRole == Bot12Enum.EPlayerRole.Champion);
                Game.FollowCamera.Target = Game.UserGamePlayer.transform;
				
				StartCoroutine(CoCheckPlayerLifeCount());

                IsGameOn = true;
            }
            catch(Exception e)
            {
                Debug.LogError(e);
                DestroyGameObject();
                Application.LoadLevel((int)SceneIndex.Menu);
            }
        }
		
		/// <summary>
		/// With a waitTime of 0 or less, the action runs immediately inside the StartCoroutine
		/// call; otherwise it runs after that many seconds of scaled time.
		/// </summary>
		protected IEnumerator CoDelayTask(Action action, float waitTime)
        {
            if (waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }

            action();
        }
		
		/// <summary>
		/// Checks every 0.2 seconds whether any champion's life count is 0 or below and ends the
		/// match with a win or loss for the user. It runs until a result is found; nothing else
		/// shown stops it.
		/// </summary>
		IEnumerator CoCheckPlayerLifeCount()
		{
			while(true)
			{
				yield return new WaitForSeconds(0.2f);
				
				if(Array.Exists(Game.ChampionPlayerLifeCouts, lc => lc <= 0))
				{
					// The first exhausted index decides the result. With lives [3, 0], a user at
					// index 1 loses and a user at index 0 wins.
					int index = Array.FindIndex(Game.ChampionPlayerLifeCouts, lc => lc <= 0);
					bool isWin;
					if(Game.UserGamePlayer.GooglePlayerIndex == index)
					{
						isWin = false;
					}
					else
					{
						isWin = true;
					}
					
					// Game End
					IsResultDerived = true;
					UIManager.Instance.ShowResult(isWin);
                    DestroyGameObject();
					break;
				}
			}
		}
    }
}
