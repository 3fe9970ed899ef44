// Stand-in for NGUI's widgets and helpers as src/ calls them: widgets keep their values, a click by
// the host (EngineLoop.Click) reaches UIEventListener, UIButton and OnClick, tweens move their value
// over their duration and then fire their finish callbacks. Not NGUI's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

public class UIRect : MonoBehaviour
{
    public float alpha { get { return alphaValue; } set { alphaValue = value; } }
    protected float alphaValue = 1f;
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public Color color { get { Color c = colorValue; c.a = alphaValue; return c; } set { colorValue = value; alphaValue = value.a; } }
    Color colorValue = Color.white;
    public int depth { get; set; }
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public Pivot pivot { get; set; } = Pivot.Center;
    public bool autoResizeBoxCollider { get; set; }
    /// <summary>
    /// Empty here; NGUI resizes the widget to the native size of its sprite or texture.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text { get { return textValue; } set { textValue = value ?? ""; } }
    string textValue = "";
    public Color effectColor { get; set; }
}

public class UIAtlas : MonoBehaviour { }

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public Type type { get; set; }
    public float fillAmount { get; set; } = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; } = "";
    public UIAtlas atlas { get; set; }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
    public Material material { get; set; }
    public Shader shader { get; set; }
}

public class UISpriteAnimation : MonoBehaviour
{
    public bool loop { get; set; } = true;
    public bool isPlaying { get { return enabled; } }
    public void Play() { enabled = true; }
    public void Pause() { enabled = false; }
    public void ResetToBeginning() { }
}

public class UIPanel : UIRect
{
    public int depth { get; set; }
    public int sortingOrder { get; set; }
    public Vector2 clipOffset { get; set; }
    public void Refresh() { }
}

public class UIInput : MonoBehaviour
{
    public string value { get { return valueText; } set { valueText = value ?? ""; if (label != null) label.text = valueText; EventDelegate.Execute(onChange); } }
    string valueText = "";
    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public static UIInput current;
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;
    /// <summary>
    /// Every set fires onChange here, even when the clamped value is the same; NGUI notifies only
    /// when the value changes.
    /// </summary>
    public float value { get { return valueF; } set { valueF = Mathf.Clamp01(value); current = this; EventDelegate.Execute(onChange); } }
    float valueF;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public float alpha { get; set; } = 1f;
}
public class UISlider : UIProgressBar { }
public class UIScrollBar : UISlider { }

public class UIWidgetContainer : MonoBehaviour { }

public class UIButton : UIWidgetContainer
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled { get { return isEnabledValue; } set { isEnabledValue = value; } }
    bool isEnabledValue = true;
    public static UIButton current;
    /// <summary>
    /// Empty here, so the button's look never changes; NGUI moves the button's colours to the given
    /// state.
    /// </summary>
    public void SetState(int state, bool immediate) { }
}

public class UIToggle : UIWidgetContainer
{
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public static UIToggle current;
    public bool value
    {
        get { return valueB; }
        set
        {
            if (value && group != 0)
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                    if (other != this && other.group == group && other.valueB) { other.valueB = false; current = other; EventDelegate.Execute(other.onChange); }
            if (valueB == value) return;
            valueB = value; current = this; EventDelegate.Execute(onChange);
        }
    }
    bool valueB;
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public Movement movement = Movement.Vertical;
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    /// <summary>The scroll bar set in the scene; one on this object when none was set.</summary>
    public UIScrollBar verticalScrollBar { get { if (vScrollBar == null) vScrollBar = GetComponent<UIScrollBar>() ?? gameObject.AddComponent<UIScrollBar>(); return vScrollBar; } set { vScrollBar = value; } }
    UIScrollBar vScrollBar;
    public void ResetPosition() { transform.localPosition = Vector3.zero; }
    public void UpdatePosition() { }
}

/// <summary>Lays its active children out in rows and columns.</summary>
public class UIGrid : UIWidgetContainer
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool sorting { get; set; }
    public bool repositionNow { set { if (value) Reposition(); } }
    public List<Transform> GetChildList() { return transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList(); }
    /// <summary>
    /// Only maxPerLine and the cell size are used here: sorting is ignored and the cells always
    /// start at the origin, going right and down. NGUI also sorts, arranges vertically when asked
    /// and honours the pivot.
    /// </summary>
    public virtual void Reposition()
    {
        int i = 0;
        foreach (Transform t in GetChildList())
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0, col = maxPerLine > 0 ? i % maxPerLine : i;
            t.localPosition = new Vector3(col * cellWidth, -line * cellHeight, 0);
            i++;
        }
    }
}

/// <summary>Stacks its active children one after the other.</summary>
public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }
    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow { set { if (value) Reposition(); } }
    public bool sorted;
    public List<Transform> GetChildList()
    {
        List<Transform> list = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList();
        if (sorted) Sort(list);
        return list;
    }
    /// <summary>With sorted set, children are placed by name; subclasses may order them otherwise.</summary>
    protected virtual void Sort(List<Transform> list) { list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); }
    /// <summary>
    /// Each child takes a fixed 100 units plus padding.y, and columns are ignored; NGUI measures
    /// the bounds of each child and can lay children out in several columns.
    /// </summary>
    public virtual void Reposition()
    {
        float y = 0;
        foreach (Transform t in GetChildList())
        {
            t.localPosition = new Vector3(0, direction == Direction.Down ? -y : y, 0);
            y += 100f + padding.y;
        }
    }
}

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
}

public static class Localization
{
    /// <summary>The texts stay behind their keys: Get returns the key.</summary>
    public static string language { get; set; } = "English";
    public static string Get(string key) { return key; }
    /// <summary>
    /// Always true here, even for a key with no text; NGUI returns true only when the key is in its
    /// loaded dictionary.
    /// </summary>
    public static bool Exists(string key) { return true; }
    public static string Format(string key, params object[] args) { return string.Format(Get(key), args); }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent) { return AddChild(parent, (GameObject)null); }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab == null ? new GameObject("GameObject") : UnityEngine.Object.Instantiate(prefab);
        if (prefab != null) go.name = prefab.name;
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.layer = parent != null ? parent.layer : 0;
        if (prefab != null && !prefab.activeSelf) go.SetActive(true);
        return go;
    }
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void SetActive(GameObject go, bool state, bool compatibilityMode) { SetActive(go, state); }
    public static void Destroy(UnityEngine.Object obj) { if (obj is Component c && !(obj is Transform)) obj = c.gameObject; UnityEngine.Object.Destroy(obj); }
    public static void DestroyImmediate(UnityEngine.Object obj) { UnityEngine.Object.DestroyImmediate(obj); }
    public static void UpdateWidgetCollider(GameObject go) { }
    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        // Fits the collider to the widget on its object.
        UIWidget w = box == null ? null : box.GetComponent<UIWidget>();
        if (w != null) { box.size = new Vector3(w.width, w.height, box.size.z); box.center = Vector3.zero; }
    }
    /// <summary>
    /// Both overloads play nothing here, unlike NGUI, which plays the clip.
    /// </summary>
    public static void PlaySound(AudioClip clip) { }
    public static void PlaySound(AudioClip clip, float volume) { }
}
