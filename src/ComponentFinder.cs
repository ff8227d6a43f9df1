/*
 * Looks up the scene's UI objects once, in Awake, and lends them to the other singletons.
 * Write-only bool properties switch a panel's GameObject on or off, string setters fill the
 * reset-countdown labels, and two getters hand out the ranking list containers. AskRate and
 * Ranking read Instance in their Start, so this object must be awake by then. Every accessor
 * dereferences a field that only FindComponent fills.
 */
using UnityEngine;

public class ComponentFinder : MonoBehaviour
{
    private static ComponentFinder _instance;

    private Transform uiRoot;
    private Transform panelRanker;
    private Transform panelAskRate;
    private Transform uguiInvisible;
    private Transform scrollViewRanker;
    private Transform gridRanker;

    private UILabel labelResetDay;
    private UILabel labelResetTime;

    #region 싱글톤
    private ComponentFinder() { }

    static public ComponentFinder Instance
    {
        get { return _instance; }
    }
    #endregion

    public bool PanelRanker
    {
        set { panelRanker.gameObject.SetActive(value); }
    }

    public bool PanelAskRate
    {
        set { panelAskRate.gameObject.SetActive(value); }
    }

    public bool UguiInvisible
    {
        set { uguiInvisible.gameObject.SetActive(value); }
    }

    public Transform ScrollViewRanker
    {
        get { return scrollViewRanker; }
    }

    public Transform GridRanker
    {
        get { return gridRanker; }
    }

    public string LabelResetDay
    {
        set
        {
            labelResetDay.text = value;
        }
    }

    public string LabelResetTime
    {
        set
        {
            labelResetTime.text = value;
        }
    }

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);

        FindComponent();
    }

    private void FindComponent()
    {
        // GameObject.Find returns only active objects, so "UI Root" must be active when Awake
        // runs.
        uiRoot = GameObject.Find("UI Root").transform;
        panelRanker = Utilities.FindComponent<Transform>(uiRoot, "Panel_Ranker");
        panelAskRate = Utilities.FindComponent<Transform>(uiRoot, "Panel_AskRate");
        // Taken from a separate canvas rather than UI Root, and hidden at once so it shows only
        // while a panel is open.
        uguiInvisible =  GameObject.Find("CanvasMain").transform.FindChild("UGUI_Image_Invisible");
        uguiInvisible.gameObject.SetActive(false);

        scrollViewRanker = Utilities.FindComponent<Transform>(uiRoot, "ScrollView_Ranker");
        // Searched inside the scroll view found on the line above, so these two lookups must stay
        // in this order.
        gridRanker = Utilities.FindComponent<Transform>(scrollViewRanker, "Grid");

        labelResetDay = Utilities.FindComponent<UILabel>(uiRoot, "Label_Dynamic_Day");
        labelResetTime = Utilities.FindComponent<UILabel>(uiRoot, "Label_Dynamic_Time");
    }
}
