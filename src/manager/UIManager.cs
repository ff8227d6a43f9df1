/*
 * Drives the in-game UI for one scene: it caches widgets under CanvasMain, wires their click
 * handlers, and moves the screen through lobby, matching, play and result states. Awake looks up
 * and hides most widgets, and Start then decides whether to show the login flow or skip the intro
 * in test mode. Jump, turn and action taps go straight to the user's player; a tap the player
 * cannot perform yet is kept as a single pending input, which Update retries within a short
 * window. Room, game-start and result callbacks from other managers toggle the panels, and delayed
 * or looping UI work runs through the coroutine helpers near the end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using upgrowth;

namespace manager
{
	public class UIManager : MonoBehaviour
	{
		#region Singleton
		/// <summary>
		/// Cached instance for Instance; Awake never assigns it, so the first access always does
		/// the scene lookup.
		/// </summary>
		private static UIManager oneInstance = null;
		public static UIManager Instance
		{
			get
			{
				if(oneInstance == null)
				{
					// Resolved lazily from the GameObject named "Manager"; if that object is
					// missing or lacks this component, this throws or caches null, and a null
					// cache is retried on the next access.
					oneInstance = GameObject.Find("Manager").GetComponent<UIManager>();
				}
				
				return oneInstance;
			}
		}
		#endregion
		
		#region Buttons
		private Button m_ButtonJump;
		private Button m_ButtonTurn;
		private Button m_ButtonMatch;

		private Button m_ButtonAction;

		private Image m_imageGameReady;

		/// <summary>
		/// Maps each play button to its child label so the labels can be blanked while controls are
		/// disabled and set to J, T and A when a game starts.
		/// </summary>
		private Dictionary<Button, Text> m_dicButtonText;
		public Button ButtonGoogleLogin { get; set; }
		#endregion

		#region Images
		private Image m_ImageIntro;

		private Image m_ImageTopPanel;

		private Image m_ImageBottomPanel;
		#endregion

		#region Rank, Back, Sound
		private Button m_ButtonRank;

		private Button m_ButtonBack;

		/// <summary>
		/// Keyed by the sound state the button stands for: the true entry is shown while sound is
		/// on, the false entry while it is off, and only one of the two is active at a time.
		/// </summary>
		private Dictionary<bool, Button> m_dicButtonSound;
		#endregion

		#region Ending UI
		private Text m_TextResult;
		#endregion

		#region Waiting Dots
		private GameObject m_objWaitingDots;
		#endregion

		#region UIPlayerInfo
		private UIPlayerInfo m_UIlocalPlayerInfo;

		/// <summary>
		/// Holds the free remote player panels; each remote participant takes one from the front,
		/// so the three panels are handed out in order and never returned.
		/// </summary>
		private Queue<UIPlayerInfo> m_queueUIremotePlayerInfo;

		/// <summary>
		/// Maps a participant ID to the panel that shows it, covering the local panel and any
		/// dequeued remote ones.
		/// </summary>
		private Dictionary<string, UIPlayerInfo> m_dicUIPlayerInfo;
		#endregion

		#region TextVS
		private Text m_textVS;

		private Button m_buttonReplay;
		#endregion


		#region Scripts
		public CanvasDialogScript CanvasDialogScript;
		#endregion
		
		#region PreInput
		/// <summary>
		/// Each action button has its own PreInput object; ButtonPreInput points at one of them or
		/// is null, and Update tells them apart by comparing against these three.
		/// </summary>
		protected PreInput JumpButtonPreInput { get; set; }
		
		protected PreInput TurnButtonPreInput { get; set; }
		
		protected PreInput ActionButtonPreInput { get; set; }
		
		protected PreInput ButtonPreInput { get; set; }
		
		/// <summary>
		/// Window in seconds, set to 0.15 in Awake, during which a buffered tap is still replayed.
		/// </summary>
		protected float PreInputThreshold { get; set; }
		#endregion

		#region TextTips
		public Text TextTip { get; set; }
		/// <summary>
		/// Kept so RoomConnected and StartFakeMultiGame can stop the dots animation that the match
		/// button started.
		/// </summary>
		private IEnumerator m_iEnuWaitForMatching;

		/// <summary>
		/// Maps normalized time 0 to 1 onto the blend between the bright and faint colors in
		/// CoTextAnimation.
		/// </summary>
		public AnimationCurve ButtonAnimatonCurve;
		public IEnumerator m_iEnuTextConnectAnimation;
		public IEnumerator m_iEnuTextTouchAnimation;
		public Button ButtonTutorial { get; set; }
		#endregion

		/// <summary>
		/// Every widget is found by its child name under CanvasMain, so renaming a child in the
		/// scene breaks the matching lookup here.
		/// </summary>
		private void Awake()
		{
			Transform t = GameObject.Find("CanvasMain").transform;
			
			#region Images
			m_ImageIntro = t.FindComponent<Image>("ImageIntro");
			
			m_ImageTopPanel = t.FindComponent<Image>("ImageTopPanel");
			
			m_ImageBottomPanel = t.FindComponent<Image>("ImageBottomPanel");
			#endregion
			
			#region Buttons

			m_ButtonJump = t.FindComponent<Button>("ButtonJump");
			// The bool overload is used so a rejected jump is buffered instead of dropped; a
			// successful jump needs no further handling.
			m_ButtonJump.onClick.AddListener(
				() =>
			{
				float refWaitTime = 0f;
				if(UserPlayerJump(ref refWaitTime))
				{

				}
				else
				{
					// Recording the tap time and making this the pending input lets Update retry
					// the jump once the player is free, as long as that happens within
					// PreInputThreshold.
					JumpButtonPreInput.InputTime = Time.time;
					ButtonPreInput = JumpButtonPreInput;
				}
				
			});

			m_ButtonTurn = t.FindComponent<Button>("ButtonTurn");
			m_ButtonTurn.onClick.AddListener(
				() =>
			{
				float refWaitTime = 0f;
				if(UserPlayerTurn(ref refWaitTime))
				{

				}
				else
				{
					TurnButtonPreInput.InputTime = Time.time;
					// Overwrites any earlier pending input, so only the most recent rejected tap
					// is kept.
					ButtonPreInput = TurnButtonPreInput;
				}

			});

			m_ButtonMatch = t.FindComponent<Button>("ButtonMatch");
			m_ButtonMatch.onClick.AddListener(
				() =>
			{
				// Stops the pulsing "please click" animation started by CoCheckGoogleLogin before
				// the label is hidden.
				if(m_iEnuTextConnectAnimation != null)
				{
					StopCoroutine(m_iEnuTextConnectAnimation);
				}

				PlayServiceManager.Instance.StartQuickGame();

				// The button stops taking taps right after matchmaking starts so repeated taps
				// cannot start a second quick game; a failed room makes it take them again.
				m_ButtonMatch.interactable = false;
				m_ButtonMatch.transform.FindComponent<Text>("TextPleaseClick").gameObject.SetActive(false);

				m_ButtonMatch.transform.FindComponent<Text>("Text").text = StringTable.Connecting;
				// Dims the label to an alpha of 100/255 while connecting; RoomConnected restores
				// full white if the room fails.
				m_ButtonMatch.transform.FindComponent<Text>("Text").color = new Color(1f, 1f, 1f, 100f / 255f);

				// The enumerator is stored before starting it so it can be stopped later by
				// reference.
				m_iEnuWaitForMatching = CoWaitForMatching();
				StartCoroutine(m_iEnuWaitForMatching);
			});
			// Hidden here and revealed by CoCheckGoogleLogin once authentication completes.
			m_ButtonMatch.transform.FindComponent<Text>("TextPleaseClick").gameObject.SetActive(false);

			m_ButtonAction = t.FindComponent<Button>("ButtonAction");
			m_ButtonAction.onClick.AddListener(
				() =>
			{
				float refWaitTime = 0f;
				// Same buffering as jump: a failed action becomes the pending input for Update.
				if(UserPlayerAction(ref refWaitTime))
				{

				}
				else
				{
					ActionButtonPreInput.InputTime = Time.time;
					ButtonPreInput = ActionButtonPreInput;
				}

			});
			#endregion
			
			#region Texts
			m_dicButtonText = new Dictionary<Button, Text>();
			// The three play buttons must be found above before these entries are added, or Add
			// would receive a null key and throw.
			m_dicButtonText.Add(m_ButtonJump, m_ButtonJump.transform.FindComponent<Text>("Text"));
			m_dicButtonText.Add(m_ButtonTurn, m_ButtonTurn.transform.FindComponent<Text>("Text"));
			m_dicButtonText.Add(m_ButtonAction, m_ButtonAction.transform.FindComponent<Text>("Text"));

			m_imageGameReady = t.FindComponent<Image>("ImageGameReady");
			m_imageGameReady.gameObject.SetActive(false);
			#endregion
			
			#region Result UI
			// The rank, back and sound handlers only forward to other managers or flip the pair of
			// sound buttons.
			m_ButtonRank = t.FindComponent<Button>("ButtonRank");
			m_ButtonRank.onClick.AddListener(
				() =>
			{
				Ranking.Instance.Initialize();
			});
			
			m_ButtonBack = t.FindComponent<Button>("ButtonBack");
			m_ButtonBack.onClick.AddListener(
				() =>
			{
				InputManager.Instance.BackButtonClicked();
			});
			
			m_dicButtonSound = new Dictionary<bool, Button>();
			Button buttonOn = t.FindComponent<Button>("ButtonSoundOn");
			Button buttonOff = t.FindComponent<Button>("ButtonSoundOff");
			m_dicButtonSound.Add(true, buttonOn);
			m_dicButtonSound.Add(false, buttonOff);
			
			m_dicButtonSound[true].onClick.AddListener(
				() =>
			{
				// Tapping the "on" button turns sound off and swaps which of the two buttons is
				// visible; the "off" handler below does the reverse.
				ConfigurationManager.Instance.IsSoundOn = false;
				m_dicButtonSound[true].gameObject.SetActive(false);
				m_dicButtonSound[false].gameObject.SetActive(true);
			});
			
			m_dicButtonSound[false].onClick.AddListener(
				() =>
			{
				ConfigurationManager.Instance.IsSoundOn = true;
				m_dicButtonSound[true].gameObject.SetActive(true);
				m_dicButtonSound[false].gameObject.SetActive(false);
			});


			m_TextResult = t.FindComponent<Text>("TextResult");
			m_TextResult.gameObject.SetActive(false);

			m_buttonReplay = t.FindComponent<Button>("ButtonReplay");
			m_buttonReplay.gameObject.SetActive(false);

			m_buttonReplay.onClick.AddListener(
				() =>
			{
				// Replay reloads the menu scene by index instead of resetting this UI in place.
				Application.LoadLevel((int)SceneIndex.Menu);
			});
			#endregion

			#region WaitingDots
			m_objWaitingDots = t.FindComponent<Transform>("WaitingDots").gameObject;
			m_objWaitingDots.SetActive(false);
			#endregion
			
			#region UIPlayerInfo
			m_UIlocalPlayerInfo = t.FindComponent<UIPlayerInfo>("ContainerLocalPlayerInfo");
			m_UIlocalPlayerInfo.gameObject.SetActive(false);

			// Exactly three remote panels are queued, so at most three remote players can be
			// shown.
			m_queueUIremotePlayerInfo = new Queue<UIPlayerInfo>();
			m_queueUIremotePlayerInfo.Enqueue(t.FindComponent<UIPlayerInfo>("ContainerRemotePlayerInfo1"));
			m_queueUIremotePlayerInfo.Enqueue(t.FindComponent<UIPlayerInfo>("ContainerRemotePlayerInfo2"));
			m_queueUIremotePlayerInfo.Enqueue(t.FindComponent<UIPlayerInfo>("ContainerRemotePlayerInfo3"));

			foreach(UIPlayerInfo info in m_queueUIremotePlayerInfo)
			{
				info.gameObject.SetActive(false);
			}

			m_dicUIPlayerInfo = new Dictionary<string, UIPlayerInfo>();
			#endregion

			#region TextVS
			m_textVS = t.FindComponent<Text>("TextVS");
			m_textVS.gameObject.SetActive(false);
			#endregion

			CanvasDialogScript = GameObject.Find("CanvasDialog").GetComponent<CanvasDialogScript>();
			// The dialog canvas is found outside CanvasMain and starts hidden; its script is
			// public for other code to use.
			CanvasDialogScript.gameObject.SetActive(false);

			ButtonGoogleLogin = t.FindComponent<Button>("ButtonGoogleLogin");
			ButtonGoogleLogin.onClick.AddListener(
				() =>
			{
				PlayServiceManager.Instance.GooglePlusLogin();
				// The login button hides itself after one tap, so a second login cannot be started
				// from it.
				ButtonGoogleLogin.gameObject.SetActive(false);
			});
			ButtonGoogleLogin.gameObject.SetActive(false);

			ButtonTutorial = t.FindComponent<Button>("ButtonTutorial");
			ButtonTutorial.onClick.AddListener(
				() =>
			{
				// Entering the tutorial is ignored while a connection is in progress, so a tap
				// cannot leave the scene mid-connect.
				if(PlayServiceManager.Instance.IsOnConnecting == false)
				{
					Application.LoadLevel((int)SceneIndex.Tutorial);
				}
			});
			ButtonTutorial.gameObject.SetActive(false);

			TextTip = t.FindComponent<Text>("TextTip");
			TextTip.gameObject.SetActive(false);

			// Each PreInput is tied to its source button so pending inputs can be told apart.
			JumpButtonPreInput = new PreInput();
			JumpButtonPreInput.InputSource = m_ButtonJump;

			TurnButtonPreInput = new PreInput();
			TurnButtonPreInput.InputSource = m_ButtonTurn;

			ActionButtonPreInput = new PreInput();
			ActionButtonPreInput.InputSource = m_ButtonAction;

			// 0.15 s: a tap rejected at t = 10.00 is replayed if the player becomes free before
			// 10.15 and dropped after that.
			PreInputThreshold = 0.15f;
		}

		/// <summary>
		/// Runs after Awake, so the sound dictionary, button labels and match button are already
		/// cached.
		/// </summary>
		private void Start()
		{
			// The sound button pair is synced to the saved setting only here; after that the click
			// handlers keep it in step.
			m_dicButtonSound[true].gameObject.SetActive(ConfigurationManager.Instance.IsSoundOn);
			m_dicButtonSound[false].gameObject.SetActive(!ConfigurationManager.Instance.IsSoundOn);
			
			foreach(var kv in m_dicButtonText)
			{
				Button button = kv.Key;
				Text text = kv.Value;

				// Play controls stay disabled and blank until StartMultiGame or StartFakeMultiGame
				// enables them.
				button.interactable = false;
				text.text = string.Empty;
			}
			
			m_ButtonMatch.gameObject.SetActive(false);
			// Test mode hides the intro right away and skips the login wait; otherwise the match
			// button appears only after CoCheckGoogleLogin sees authentication.
			if(GameManager.Instance.IsTestMode)
			{
				m_ImageIntro.gameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(CoCheckGoogleLogin());
			}

			// The tutorial button is offered only while the tutorial is not yet completed.
			ButtonTutorial.gameObject.SetActive(!UserDataManager.Instance.IsTutorialCompleted);
		}

		private void Update()
		{
			// Pending input is retried or dropped only when the player exists and is not disabled,
			// transforming or mid-action; until then it stays pending with its original time.
			if(Game.UserGamePlayer &&
			   !Game.UserGamePlayer.IsPlayerDisable && 
			   !Game.UserGamePlayer.IsTransformChanging &&
			   !Game.UserGamePlayer.IsActionPerforming)
			{
				if(ButtonPreInput != null)
				{
					// Age is measured from the original tap: tap at 5.00, player free at 5.10
					// gives 0.10 < 0.15, so it replays; free at 5.20 gives 0.20, so it is
					// discarded.
					if(Time.time - ButtonPreInput.InputTime < PreInputThreshold)
					{
						if(ButtonPreInput.Equals(JumpButtonPreInput))
						{
							UserPlayerJump();
						}
						else if(ButtonPreInput.Equals(TurnButtonPreInput))
						{
							UserPlayerTurn();
						}
						else if(ButtonPreInput.Equals(ActionButtonPreInput))
						{
							UserPlayerAction();
						}
					}
					
					// Cleared whether or not it replayed, so each buffered tap is tried at most
					// once from here.
					ButtonPreInput = null;
				}
			}
		}

		/// <summary>
		/// Parameterless overloads are the ones Update uses to replay buffered taps; their result
		/// is not checked, so a second rejection is silently dropped.
		/// </summary>
		public void UserPlayerJump()
		{
			if(Game.UserGamePlayer != null)
			{
				// The jump always goes clockwise from the player's current block; the label
				// animation is shown only on success.
				Bot12Enum.EActionResult eActionResult = Game.UserGamePlayer.Jump(Game.UserGamePlayer.CurrentBlock, Bot12Enum.ERotationalOrientation.Clockwise);
				
				if(eActionResult == Bot12Enum.EActionResult.Success)
				{
					NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonJump.gameObject, StringTable.Jumping);
				}
			}
		}

		/// <summary>
		/// Returns whether the jump started, and on success sets refWaitTime to pre-wait plus
		/// jumping plus post-wait time; on failure refWaitTime is 0.
		/// </summary>
		public bool UserPlayerJump(ref float refWaitTime)
		{
			bool bSuccess = false;
			refWaitTime = 0f;
			
			if(Game.UserGamePlayer != null)
			{
				Bot12Enum.EActionResult eActionResult = Game.UserGamePlayer.Jump(Game.UserGamePlayer.CurrentBlock, Bot12Enum.ERotationalOrientation.Clockwise);
				
				if(eActionResult == Bot12Enum.EActionResult.Success)
				{
					bSuccess = true;
					// For example, pre-wait 0.1, jump 0.4 and post-wait 0.2 give a wait time of
					// 0.7 s.
					refWaitTime = Game.UserGamePlayer.JumpPreWaitTime + Game.UserGamePlayer.JumpingTime + Game.UserGamePlayer.JumpPostWaitTime;
					
					NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonJump.gameObject, StringTable.Jumping);
				}
			}
			
			return bSuccess;
		}
		
		public void UserPlayerTurn()
		{
			if(Game.UserGamePlayer != null)
			{
				Bot12Enum.EActionResult eActionResult = Game.UserGamePlayer.Turn(Game.UserGamePlayer.CurrentBlock, Bot12Enum.ERotationalOrientation.Clockwise);
				
				if(eActionResult == Bot12Enum.EActionResult.Success)
				{
					NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonTurn.gameObject, StringTable.Turning);
				}
			}
		}

		/// <summary>
		/// Same contract as the jump overload, with the turn's pre-wait, turning and post-wait
		/// times summed into refWaitTime.
		/// </summary>
		public bool UserPlayerTurn(ref float refWaitTime)
		{
			bool bSuccess = false;
			refWaitTime = 0f;

			if(Game.UserGamePlayer != null)
			{
				Bot12Enum.EActionResult eActionResult = Game.UserGamePlayer.Turn(Game.UserGamePlayer.CurrentBlock, Bot12Enum.ERotationalOrientation.Clockwise);
				
				if(eActionResult == Bot12Enum.EActionResult.Success)
				{
					bSuccess = true;
					refWaitTime = Game.UserGamePlayer.TurningPreWaitTime + Game.UserGamePlayer.TurningTime + Game.UserGamePlayer.TurningPostWaitTime;

					NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonTurn.gameObject, StringTable.Turning);
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// Chooses the action from the player's role and the current block, mirroring
		/// UserPlayerAction(ref float) but without reporting a wait time.
		/// </summary>
		public void UserPlayerAction()
		{
			if(Game.UserGamePlayer != null)
			{
				// Starts as Failure so a branch that does nothing, such as a Champion with no
				// flower and no items, shows no label.
				Bot12Enum.EActionResult eActionResult = Bot12Enum.EActionResult.Failure;

				if(Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
				{
					// Exists and Find are applied with the same predicate, so the Find result is
					// the first flower on the block.
					if(Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(upgrowth => (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)))
					{
						Flower plantPlayerFlower = Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth =>
						                                                (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)) as Flower;

						if(plantPlayerFlower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
						{
							if(plantPlayerFlower.IsFullGrown)
							{
								// On their own full-grown flower a Champion advances the shared
								// order to the next type, as given by Utilities.NextOrderType.
								eActionResult = Game.UserGamePlayer.GiveOrder(
									Game.UserGamePlayer.CurrentBlock, 
									Utilities.NextOrderType(Game.UserGamePlayer.SharedEOrderType));

								if(eActionResult == Bot12Enum.EActionResult.Success)
								{
									// After GivingOrderTime, each full-grown flower in the shared
									// set gets a label for the order type read at that moment;
									// order types not in the switch show an empty label.
									StartCoroutine(
										CoDelayTask(
										() => 
										{
											foreach(Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
											{
												if(flower.IsFullGrown)
												{
													string orderLabel = string.Empty;
													
													switch(Game.UserGamePlayer.SharedEOrderType)
													{
													case Bot12Enum.EOrderType.SuicidalAttack:
														orderLabel = StringTable.Attack;
														break;
													case Bot12Enum.EOrderType.TerritorialExpansion:
														orderLabel = StringTable.Expansion;
														break;
													case Bot12Enum.EOrderType.TerritorialOccupation:
														orderLabel = StringTable.Takeover;
														break;
													}
													
													NGUI2dEffectManager.Instance.ShowLabelAnimation(flower.Block.gameObject, orderLabel);
												}
											}
										}, 
										Game.UserGamePlayer.GivingOrderTime));
								}
							}
							else
							{
								eActionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);
							}

						}
						else
						{
							// A flower owned by another player is reduced, whatever its growth.
							eActionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);
						}
					}
					else if(Game.UserGamePlayer.LinkedListGainedEItemType.Count > 0)
					{
						// With no flower on the block, a Champion holding at least one gained item
						// installs a bomb in the facing direction.
						eActionResult = Game.UserGamePlayer.InstallBomb(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
					}

					if(eActionResult == Bot12Enum.EActionResult.Success)
					{
						NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonAction.gameObject, StringTable.Action);
					}
				}
				else if(Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Minion)
				{
					if(Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(upgrowth => (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)))
					{
						Flower beePlayerFlower = Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth =>
						                                           (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)) as Flower;
						
						// 아군일 경우
						if(beePlayerFlower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
						{
							// 꽃이 자라지 않았다면
							if(!beePlayerFlower.IsFullGrown)
							{
								eActionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);
							}
						}
						else
						{
							eActionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);
						}
					}
					else
					{
						// A Minion on a block without a flower performs a suicidal attack in the
						// facing direction; a Minion on its own full-grown flower does nothing.
						eActionResult = Game.UserGamePlayer.SuicidalAttack(Game.UserGamePlayer.CurrentBlock, 
						                                                   Game.UserGamePlayer.EOrientation);
					}

					if(eActionResult == Bot12Enum.EActionResult.Success)
					{
						NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonAction.gameObject, StringTable.Action);
					}
				}
				else if(Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Monster)
				{
					// A Monster always attempts a seismic slam, regardless of what is on the
					// block.
					eActionResult = Game.UserGamePlayer.SeismicSlam(Game.UserGamePlayer.CurrentBlock, 
					                                                Game.UserGamePlayer.EOrientation);

					if(eActionResult == Bot12Enum.EActionResult.Success)
					{
						NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonAction.gameObject, StringTable.Action);
					}
				}
			}
		}

		/// <summary>
		/// Returns whether the action started and, on success, sets refWaitTime to the duration of
		/// the action taken; it is 0 on failure and after a Minion suicidal attack.
		/// </summary>
		public bool UserPlayerAction(ref float refWaitTime)
		{
			bool bSuccess = false;
			refWaitTime = 0f;

			if(Game.UserGamePlayer != null)
			{
				Bot12Enum.EActionResult eActionResult = Bot12Enum.EActionResult.Failure;
				
				if(Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Champion)
				{
					if(Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(
						upgrowth => (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)))
					{
						Flower plantPlayerFlower = 
							Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth =>
						                             (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)) as Flower;
						
						if(plantPlayerFlower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
						{
							if(plantPlayerFlower.IsFullGrown)
							{
								eActionResult = Game.UserGamePlayer.GiveOrder(
									Game.UserGamePlayer.CurrentBlock, 
									Utilities.NextOrderType(Game.UserGamePlayer.SharedEOrderType));
								
								if(eActionResult == Bot12Enum.EActionResult.Success)
								{
									// The wait for giving an order equals the delay before the
									// order labels appear.
									refWaitTime = Game.UserGamePlayer.GivingOrderTime;

									StartCoroutine(
										CoDelayTask(
											() => 
										{
											foreach(Flower flower in Game.UserGamePlayer.SharedHashSetFlower)
											{
												if(flower.IsFullGrown)
												{
													string orderLabel = string.Empty;
													
													switch(Game.UserGamePlayer.SharedEOrderType)
													{
													case Bot12Enum.EOrderType.SuicidalAttack:
														orderLabel = StringTable.Attack;
														break;
													case Bot12Enum.EOrderType.TerritorialExpansion:
														orderLabel = StringTable.Expansion;
														break;
													case Bot12Enum.EOrderType.TerritorialOccupation:
														orderLabel = StringTable.Takeover;
														break;
													}
													
													NGUI2dEffectManager.Instance.ShowLabelAnimation(flower.Block.gameObject, orderLabel);
												}
											}
										}, 
										Game.UserGamePlayer.GivingOrderTime));
								}
							}
							else
							{
								eActionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);

								if(eActionResult == Bot12Enum.EActionResult.Success)
								{
									// Raising and reducing a flower report their own durations,
									// RaisingFlowerTime and ReducingFlowerTime.
									refWaitTime = Game.UserGamePlayer.RaisingFlowerTime;
								}
							}
							
						}
						else
						{
							eActionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);

							if(eActionResult == Bot12Enum.EActionResult.Success)
							{
								refWaitTime = Game.UserGamePlayer.ReducingFlowerTime;
							}
						}
					}
					else if(Game.UserGamePlayer.LinkedListGainedEItemType.Count > 0)
					{
						eActionResult = Game.UserGamePlayer.InstallBomb(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);

						if(eActionResult == Bot12Enum.EActionResult.Success)
						{
							// A successful bomb placement waits InstallingBombTime.
							refWaitTime = Game.UserGamePlayer.InstallingBombTime;
						}
					}
					
					if(eActionResult == Bot12Enum.EActionResult.Success)
					{
						bSuccess = true;
						NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonAction.gameObject, StringTable.Action);
					}
				}
				else if(Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Minion)
				{
					if(Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(
						upgrowth => (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)))
					{
						Flower beePlayerFlower = 
							Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth =>
						                             (upgrowth.EUpgrowthType == Bot12Enum.EUpgrowthType.Flower)) as Flower;
						
						// 아군일 경우
						if(beePlayerFlower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
						{
							// 꽃이 자라지 않았다면
							if(!beePlayerFlower.IsFullGrown)
							{
								eActionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);

								if(eActionResult == Bot12Enum.EActionResult.Success)
								{
									refWaitTime = Game.UserGamePlayer.RaisingFlowerTime;
								}
							}
						}
						else
						{
							eActionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);

							if(eActionResult == Bot12Enum.EActionResult.Success)
							{
								refWaitTime = Game.UserGamePlayer.ReducingFlowerTime;
							}
						}
					}
					else
					{
						eActionResult = Game.UserGamePlayer.SuicidalAttack(Game.UserGamePlayer.CurrentBlock, 
						                                                   Game.UserGamePlayer.EOrientation);


					}
					
					if(eActionResult == Bot12Enum.EActionResult.Success)
					{
						bSuccess = true;
						NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonAction.gameObject, StringTable.Action);
					}
				}
				else if(Game.UserGamePlayer.EPlayerRole == Bot12Enum.EPlayerRole.Monster)
				{
					eActionResult = Game.UserGamePlayer.SeismicSlam(Game.UserGamePlayer.CurrentBlock, 
					                                                Game.UserGamePlayer.EOrientation);
					
					if(eActionResult == Bot12Enum.EActionResult.Success)
					{
						bSuccess = true;
						// A successful slam waits SeismicSlammingTime before the label is shown.
						refWaitTime = Game.UserGamePlayer.SeismicSlammingTime;
						NGUI2dEffectManager.Instance.ShowLabelAnimation(m_ButtonAction.gameObject, StringTable.Action);
					}
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// A failed room connection stops the waiting and makes the match button take taps again;
		/// a success clears the lobby visuals and shows the ready image.
		/// </summary>
		public void RoomConnected(bool bSuccess)
		{
			// Called with the outcome of the matchmaking room; the failure branch assumes
			// CoWaitForMatching was started by the match button.
			if(bSuccess == false)
			{
				StopCoroutine(m_iEnuWaitForMatching);
				m_objWaitingDots.SetActive(false);
				m_ButtonMatch.transform.FindComponent<Text>("Text").text = StringTable.Connect;
				m_ButtonMatch.transform.FindComponent<Text>("Text").color = Color.white;
				// Makes the match button usable again, with the Connect label at full white, so
				// the player can retry.
				m_ButtonMatch.interactable = true;
				m_ButtonMatch.gameObject.SetActive(true);
			}
			else
			{
				// On success the lobby visuals are cleared and the ready image stays up until
				// StartMultiGame's delayed task hides it.
				m_objWaitingDots.SetActive(false);
				m_ButtonMatch.gameObject.SetActive(false);
				m_ImageIntro.gameObject.SetActive(false);
				
				m_imageGameReady.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Hides the tutorial button now; after waitTime the ready image is replaced by enabled J,
		/// T and A buttons and the VS text, and the result is marked as multiplayer.
		/// </summary>
		public void StartMultiGame(float waitTime)
		{
			ButtonTutorial.gameObject.SetActive(false);
			StartCoroutine(CoDelayTask(() =>
			{
				UpdateResult.Instance.IsSingle = false;

				// 버튼 나온다.
				m_imageGameReady.gameObject.SetActive(false);

				m_dicButtonText[m_ButtonJump].text = "J";
				m_ButtonJump.interactable = true;

				m_dicButtonText[m_ButtonTurn].text = "T";
				m_ButtonTurn.interactable = true;

				m_dicButtonText[m_ButtonAction].text = "A";
				m_ButtonAction.interactable = true;
				
				m_textVS.gameObject.SetActive(true);
			}, waitTime));
		}

		/// <summary>
		/// Does the lobby cleanup that RoomConnected does on success, since this path has no room;
		/// then, like StartMultiGame, it enables controls after waitTime and marks the result as
		/// single-player.
		/// </summary>
		public void StartFakeMultiGame(float waitTime)
		{
			// 로비에 있기 때문에.
			ButtonTutorial.gameObject.SetActive(false);

			// The null check covers the case where the match button was never tapped, so no
			// matching coroutine exists.
			if(m_iEnuWaitForMatching != null)
			{
				StopCoroutine(m_iEnuWaitForMatching);
			}
			
			m_objWaitingDots.SetActive(false);
			m_ButtonMatch.gameObject.SetActive(false);
			m_ImageIntro.gameObject.SetActive(false);
			
			m_imageGameReady.gameObject.SetActive(true);

			StartCoroutine(CoDelayTask(() =>
			                           {
				UpdateResult.Instance.IsSingle = true;

				// 버튼 나온다.
				m_imageGameReady.gameObject.SetActive(false);

				m_dicButtonText[m_ButtonJump].text = "J";
				m_ButtonJump.interactable = true;
				
				m_dicButtonText[m_ButtonTurn].text = "T";
				m_ButtonTurn.interactable = true;
				
				m_dicButtonText[m_ButtonAction].text = "A";
				m_ButtonAction.interactable = true;
				
				m_textVS.gameObject.SetActive(true);
			}, waitTime));
		}

		/// <summary>
		/// Writes "name Won/Lost" using the user's participant ID, disables the play controls, then
		/// shows ads and the rate check after 3 s and the replay button and a tip 0.5 s after that,
		/// 3.5 s in all.
		/// </summary>
		public void ShowResult(bool isWon)
		{
			if(isWon)
			{
				// The name comes from Game.DicGooglePlayerName, so the user's participant ID must
				// be in that dictionary or the indexer throws.
				m_TextResult.text = Game.DicGooglePlayerName[Game.UserGamePlayer.ParticipantID] + " " + StringTable.Won;

				// A win initializes results in the single or multi form; a loss initializes them
				// only in single mode.
				if(UpdateResult.Instance.IsSingle)
				{
					UpdateResult.Instance.InitializeSingle(true);
				}
				else
				{
					UpdateResult.Instance.InitializeMulti();
				}
			}
			else
			{
				if(UpdateResult.Instance.IsSingle)
				{
					UpdateResult.Instance.InitializeSingle(false);
				}

				m_TextResult.text = Game.DicGooglePlayerName[Game.UserGamePlayer.ParticipantID] + " " + StringTable.Lost;
			}
			
			m_TextResult.gameObject.SetActive(true);
			
			m_dicButtonText[m_ButtonJump].text = string.Empty;
			m_ButtonJump.interactable = false;
			
			m_dicButtonText[m_ButtonTurn].text = string.Empty;
			m_ButtonTurn.interactable = false;
			
			m_dicButtonText[m_ButtonAction].text = string.Empty;
			m_ButtonAction.interactable = false;
			
			StartCoroutine(CoDelayTask(() =>
			{
				m_TextResult.gameObject.SetActive(false);

				UnityAdsManager.Instance.ShowAds();

				// 광고 보여주고 별점 안내.
				AskRate.Instance.CheckAskRate();

				// 별점 안내도 끝날 때쯘
				StartCoroutine(CoDelayTask(() =>
				                           {
					m_buttonReplay.gameObject.SetActive(true);
					// The replay label pulses with a 2 s cycle and keeps running once started.
					m_iEnuTextTouchAnimation = CoTextAnimation(m_buttonReplay.GetComponentInChildren<Text>(), 2f);
					StartCoroutine(m_iEnuTextTouchAnimation);

					// Random.Range with ints excludes the upper bound, so the index runs from 0 to
					// Tips.Length - 1; an empty Tips array would make it throw.
					TextTip.text = StringTable.Tips[UnityEngine.Random.Range(0, StringTable.Tips.Length)];
					TextTip.gameObject.SetActive(true);
				}, 0.5f));


			}, 3f));
		}

		/// <summary>
		/// With a non-positive wait the action runs without yielding, so StartCoroutine invokes it
		/// before returning; with a positive wait it runs after that many scaled seconds.
		/// </summary>
		private IEnumerator CoDelayTask(Action action, float waitTime)
		{
			if(waitTime > 0f)
			{
				yield return new WaitForSeconds(waitTime);
			}
			
			action();
		}

		/// <summary>
		/// Waits 2 s, then polls every 0.1 s until authenticated, then starts the 1.5 s pulse on
		/// the "please click" text and shows the match button; it never ends if authentication
		/// never succeeds.
		/// </summary>
		private IEnumerator CoCheckGoogleLogin()
		{
			yield return new WaitForSeconds(2f);
			while(PlayServiceManager.Instance.IsAuthenticated == false)
			{
				yield return new WaitForSeconds(0.1f);
			}

			Text textPleseClick = m_ButtonMatch.transform.FindChild("TextPleaseClick").GetComponent<Text>();
			m_iEnuTextConnectAnimation = CoTextAnimation(textPleseClick, 1.5f);
			StartCoroutine(m_iEnuTextConnectAnimation);

			// The text is hidden while the button appears and shown again 0.1 s later, so it
			// appears a moment after the button.
			textPleseClick.gameObject.SetActive(false);
			m_ButtonMatch.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			textPleseClick.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Cycles a highlight across the waiting dots every 0.5 s until the room reports connected,
		/// then hides the lobby visuals; RoomConnected or StartFakeMultiGame may stop it first.
		/// </summary>
		private IEnumerator CoWaitForMatching()
		{
			Debug.Log("CoWaitForMatching Active!");
			m_objWaitingDots.SetActive(true);
			m_ButtonMatch.gameObject.SetActive(true);
			
			// The true argument includes inactive children; at least one Image is needed, since
			// the first dot's color is read as the normal color.
			Image[] imageDots = m_objWaitingDots.GetComponentsInChildren<Image>(true);
			int indexHighLight = 0;
			Color colorNormal = imageDots[indexHighLight].color;
			Color colorHighLight = new Color(1f, 1f, 1f, 200f / 255f);
			
			Array.ForEach(imageDots, i => i.color = colorNormal);
			
			imageDots[indexHighLight].color = colorHighLight;
			
			while(PlayServiceManager.Instance.IsRoomConnected == false)
			{
				yield return new WaitForSeconds(0.5f);
				
				imageDots[indexHighLight].color = colorNormal;
				// Advances with wraparound; with three dots the highlight goes 0, 1, 2, 0 and so
				// on.
				indexHighLight = ++indexHighLight % imageDots.Length;
				imageDots[indexHighLight].color = colorHighLight;
			}
			
			m_objWaitingDots.SetActive(false);
			m_ButtonMatch.gameObject.SetActive(false);
			m_ImageIntro.gameObject.SetActive(false);
		}

		/// <summary>
		/// Registers the local panel under the participant ID; calling it twice with the same ID
		/// makes Dictionary.Add throw.
		/// </summary>
		public void UILocalUserPlayerInitialize(string participantID)
		{
			m_UIlocalPlayerInfo.ParticipantID = participantID;
			m_dicUIPlayerInfo.Add(participantID, m_UIlocalPlayerInfo);
			m_UIlocalPlayerInfo.gameObject.SetActive(true);
			m_UIlocalPlayerInfo.Initialize();
		}

		public void UIRemotePlayerInitialize(string participantID)
		{
			// Dequeue throws once all three remote panels are taken, and a repeated participant ID
			// makes the Add below throw.
			UIPlayerInfo uiRemotePlayerinfo = m_queueUIremotePlayerInfo.Dequeue();
			uiRemotePlayerinfo.ParticipantID = participantID;
			m_dicUIPlayerInfo.Add(participantID, uiRemotePlayerinfo);
			uiRemotePlayerinfo.gameObject.SetActive(true);
			uiRemotePlayerinfo.Initialize();
		}

		/// <summary>
		/// The ID must have been registered by one of the two initializers, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public void UpdateUIPlayerInfo(string participantID)
		{
			m_dicUIPlayerInfo[participantID].UpdateUI();
		}

		/// <summary>
		/// Fades the text between a bright and a faint white along ButtonAnimatonCurve, repeating
		/// every duration seconds until stopped; a null text ends it at once.
		/// </summary>
		private IEnumerator CoTextAnimation(Text text, float duration)
		{
			if(text == null) yield break;

			Color preColor = Color.white;		preColor.a = 230f/ 255f;
			Color postColor = Color.white;		postColor.a = 50f / 255f;
			
			float elapsedTime = 0f;
			float progress = 0f;
			
			while(true)
			{
				elapsedTime += Time.deltaTime;
				// Resetting to 0 keeps progress within 0 to 1: with duration 2, elapsed 0.5 gives
				// progress 0.25, and passing 2 restarts the cycle.
				if(elapsedTime > duration)
				{
					elapsedTime = 0f;
				}
				
				yield return null;
				// Progress is computed after the yield, so each frame shows the value from the
				// time advanced before that yield.
				progress = elapsedTime / duration;
				
				text.color = Color.Lerp(preColor, postColor, ButtonAnimatonCurve.Evaluate(progress));
			}
		}
	}
}
