// Stand-in for the NGUI widgets the game uses: labels, a grid that lays out its children, centring
// on a child, and position tweens that run over their duration.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

// Lays its active children out in one column, cellHeight apart, top down.
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 60f;
    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -cellHeight * i++, 0f);
    }
}

// When enabled, moves the scroll view (the grid's parent) so that this child is at its centre.
public class UICenterOnChild : MonoBehaviour
{
    void OnEnable()
    {
        Transform grid = transform.parent;
        if (grid == null || grid.parent == null) return;
        Vector3 offset = grid.localPosition + transform.localPosition;
        grid.parent.localPosition = new Vector3(grid.parent.localPosition.x, -offset.y, grid.parent.localPosition.z);
    }
}

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float factor { get; private set; }
    public void ResetToBeginning() { factor = 0f; Apply(0f); }
    public void PlayForward() { enabled = true; }
    void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
        Apply(factor);
        if (factor >= 1f) enabled = false;
    }
    protected virtual void Apply(float f) { }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public static class NGUITools
{
    // A copy of prefab under parent, at its local origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}

// A button the scene wires in the inspector; Host presses it.
public class UIButton : MonoBehaviour
{
    public System.Action onClick;
}
