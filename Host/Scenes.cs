// The scenes the editor would have saved: the root objects, the game's components on them, the
// widgets under them by the names the code looks up, and the inspector values.
// Scene 0 (splash) holds the services that keep themselves (DontDestroyOnLoad) and SplashLoader.
// The NGUI "UI Root" with ComponentFinder, Ranking and AskRate keeps itself too, so it is built at
// the first load of scene 1 only; scenes 1 and 2 reach it by name.
using System;
using System.Collections.Generic;
using System.Text;
using game_player;
using manager;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Prefabs built once by Assets and shared by every later Build call. rowUser also marks that
    /// they are built, because Assets returns at once when it is not null.
    /// </summary>
    static GameObject rowUser, rowMine, labelSmall, labelLarge, labelObjective;
    /// <summary>
    /// Rises from 0 at time 0 to 1 at time 0.5, then falls back to 0 at time 1. The one instance is
    /// given to both UIManager and CanvasTutorialScript, so editing its keys changes both.
    /// </summary>
    static readonly AnimationCurve Blink = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

    /// <summary>
    /// Index 0 builds only the splash objects and returns. Every other index builds the camera, the
    /// dialog and Manager, then calls Menu for 1 and Tutorial for any other value.
    /// </summary>
    public static void Build(int index)
    {
        // Runs first so the static prefab fields are set before NguiRoot, Menu and Tutorial copy
        // them into components. Moved later, those components would receive nulls.
        Assets();
        if (index == 0)
        {
            // Each service gets its own root object named after its type, for example an object
            // "UpdateResult" holding only UpdateResult.
            foreach (Type t in new[] { typeof(GameConfig), typeof(ServerLogin), typeof(UnityAdsManager), typeof(UpdateResult) }) Add(null, t.Name, t);
            Add(null, "Splash", typeof(SplashLoader), typeof(ToastAnalyticsManager));
            return;
        }
        // Scene 2 never builds the root, so it exists there only if scene 1 was loaded before. On
        // a reload of scene 1 the name lookup finds the kept root and no second copy is made.
        if (index == 1 && GameObject.Find("UI Root") == null) NguiRoot();
        var cam = Add(null, "Main Camera", typeof(Camera), typeof(AudioSource), typeof(follow_camera.FollowCamera));
        // Camera.main looks up this tag, so without it Camera.main would not return this camera.
        cam.tag = "MainCamera";
        Dialog();
        // Only components common to both scenes go here; Menu or Tutorial adds the rest to this
        // same object after Prefabs.Fill and the sound setup below.
        var m = Add(null, "Manager", typeof(UserDataManager), typeof(ConfigurationManager), typeof(PrefabManager), typeof(SoundManager));
        Prefabs.Fill(m.GetComponent<PrefabManager>());
        // Both keys are 1, so the curve evaluates to 1 at every time from 0 to 1.
        m.GetComponent<ConfigurationManager>().TurnRadiusCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        var sound = m.GetComponent<SoundManager>();
        // Each clip is created here with only a name set.
        sound.AudioClipJump = new AudioClip { name = "Jump" };
        sound.AudioClipTurn = new AudioClip { name = "Turn" };
        sound.AudioClipGiviingOrder = new AudioClip { name = "GivingOrder" };
        if (index == 1) Menu(m); else Tutorial(m);
    }

    // Scene 1: the menu, which is also the match.
    static void Menu(GameObject m)
    {
        Transform c = Add(null, "CanvasMain").transform;
        foreach (string n in new[] { "ImageIntro", "ImageTopPanel", "ImageBottomPanel", "ImageGameReady", "UGUI_Image_Invisible" }) Add(c, n, typeof(Image));
        foreach (string n in new[] { "ButtonJump", "ButtonTurn", "ButtonAction", "ButtonReplay" }) Button(c, n, "Text");
        Transform match = Button(c, "ButtonMatch", "Text", "TextPleaseClick").transform;
        // These lookups find the children only because Button was given the names "Text" and
        // "TextPleaseClick"; renaming either string breaks them.
        match.Find("Text").GetComponent<Text>().text = "Match";
        match.Find("TextPleaseClick").GetComponent<Text>().text = "Please click";
        // The path resolves because ButtonReplay received a Text child in the loop above.
        c.Find("ButtonReplay/Text").GetComponent<Text>().text = "Replay";
        // These buttons are built with no Text child.
        foreach (string n in new[] { "ButtonRank", "ButtonBack", "ButtonSoundOn", "ButtonSoundOff", "ButtonGoogleLogin", "ButtonTutorial" }) Button(c, n);
        foreach (string n in new[] { "TextResult", "TextTip", "TextVS" }) Add(c, n, typeof(Text));
        c.Find("TextVS").GetComponent<Text>().text = "VS";
        Transform dots = Add(c, "WaitingDots").transform;
        for (int i = 0; i < 3; i++) Add(dots, "ImageDot" + i, typeof(Image));
        foreach (string n in new[] { "ContainerLocalPlayerInfo", "ContainerRemotePlayerInfo1", "ContainerRemotePlayerInfo2", "ContainerRemotePlayerInfo3" })
        {
            // All four containers get the same children: TextName, TextRanking, and ImageLife0 to
            // ImageLife2.
            Transform p = Add(c, n, typeof(UIPlayerInfo)).transform;
            foreach (string w in new[] { "TextName", "TextRanking" }) Add(p, w, typeof(Text));
            for (int i = 0; i < 3; i++) Add(p, "ImageLife" + i, typeof(Image));
        }
        // These scene-1 managers join the shared ones on Manager after every widget of CanvasMain
        // exists, and before the curve and label prefabs are set on them below.
        foreach (Type t in new[] { typeof(UIManager), typeof(GameManager), typeof(InputManager), typeof(NGUI2dEffectManager), typeof(PlayServiceManager) }) m.AddComponent(t);
        m.GetComponent<UIManager>().ButtonAnimatonCurve = Blink;
        var effects = m.GetComponent<NGUI2dEffectManager>();
        effects.PrfLabelAnimation = labelSmall;
        effects.PrfLargeLabelAnimation = labelLarge;
    }

    // Scene 2: the tutorial.
    static void Tutorial(GameObject m)
    {
        var canvas = Add(null, "CanvasTutorial", typeof(CanvasTutorialScript));
        Transform c = canvas.transform;
        // Each of the three buttons ends up with a Text child and an Image child; the Image is
        // added under the transform that Button returns.
        foreach (string n in new[] { "ButtonJump", "ButtonTurn", "ButtonAction" }) Add(Button(c, n, "Text").transform, "Image", typeof(Image));
        Button(c, "ButtonNext", "Text");
        foreach (string n in new[] { "ButtonBack", "ButtonSoundOn", "ButtonSoundOff", "ButtonSkip" }) Button(c, n);
        foreach (string n in new[] { "TextBriefing", "TextBriefingDescription", "TextGood", "TextObjectiveSnatch", "TextObjectiveMulti", "TextObjectiveAttack", "TextOrderDescription" }) Add(c, n, typeof(Text));
        canvas.GetComponent<CanvasTutorialScript>().ButtonHighLigntAnimationCurve = Blink;
        var tm = m.AddComponent<TutorialManager>();
        tm.PrfTutorialMap = Prefabs.TutorialMaps();
        tm.PrfLabelAnimation = labelSmall;
        tm.PrfLargeLabelAnimation = labelLarge;
        // Only the tutorial uses the objective label prefab; Menu never reads labelObjective.
        tm.PrfObjectiveLabelAnimation = labelObjective;
    }

    // The NGUI side, kept across loads: its camera, the ranking and rate panels, and the scripts
    // their buttons are wired to in the inspector.
    static void NguiRoot()
    {
        var root = Add(null, "UI Root", typeof(ComponentFinder), typeof(Ranking), typeof(AskRate), typeof(UICenterOnChild));
        root.GetComponent<UICenterOnChild>().enabled = false;
        Transform r = root.transform;
        Add(r, "Camera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
        var ranking = root.GetComponent<Ranking>();
        // Both row prefabs come from Assets, which ran earlier in the same Build call.
        ranking.prefUserRank = rowUser;
        ranking.prefMyRank = rowMine;
        Transform panel = Add(r, "Panel_Ranker").transform;
        // The panel is made inactive before its children are added; they stay hidden until it is
        // activated.
        panel.gameObject.SetActive(false);
        Add(panel, "Label_Dynamic_Day", typeof(UILabel));
        Add(panel, "Label_Dynamic_Time", typeof(UILabel));
        Add(Add(panel, "ScrollView_Ranker").transform, "Grid", typeof(UIGrid));
        // The method group becomes an Action bound to this root's Ranking instance, so a click
        // calls that instance.
        NguiButton(panel, "Button_Back", ranking.ButtonEventBack);
        Transform rate = Add(r, "Panel_AskRate").transform;
        rate.gameObject.SetActive(false);
        var ask = root.GetComponent<AskRate>();
        NguiButton(rate, "Button_Yes", ask.ButtonEventYes);
        NguiButton(rate, "Button_No", ask.ButtonEventNo);
        NguiButton(rate, "Button_NotYet", ask.ButtonEventNotyet);
    }

    /// <summary>
    /// Built on every load of scenes 1 and 2, unlike the kept NGUI root: a question Text plus Yes
    /// and No buttons, each with a Text child.
    /// </summary>
    static void Dialog()
    {
        Transform d = Add(null, "CanvasDialog", typeof(CanvasDialogScript)).transform;
        Button(d, "ButtonYes", "Text");
        Button(d, "ButtonNo", "Text");
        Add(d, "TextQuestion", typeof(Text));
    }

    // The prefabs the scenes refer to: ranking rows and label animations, built once as assets.
    static void Assets()
    {
        if (rowUser != null) return;
        // The flag is true only while the five prefab objects below are created, and false again
        // before any scene object is built.
        Engine.CreatingAssets = true;
        rowUser = Row("Item_Ranker");
        rowMine = Row("Item_MyRank");
        labelSmall = Add(null, "Label_Animation", typeof(UILabel), typeof(TweenPosition));
        labelLarge = Add(null, "Label_LargeAnimation", typeof(UILabel), typeof(UITweener));
        // Only the large label uses the base UITweener type, with its duration set to 2 seconds;
        // the other two keep their defaults.
        labelLarge.GetComponent<UITweener>().duration = 2f;
        labelObjective = Add(null, "Label_ObjectiveAnimation", typeof(UILabel), typeof(TweenPosition));
        // GetComponent<UITweener> finds the TweenPosition added above, since NGUI's TweenPosition
        // derives from UITweener.
        labelObjective.GetComponent<UITweener>().enabled = false;
        Engine.CreatingAssets = false;
    }

    static GameObject Row(string name)
    {
        // A ranking row gets a disabled UICenterOnChild and three UILabel children for rank, name
        // and score.
        var row = Add(null, name, typeof(UICenterOnChild));
        row.GetComponent<UICenterOnChild>().enabled = false;
        foreach (string n in new[] { "Label_Dynamic_Rank", "Label_Dynamic_Name", "Label_Dynamic_Score" }) Add(row.transform, n, typeof(UILabel));
        return row;
    }

    static GameObject Add(Transform parent, string name, params Type[] components)
    {
        // Every object gets a RectTransform, even the root service objects that are not UI.
        var go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false the child keeps its local position, rotation and scale;
        // with a null parent it stays at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // A UGUI button with Text children of those names.
    static GameObject Button(Transform parent, string name, params string[] texts)
    {
        var b = Add(parent, name, typeof(Button));
        foreach (string t in texts) Add(b.transform, t, typeof(Text));
        return b;
    }

    static void NguiButton(Transform parent, string name, Action onClick)
    {
        // Assigns onClick instead of adding to it, so any handler already there is replaced.
        Add(parent, name, typeof(UIButton)).GetComponent<UIButton>().onClick = onClick;
    }

    // In a match: each side's name, lives, champion's block and flowers, and the controlled unit.
    public static void ShowMatch(StringBuilder sb)
    {
        foreach (KeyValuePair<string, string> kv in Game.SortedListParticipantID)
        {
            // IndexOfKey gives the side's place in key order: keys "a", "b", "c" make "b" side 1.
            // That index reads ChampionPlayerLifeCouts and SharedHashSetFlowers, so both need an
            // entry for each participant.
            int i = Game.SortedListParticipantID.IndexOfKey(kv.Key);
            GamePlayer champion = null;
            // The champion is the unit stored under key 0. A participant with no unit map, or none
            // under key 0, leaves champion null, which prints as "none".
            if (Game.DicDicGamePlayer.TryGetValue(kv.Value, out Dictionary<int, GamePlayer> units)) units.TryGetValue(0, out champion);
            // A missing name leaves null, which the concatenation prints as nothing, giving for
            // example "  side 1 : lives ...".
            Game.DicGooglePlayerName.TryGetValue(kv.Value, out string name);
            sb.AppendLine("  side " + i + " " + name + ": lives " + Game.ChampionPlayerLifeCouts[i] + ", champion " + Where(champion)
                + ", flowers " + Game.SharedHashSetFlowers[i].Count);
        }
        GamePlayer user = Game.UserGamePlayer;
        // When there is no controlled unit, the "you" line is left out.
        if (user != null) sb.AppendLine("  you: " + user.EPlayerRole + " " + Where(user) + " facing " + user.EOrientation);
    }

    static string Where(GamePlayer unit)
    {
        if (unit == null) return "none";
        // IsDead is checked first, and a unit with no block also counts as dead, so the
        // coordinates below are read only from a non-null block.
        if (unit.IsDead || unit.CurrentBlock == null) return "dead";
        return "at (" + unit.CurrentBlock.X + "," + unit.CurrentBlock.Y + ")";
    }
}
