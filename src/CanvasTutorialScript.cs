/*
 * Drives the on-screen controls of a tutorial scene: the jump, turn and action buttons, sound
 * toggle, back, next and skip buttons, briefing texts, floating labels and button highlight
 * pulses. Each action button click calls a UserPlayer* method on Game.UserGamePlayer. When the
 * action is refused, the click is stored in a one-slot buffer (ButtonPreInput), and Update retries
 * it once the player is free, if that happens within PreInputThreshold seconds. A successful
 * action shows a floating label over the button or target and stops that button's highlight.
 * Highlight, briefing-fade and Next-button coroutines are tracked in fields so a new start can
 * stop the previous run first.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Bot12Enum;

using upgrowth;


using Action = System.Action;
using Button = UnityEngine.UI.Button;

public class CanvasTutorialScript : MonoBehaviour {

    // ActionButton Properties
    public Button ButtonJump { get; set; }
    public Button ButtonTurn { get; set; }
    public Button ButtonAction { get; set; }
    public Button ButtonBackspace { get; set; }
    /// <summary>
    /// Maps each of the three action buttons (jump, turn, action) to its child "Text" component; it
    /// is filled in Awake and has no entry for the back button.
    /// </summary>
    public Dictionary<Button, Text> DicButtonText; 
                                
    /// <summary>
    /// Designer-assigned curves. Of the three, this file only evaluates
    /// ButtonHighLigntAnimationCurve, which both pulse coroutines use.
    /// </summary>
    public AnimationCurve BriefingTextAnimationCurve;
    public AnimationCurve GoodTextAnimationCurve;
    public AnimationCurve ButtonHighLigntAnimationCurve; 

    /// <summary>
    /// Child "Image" of each action button, used as the highlight overlay. Only jump, turn and
    /// action are keys, so the highlight methods throw KeyNotFoundException for any other button.
    /// </summary>
    Dictionary<Button, Image> m_dicImageButtonHighLight;
    /// <summary>
    /// Running highlight coroutine per button. A key is present only while its pulse runs, which
    /// lets Hide stop exactly that instance.
    /// </summary>
    Dictionary<Button, IEnumerator> m_dicIEnuButtonHighLight;
    /// <summary>
    /// Running pulse of the Next button's text, kept so a later fade can stop it before starting
    /// another or dimming the text.
    /// </summary>
    IEnumerator m_IEnuButtonNextAnimation;

    // Camera(for displaying label animation)
    public Camera NguiCamera;
    /// <summary>
    /// Parent for spawned labels and the space that label positions are converted into; set in
    /// Awake from the object named "UI Root".
    /// </summary>
    public Transform TransformUIRoot;

    // SoundButton Properties
    public Dictionary<bool, Button> DicButtonSound { get; set; }
    public Text TextBriefing { get; set; }
    public Text TextBriefingDescription { get; set; }
    public Text TextGood { get; set; }
    public Text TextObjectiveSnatch { get; set; }
    public Text TextObjectiveMulti { get; set; }
    public Text TextObjectiveAttack { get; set; }
    public Text TextOrderDescription { get; set; }
    public CanvasDialogScript CanvasDialogScript { get; set; }
    

	/// <summary>
	/// Looks everything up by child name under this transform, wires the click handlers, and hides
	/// the highlights and texts that later calls reveal. Every lookup must succeed, or the next
	/// line that uses it throws.
	/// </summary>
	void Awake () 
    {
        // Action Buttons
        ButtonJump = Utilities.FindComponent<Button>(transform, "ButtonJump");
        // On a refused jump, the press time is recorded and the jump buffer becomes the pending
        // input, replacing any earlier pending press from another button.
        ButtonJump.onClick.AddListener(delegate
        {
            var waitTime = 0f;
            
            // 사용자 캐릭터 점프 시도 및 성공시 
            //- 설명 문구를 출력할 수 있도록, 점프 수행시 waitTime에 JumpPreWaitTime + JumpingTime + JumpPostWaitTime의 합을 대입한다.
            if (UserPlayerJump(ref waitTime))
                return;

            // 경우) 튜토리얼의 일시정지 상태나 사용자 캐릭터의 일시정지 상태로 인해 수행시도가 실패한 경우.
            // ()-사용자가 버튼을 연속적으로 눌러 조작을 시도한다. 이때, 일시정지된 부분을 처리한후 해당시도를 자동으로
            //    수행될수있도록 프리버퍼를 이용해 시도를 저장해놓는다.
            JumpButtonPreInput.InputTime = Time.time;
            ButtonPreInput = JumpButtonPreInput;
        });

        ButtonTurn = Utilities.FindComponent<Button>(transform, "ButtonTurn");
        ButtonTurn.onClick.AddListener(delegate
        {
            var waitTime = 0f;

            // 사용자 캐릭터 회전 시도 및 성공시 
            //- 설명 문구를 출력할 수 있도록, 회전 수행시 waitTime에 TurningPreWaitTime + TurningTime + TurningPostWaitTime의 합을 대입한다.
            if (UserPlayerTurn(ref waitTime))
                return;

            // 경우) 튜토리얼의 일시정지 상태나 사용자 캐릭터의 일시정지 상태로 인해 수행시도가 실패한 경우.
            // ()-사용자가 버튼을 연속적으로 눌러 조작을 시도한다. 이때, 일시정지된 부분을 처리한후 해당시도를 자동으로
            //    수행될수있도록 프리버퍼를 이용해 시도를 저장해놓는다.
            TurnButtonPreInput.InputTime = Time.time;
            ButtonPreInput = TurnButtonPreInput;
        });

        ButtonAction = Utilities.FindComponent<Button>(transform, "ButtonAction");
        ButtonAction.onClick.AddListener(delegate
        {
            var waitTime = 0f;

            // 사용자 캐릭터 액션 수행시도 및 성공시 
            //- 설명 문구를 출력할 수 있도록, 액션 수행시 waitTime에 ActionPreWaitTime + ActionTime + ActionPostWaitTime의 합을 대입한다.
            if (UserPlayerAction(ref waitTime))
                return;


            // 경우) 튜토리얼의 일시정지 상태나 사용자 캐릭터의 일시정지 상태로 인해 수행시도가 실패한 경우.
            // ()-사용자가 버튼을 연속적으로 눌러 조작을 시도한다. 이때, 일시정지된 부분을 처리한후 해당시도를 자동으로
            //    수행될수있도록 프리버퍼를 이용해 시도를 저장해놓는다.
            ActionButtonPreInput.InputTime = Time.time;
            ButtonPreInput = ActionButtonPreInput;
        });


        DicButtonText = new Dictionary<Button, Text>();
        DicButtonText.Add(ButtonJump, Utilities.FindComponent<Text>(ButtonJump.transform, "Text"));
        DicButtonText.Add(ButtonTurn, Utilities.FindComponent<Text>(ButtonTurn.transform, "Text"));
        DicButtonText.Add(ButtonAction, Utilities.FindComponent<Text>(ButtonAction.transform, "Text"));

        m_dicImageButtonHighLight = new Dictionary<Button, Image>();
        m_dicImageButtonHighLight.Add(ButtonJump, Utilities.FindComponent<Image>(ButtonJump.transform, "Image"));
        m_dicImageButtonHighLight.Add(ButtonTurn, Utilities.FindComponent<Image>(ButtonTurn.transform, "Image"));
        m_dicImageButtonHighLight.Add(ButtonAction, Utilities.FindComponent<Image>(ButtonAction.transform, "Image"));

        foreach (var imageButtonHighLight in m_dicImageButtonHighLight.Values)
        {
            imageButtonHighLight.gameObject.SetActive(false);
        }

        ButtonBackspace = Utilities.FindComponent<Button>(transform, "ButtonBack");
        ButtonBackspace.onClick.AddListener(delegate
        {
            // Only activates the dialog. Closing it is left to the dialog itself.
            if (CanvasDialogScript.gameObject.activeSelf == false)
            {
                CanvasDialogScript.gameObject.SetActive(true);
            }
        });


        // Sound Button
        DicButtonSound = new Dictionary<bool, Button>();
        DicButtonSound.Add(true, Utilities.FindComponent<Button>(transform, "ButtonSoundOn"));
        DicButtonSound.Add(false, Utilities.FindComponent<Button>(transform, "ButtonSoundOff"));

        DicButtonSound[true].onClick.AddListener(delegate
        {
            // Turns sound off and swaps which of the two buttons is visible, so exactly one of
            // them is always shown.
            manager.ConfigurationManager.Instance.IsSoundOn = false;
            DicButtonSound[true].gameObject.SetActive(false);
            DicButtonSound[false].gameObject.SetActive(true);
        });

        DicButtonSound[false].onClick.AddListener(delegate
        {
            manager.ConfigurationManager.Instance.IsSoundOn = true;
            DicButtonSound[true].gameObject.SetActive(true);
            DicButtonSound[false].gameObject.SetActive(false);
        });


        // Mission And Order
        TextBriefing = Utilities.FindComponent<Text>(transform, "TextBriefing");
        TextBriefing.gameObject.SetActive(false);

        TextBriefingDescription = Utilities.FindComponent<Text>(transform, "TextBriefingDescription");
        TextBriefingDescription.gameObject.SetActive(false);

        TextGood = Utilities.FindComponent<Text>(transform, "TextGood");
        TextGood.gameObject.SetActive(false);


        // Animation
        TransformUIRoot = GameObject.Find("UI Root").transform;
        NguiCamera = TransformUIRoot.GetComponentInChildren<Camera>();

        TextObjectiveSnatch = Utilities.FindComponent<Text>(transform, "TextObjectiveSnatch");
        TextObjectiveMulti = Utilities.FindComponent<Text>(transform, "TextObjectiveMulti");
        TextObjectiveAttack = Utilities.FindComponent<Text>(transform, "TextObjectiveAttack");

        TextObjectiveSnatch.gameObject.SetActive(false);
        TextObjectiveMulti.gameObject.SetActive(false);
        TextObjectiveAttack.gameObject.SetActive(false);

        TextOrderDescription = Utilities.FindComponent<Text>(transform, "TextOrderDescription");
        TextOrderDescription.gameObject.SetActive(false);

        m_dicIEnuButtonHighLight = new Dictionary<Button, IEnumerator>();


        // Dialog 
        CanvasDialogScript = GameObject.Find("CanvasDialog").GetComponent<CanvasDialogScript>();
        CanvasDialogScript.gameObject.SetActive(false);


        // Tuto
        ButtonNext = Utilities.FindComponent<Button>(transform, "ButtonNext");
        // Next only hides itself here. What advancing means is decided by code that watches this
        // button.
        ButtonNext.onClick.AddListener(delegate
        {
            ButtonNext.gameObject.SetActive(false);
        });
        ButtonNext.gameObject.SetActive(false);

        ButtonSkip = Utilities.FindComponent<Button>(transform, "ButtonSkip");
        ButtonSkip.onClick.AddListener(delegate
        {
            // Marks the tutorial as skipped before loading the menu scene, by its index.
            manager.UserDataManager.Instance.IsTutorialSkip = true;
            Application.LoadLevel((int)manager.SceneIndex.Menu);
        });


        // 프리버퍼
        JumpButtonPreInput = new PreInput();
        JumpButtonPreInput.InputSource = ButtonJump;

        TurnButtonPreInput = new PreInput();
        TurnButtonPreInput.InputSource = ButtonTurn;

        ActionButtonPreInput = new PreInput();
        ActionButtonPreInput.InputSource = ButtonAction;

        // Buffer lifetime in seconds. A press refused at t=10.00 is retried only if the player
        // becomes free before t=10.15; otherwise it is dropped.
        PreInputThreshold = 0.15f;
	}
	

    /// <summary>
    /// Runs after Awake, so the sound buttons match the stored setting before the first frame.
    /// </summary>
    void Start()
    {
        DicButtonSound[true].gameObject.SetActive(manager.ConfigurationManager.Instance.IsSoundOn);
        DicButtonSound[false].gameObject.SetActive(!manager.ConfigurationManager.Instance.IsSoundOn);
    }


    public Button ButtonNext { get; set; }
    public Button ButtonSkip { get; set; }


    /// <summary>
    /// The three per-button buffers and the single pending slot; only one buffered press exists at
    /// a time.
    /// </summary>
    protected PreInput JumpButtonPreInput { get; set; }
    protected PreInput TurnButtonPreInput { get; set; }
    protected PreInput ActionButtonPreInput { get; set; }
    protected PreInput ButtonPreInput { get; set; }
    protected float PreInputThreshold { get; set; }

	/// <summary>
	/// Consumes the pending press once the player is not disabled, transforming or acting. Either
	/// it is retried, when still younger than PreInputThreshold, or it is discarded. Both ways the
	/// slot is cleared, so a buffered press is retried at most once.
	/// </summary>
	void Update () 
    {
        // 프리버퍼 조작 수행
#region 
        if (Game.UserGamePlayer &&
            Game.UserGamePlayer.IsPlayerDisable == false &&
            Game.UserGamePlayer.IsTransformChanging == false &&
            Game.UserGamePlayer.IsActionPerforming == false &&
            ButtonPreInput != null)
        {
            if (Time.time - ButtonPreInput.InputTime < PreInputThreshold)
            {
                if (ButtonPreInput.Equals(JumpButtonPreInput))
                {
                    // Retries go through the overloads without a wait time, which still show the
                    // label and stop the highlight on success.
                    UserPlayerJump();
                }
                else if (ButtonPreInput.Equals(TurnButtonPreInput))
                {
                    UserPlayerTurn();
                }
                else if (ButtonPreInput.Equals(ActionButtonPreInput))
                {
                    UserPlayerAction();
                }
            }

            ButtonPreInput = null;
        }
#endregion
	}


    /// <summary>
    /// Tries a clockwise jump from the current block. Only on success does it float the jumping
    /// label above the button and stop the button's highlight; failure changes nothing here.
    /// </summary>
    public void UserPlayerJump()
    {
        if (Game.UserGamePlayer != null)
        {
            var actionResult = Game.UserGamePlayer.Jump(Game.UserGamePlayer.CurrentBlock, ERotationalOrientation.Clockwise);
            if (actionResult == EActionResult.Success)
            {
                ShowLabelAnimation(ButtonJump.gameObject, StringTable.Jumping);
                HideButtonHighLightAnimation(ButtonJump);
            }
        }
    }


    /// <summary>
    /// Same as the other overload, but it also reports success and the total jump duration.
    /// refWaitTime is zeroed first, so any failure, including a missing player, yields false and 0.
    /// </summary>
    public bool UserPlayerJump(ref float refWaitTime)
    {
        var result = false;
        refWaitTime = 0f;

        if (Game.UserGamePlayer != null)
        {
            var actionResult = Game.UserGamePlayer.Jump(Game.UserGamePlayer.CurrentBlock, ERotationalOrientation.Clockwise);
            if (actionResult == EActionResult.Success)
            {
                result = true;
                // Total time the jump occupies, for example 0.1 + 0.5 + 0.2 = 0.8 seconds.
                refWaitTime = Game.UserGamePlayer.JumpPreWaitTime + Game.UserGamePlayer.JumpingTime + Game.UserGamePlayer.JumpPostWaitTime;
                ShowLabelAnimation(ButtonJump.gameObject, StringTable.Jumping);
                HideButtonHighLightAnimation(ButtonJump);
            }
        }

        return result;
    }




    /// <summary>
    /// Tries a clockwise turn on the current block, then shows the turning label and stops the
    /// highlight only when the turn succeeds.
    /// </summary>
    public void UserPlayerTurn()
    {
        if (Game.UserGamePlayer != null)
        {
            var actionResult = Game.UserGamePlayer.Turn(Game.UserGamePlayer.CurrentBlock, ERotationalOrientation.Clockwise);
            if (actionResult == EActionResult.Success)
            {
                ShowLabelAnimation(ButtonTurn.gameObject, StringTable.Turning);
                HideButtonHighLightAnimation(ButtonTurn);
            }
        }
    }


    /// <summary>
    /// The turn counterpart of UserPlayerJump(ref): returns true and sets refWaitTime to the
    /// pre-wait, turning and post-wait times added together on success; otherwise it returns false
    /// and 0.
    /// </summary>
    public bool UserPlayerTurn(ref float refWaitTime)
    {
        var result = false;
        refWaitTime = 0f;

        if (Game.UserGamePlayer != null)
        {
            var actionResult = Game.UserGamePlayer.Turn(Game.UserGamePlayer.CurrentBlock, ERotationalOrientation.Clockwise);
            if (actionResult == EActionResult.Success)
            {
                result = true;
                refWaitTime = Game.UserGamePlayer.TurningPreWaitTime + Game.UserGamePlayer.TurningTime + Game.UserGamePlayer.TurningPostWaitTime;
                ShowLabelAnimation(ButtonTurn.gameObject, StringTable.Turning);
                HideButtonHighLightAnimation(ButtonTurn); 
            }
        }

        return result;
    }




    /// <summary>
    /// Chooses one role-specific action from the player's role and what lies on the current block.
    /// The result starts as Failure, so a case that calls nothing (a role not listed, a Minion on
    /// its own full-grown flower, a Champion with no flower and no items) shows nothing and keeps
    /// the highlight.
    /// </summary>
    public void UserPlayerAction()
    {
        if (Game.UserGamePlayer != null)
        {
            var actionResult = EActionResult.Failure;

            if (Game.UserGamePlayer.EPlayerRole == EPlayerRole.Champion)
            {
                // Champion with a flower here: on its own full-grown flower it gives the next
                // order, on its own growing flower it raises it, and on another player's flower it
                // reduces it.
                if (Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower))
                {
                    // Exists has already guaranteed a flower upgrowth, so Find returns it; the
                    // cast gives null only if that object is not a Flower.
                    var flower = Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower) as Flower;

                    if (flower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
                    {
                        if (flower.IsFullGrown)
                        {
                            // Utilities.NextOrderType picks the order after the shared current
                            // one.
                            actionResult = Game.UserGamePlayer.GiveOrder(Game.UserGamePlayer.CurrentBlock, Utilities.NextOrderType(Game.UserGamePlayer.SharedEOrderType));

                            if (actionResult == EActionResult.Success)
                            {
                                // The order labels wait GivingOrderTime seconds, then appear over
                                // every full-grown flower in the shared set. The order type is
                                // read when the delay ends, not when the order is given.
                                StartCoroutine(CoDelayTask(delegate
                                {
                                    foreach (var sharedFlower in Game.UserGamePlayer.SharedHashSetFlower)
                                    {
                                        if (sharedFlower.IsFullGrown)
                                        {
                                            string orderTypeString = string.Empty;
                                            // Order types with no case here leave the label text
                                            // empty.
                                            switch (Game.UserGamePlayer.SharedEOrderType)
                                            {
                                                case Bot12Enum.EOrderType.SuicidalAttack:
                                                    orderTypeString = StringTable.Attack;
                                                    break;

                                                case Bot12Enum.EOrderType.TerritorialExpansion:
                                                    orderTypeString = StringTable.Expansion;
                                                    break;

                                                case Bot12Enum.EOrderType.TerritorialOccupation:
                                                    orderTypeString = StringTable.Takeover;
                                                    break;
                                            }

                                            ShowLabelAnimation(sharedFlower.Block.gameObject, orderTypeString);
                                        }
                                    }
                                }, Game.UserGamePlayer.GivingOrderTime));
                            }
                        }
                        else
                        {
                            actionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);
                        }
                    }
                    else
                    {
                        actionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);
                    }
                }
                else if (Game.UserGamePlayer.LinkedListGainedEItemType.Count > 0)
                {
                    actionResult = Game.UserGamePlayer.InstallBomb(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
                }

                if (actionResult == EActionResult.Success)
                {
                    ShowLabelAnimation(ButtonAction.gameObject, StringTable.Action);
                }
            }
            else if (Game.UserGamePlayer.EPlayerRole == EPlayerRole.Minion)
            {
                // Minion: raises its own flower until full-grown, reduces another player's flower,
                // and with no flower present attacks in its facing direction.
                if (Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower))
                {
                    var flower = Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower) as Flower;
                    if (flower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
                    {
                        if (!flower.IsFullGrown)
                        {
                            actionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);
                        }
                    }
                    else
                    {
                        actionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);
                    }
                }
                else
                {
                    actionResult = Game.UserGamePlayer.SuicidalAttack(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
                }

                if (actionResult == EActionResult.Success)
                {
                    ShowLabelAnimation(ButtonAction.gameObject, StringTable.Action);
                }
            }
            else if (Game.UserGamePlayer.EPlayerRole == EPlayerRole.Monster)
            {
                // Monster always slams in its facing direction, whatever is on the block.
                actionResult = Game.UserGamePlayer.SeismicSlam(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
                if (actionResult == EActionResult.Success)
                {
                    ShowLabelAnimation(ButtonAction.gameObject, StringTable.Action);
                }
            }


            if (actionResult == EActionResult.Success)
                HideButtonHighLightAnimation(ButtonAction); 
        }
    }


    /// <summary>
    /// Same decision tree as UserPlayerAction(), but it also returns true on success and puts into
    /// refWaitTime how long the chosen action takes, so a caller can wait before continuing.
    /// </summary>
    public bool UserPlayerAction(ref float refWaitTime)
    {
        var result = false;
        refWaitTime = 0f;

        if (Game.UserGamePlayer != null)
        {
            var actionResult = EActionResult.Failure;

            if (Game.UserGamePlayer.EPlayerRole == EPlayerRole.Champion)
            {
                if (Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower))
                {
                    var flower = Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower) as Flower;

                    if (flower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
                    {
                        if (flower.IsFullGrown)
                        {
                            actionResult = Game.UserGamePlayer.GiveOrder(Game.UserGamePlayer.CurrentBlock, Utilities.NextOrderType(Game.UserGamePlayer.SharedEOrderType));

                            if (actionResult == EActionResult.Success)
                            {
                                // For an order, the wait equals the delay before the order labels
                                // appear, so a caller waiting refWaitTime resumes about when they
                                // show.
                                refWaitTime = Game.UserGamePlayer.GivingOrderTime;
                                StartCoroutine(CoDelayTask(delegate
                                {
                                    foreach (var sharedFlower in Game.UserGamePlayer.SharedHashSetFlower)
                                    {
                                        if (sharedFlower.IsFullGrown)
                                        {
                                            string orderTypeString = string.Empty;
                                            switch (Game.UserGamePlayer.SharedEOrderType)
                                            {
                                                case Bot12Enum.EOrderType.SuicidalAttack:
                                                    orderTypeString = StringTable.Attack;
                                                    break;

                                                case Bot12Enum.EOrderType.TerritorialExpansion:
                                                    orderTypeString = StringTable.Expansion;
                                                    break;

                                                case Bot12Enum.EOrderType.TerritorialOccupation:
                                                    orderTypeString = StringTable.Takeover;
                                                    break;
                                            }

                                            ShowLabelAnimation(sharedFlower.Block.gameObject, orderTypeString);
                                        }
                                    }
                                }, Game.UserGamePlayer.GivingOrderTime));
                            }
                        }
                        else
                        {
                            actionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);
                            if (actionResult == EActionResult.Success)
                            {
                                refWaitTime = Game.UserGamePlayer.RaisingFlowerTime;
                            }
                        }
                    }
                    else
                    {
                        actionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);
                        if (actionResult == EActionResult.Success)
                        {
                            refWaitTime = Game.UserGamePlayer.ReducingFlowerTime;
                        }
                    }
                }
                else if (Game.UserGamePlayer.LinkedListGainedEItemType.Count > 0)
                {
                    actionResult = Game.UserGamePlayer.InstallBomb(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
                    if (actionResult == EActionResult.Success)
                    {
                        refWaitTime = Game.UserGamePlayer.InstallingBombTime;
                    }
                }

                if (actionResult == EActionResult.Success)
                {
                    result = true;
                    ShowLabelAnimation(ButtonAction.gameObject, StringTable.Action);
                }
            }
            else if (Game.UserGamePlayer.EPlayerRole == EPlayerRole.Minion)
            {
                if (Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Exists(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower))
                {
                    var flower = Game.UserGamePlayer.CurrentBlock.ListUpgrowth.Find(upgrowth => upgrowth.EUpgrowthType == EUpgrowthType.Flower) as Flower;
                    if (flower.GooglePlayerIndex == Game.UserGamePlayer.GooglePlayerIndex)
                    {
                        if (!flower.IsFullGrown)
                        {
                            actionResult = Game.UserGamePlayer.RaiseFlower(Game.UserGamePlayer.CurrentBlock);
                            if (actionResult == EActionResult.Success)
                            {
                                refWaitTime = Game.UserGamePlayer.RaisingFlowerTime;
                            }
                        }
                    }
                    else
                    {
                        actionResult = Game.UserGamePlayer.ReduceFlower(Game.UserGamePlayer.CurrentBlock);
                        if (actionResult == EActionResult.Success)
                        {
                            refWaitTime = Game.UserGamePlayer.ReducingFlowerTime;
                        }
                    }
                }
                else
                {
                    // A successful suicidal attack returns true but leaves refWaitTime at 0, since
                    // no duration is assigned in this branch.
                    actionResult = Game.UserGamePlayer.SuicidalAttack(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
                }

                if (actionResult == EActionResult.Success)
                {
                    result = true;
                    ShowLabelAnimation(ButtonAction.gameObject, StringTable.Action);
                }
            }
            else if (Game.UserGamePlayer.EPlayerRole == EPlayerRole.Monster)
            {
                actionResult = Game.UserGamePlayer.SeismicSlam(Game.UserGamePlayer.CurrentBlock, Game.UserGamePlayer.EOrientation);
                if (actionResult == EActionResult.Success)
                {
                    result = true;
                    refWaitTime = Game.UserGamePlayer.SeismicSlammingTime;
                    ShowLabelAnimation(ButtonAction.gameObject, StringTable.Action);
                }
            }


            if (actionResult == EActionResult.Success)
                HideButtonHighLightAnimation(ButtonAction); 


        }

        return result;
    }


    /// <summary>
    /// Spawns the small label prefab under the UI root at the target's screen position and tweens
    /// it 150 units upward. The object is destroyed after the tween's duration, so callers need not
    /// clean up.
    /// </summary>
    public void ShowLabelAnimation(GameObject targetObject, string text)
    {
        // AddChild parents the prefab instance to the UI root, which makes the later local
        // position relative to that root.
        var labelAnimationObject = NGUITools.AddChild(TransformUIRoot.gameObject, manager.TutorialManager.Instance.PrfLabelAnimation);

        // targetObject의 빌보드되어있는 3D 월드위치를 2D 스크린 위치좌표로 변환
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(targetObject.transform.position);

        // 2D 스크린 위치 좌표를 NGUI 카메라를 통해 3D 월드 좌표로 변환
        Vector3 nguiWorldPosition = NguiCamera.ViewportToWorldPoint(viewportPosition);

        // Converts to UI-root local space for the tween, and drops depth so the label stays on the
        // UI plane.
        Vector3 localPosition = TransformUIRoot.InverseTransformPoint(nguiWorldPosition);
        localPosition.z = 0;

        var tweenPosition = labelAnimationObject.GetComponent<TweenPosition>();
        {
            tweenPosition.from = localPosition;

            // 궁극적”으로 배치될 곳
            localPosition.y += 150;
            tweenPosition.to = localPosition;
        }

        var uiLabel = labelAnimationObject.GetComponent<UILabel>();
        uiLabel.text = text;

        labelAnimationObject.SetActive(true);

        // Lifetime equals the tween duration, so the label disappears as its rise ends.
        Destroy(labelAnimationObject, tweenPosition.duration);
    }

    /// <summary>
    /// Like ShowLabelAnimation but with the large label prefab, placed directly without setting
    /// tween endpoints. It is kept inactive while its position and text are set, then destroyed
    /// after its tweener's duration.
    /// </summary>
    public void ShowLargeLabelAnimation(GameObject targetObject, string text)
    {
        var labelAnimationObject = NGUITools.AddChild(TransformUIRoot.gameObject, manager.TutorialManager.Instance.PrfLargeLabelAnimation);
        labelAnimationObject.SetActive(false);


        // targetObject의 빌보드되어있는 3D 월드위치를 2D 스크린 위치좌표로 변환
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(targetObject.transform.position);

        // 2D 스크린 위치 좌표를 NGUI 카메라를 통해 3D 월드 좌표로 변환
        Vector3 nguiWorldPosition = NguiCamera.ViewportToWorldPoint(viewportPosition);

        Vector3 localPosition = TransformUIRoot.InverseTransformPoint(nguiWorldPosition);
        localPosition.z = 0;

        labelAnimationObject.transform.localPosition = localPosition;

        var uiTweener = labelAnimationObject.GetComponent<UITweener>();

        var uiLabel = labelAnimationObject.GetComponent<UILabel>();
        uiLabel.text = text;

        labelAnimationObject.SetActive(true);

        Destroy(labelAnimationObject, uiTweener.duration);
        
    }




    /// <summary>
    /// Starts the three-phase briefing fade. Calls are not tracked, so a second call overlaps the
    /// first on the same Text.
    /// </summary>
    public void ShowBriefingDescripttionAnimation(float totalDuration, float startDuration, float endDuration, string description)
    {
        StartCoroutine(CoShowBriefingDescripttionAnimation(totalDuration, startDuration, endDuration, description));
    }

    /// <summary>
    /// Fades the text in over startDuration to alpha 200/255, holds, fades out over endDuration,
    /// then hides it. With total 5, start 1 and end 1, the hold is 5 - 1 - 1 = 3 seconds.
    /// </summary>
    IEnumerator CoShowBriefingDescripttionAnimation(float totalDuration,
                                                    float startDuration,
                                                    float endDuration, 
                                                    string description)
    {
        TextBriefingDescription.color = Color.clear;
        TextBriefingDescription.text = description;

        Color precColor = Color.white;
        precColor.a = 0;

        Color postColor = Color.white;
        postColor.a = 200 / 255.0f;

        TextBriefingDescription.gameObject.SetActive(true);

        float elapsedTime = 0f;
        float progress = 0f;
        // The color is updated after each yield, so the text stays clear for one frame after
        // activation. Once elapsed time passes the duration, Color.Lerp clamps progress above 1 to
        // the end color.
        while (elapsedTime <= startDuration)
        {
            elapsedTime += Time.deltaTime;
            yield return null;

            progress = elapsedTime / startDuration; 

            TextBriefingDescription.color = Color.Lerp(precColor, postColor, progress);
        }

        yield return new WaitForSeconds(totalDuration - startDuration - endDuration);

        precColor = Color.white;
        precColor.a = 200 / 255.0f;

        postColor = Color.white;
        postColor.a = 0 / 255.0f;

        elapsedTime = 0f;
        progress = 0f;
        while (elapsedTime <= endDuration)
        {
            elapsedTime += Time.deltaTime;
            yield return null;

            progress = elapsedTime / endDuration;

            TextBriefingDescription.color = Color.Lerp(precColor, postColor, progress);
        }

        TextBriefingDescription.gameObject.SetActive(false);
    }

    
    /// <summary>
    /// Single-phase fade: in when isFadeIn is true, out otherwise. The fade-in also starts the Next
    /// button's pulse and the fade-out stops it.
    /// </summary>
    public void ShowBriefingDescripttionAnimation(float duration, string description, bool isFadeIn)
    {
        StartCoroutine(CoShowBriefingDescripttionAnimation(duration, description, isFadeIn));
    }
    IEnumerator CoShowBriefingDescripttionAnimation(float duration, string description, bool isFadeIn)
    {
        if (isFadeIn)
        {
            // Stops a previous pulse so only one coroutine ever writes the Next text color.
            if (m_IEnuButtonNextAnimation != null)
            {
                StopCoroutine(m_IEnuButtonNextAnimation);
            }

            m_IEnuButtonNextAnimation = CoButtonNextAnimation();
            StartCoroutine(m_IEnuButtonNextAnimation);

            // The new text is set while fully transparent so it never flashes at full alpha before
            // the fade.
            TextBriefingDescription.color = Color.clear;
            TextBriefingDescription.text = description;

            Color precColor = Color.white;
            precColor.a = 0;

            Color postColor = Color.white;
            postColor.a = 200 / 255.0f;

            TextBriefingDescription.gameObject.SetActive(true);

            float elapsedTime = 0f;
            float progress = 0f;
            while (elapsedTime <= duration)
            {
                elapsedTime += Time.deltaTime;
                yield return null;

                progress = elapsedTime / duration;

                TextBriefingDescription.color = Color.Lerp(precColor, postColor, progress);
            }
        }
        else
        {
            if (m_IEnuButtonNextAnimation != null)
            {
                StopCoroutine(m_IEnuButtonNextAnimation);

                // After stopping the pulse, the text is left at alpha 20/255, the dim end of the
                // pulse, instead of wherever the pulse happened to stop.
                var text = ButtonNext.transform.FindChild("Text").GetComponent<Text>();
                Color color = Color.white;
                color.a = 20 / 255.0f;

                text.color = color;
            }


            // The fade-out keeps the current RGB and only moves alpha from 200/255 to 0, then
            // hides the text.
            Color precColor = TextBriefingDescription.color;
            precColor.a = 200 / 255.0f;

            Color postColor = TextBriefingDescription.color;
            postColor.a = 0 / 255.0f;


            float elapsedTime = 0f;
            float progress = 0f;
            while (elapsedTime <= duration)
            {
                elapsedTime += Time.deltaTime;
                yield return null;

                progress = elapsedTime / duration;

                TextBriefingDescription.color = Color.Lerp(precColor, postColor, progress);
            }

            TextBriefingDescription.gameObject.SetActive(false);
            
        }
        
    }

    
    
    #region HighLightAnimation
    /// <summary>
    /// Restarts the pulsing highlight on one of the three action buttons. Hide runs first so the
    /// Add below never meets an existing key, which would throw.
    /// </summary>
    public void ShowButtonHighLightAnimation(Button targetButton)
    {
        HideButtonHighLightAnimation(targetButton);

        m_dicIEnuButtonHighLight.Add(targetButton, CoButtonHighLightAnimation(targetButton));
        StartCoroutine(m_dicIEnuButtonHighLight[targetButton]);
    }

    /// <summary>
    /// Safe to call whether or not a pulse is running: it stops and forgets any running coroutine
    /// and always deactivates the overlay image.
    /// </summary>
    public void HideButtonHighLightAnimation(Button targetButton)
    {
        if(m_dicIEnuButtonHighLight.ContainsKey(targetButton))
        {
            StopCoroutine(m_dicIEnuButtonHighLight[targetButton]);
            m_dicIEnuButtonHighLight.Remove(targetButton);
        }

        m_dicImageButtonHighLight[targetButton].gameObject.SetActive(false);
    }


    /// <summary>
    /// Shows the overlay from transparent, then loops until stopped, repeating a 1-second cycle.
    /// Each frame, alpha is the curve value at the position within the cycle, for example 0.25
    /// seconds in, giving the curve evaluated at 0.25.
    /// </summary>
    IEnumerator CoButtonHighLightAnimation(Button targetButton)
    {
        Color colorInit = Color.white;
        colorInit.a = 0;
        m_dicImageButtonHighLight[targetButton].color = colorInit;

        Color c = Color.white;

        float elapsedTime = 0f;
        float progress = 0f;
        float duration = 1f;
        m_dicImageButtonHighLight[targetButton].gameObject.SetActive(true);
        while(true)
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime > duration)
            {
                elapsedTime = 0f;
            }

            progress = elapsedTime / duration;
            yield return null;

            c.a = ButtonHighLigntAnimationCurve.Evaluate(progress);

            m_dicImageButtonHighLight[targetButton].color = c;
        }
    }


    /// <summary>
    /// Pulses the Next button's text between alpha 20/255 and 220/255 on a 2-second cycle, shaped
    /// by the highlight curve. elapsedTime is reset before it can exceed the duration, so the loop
    /// condition stays true and the coroutine runs until it is stopped.
    /// </summary>
    IEnumerator CoButtonNextAnimation()
    {
        Color preColor = Color.white;
        preColor.a = 20 / 255.0f;

        Color nextColor = Color.white;
        nextColor.a = 220 / 255.0f;

        float elapsedTime = 0f;
        float progress = 0f;
        float duration = 2f;

        var text = ButtonNext.transform.FindChild("Text").GetComponent<Text>();
        while (elapsedTime <= duration)
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime > duration)
            {
                elapsedTime = 0f;
            }

            yield return null;

            progress = elapsedTime / duration;
            progress = ButtonHighLigntAnimationCurve.Evaluate(progress);

            text.color = Color.Lerp(preColor, nextColor, progress);
        }
    }


#endregion

    /// <summary>
    /// Runs the action after waitTime seconds. With zero or negative waitTime there is no yield, so
    /// the action runs inside the StartCoroutine call itself.
    /// </summary>
    protected IEnumerator CoDelayTask(Action action, float waitTime)
    {
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        action();
    }
}
