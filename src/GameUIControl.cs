/*
 * Acts as the persistent UI root. It loads panels by their GameUIType name, parents them under
 * panels and records them in one of two lists, so a repeat load reuses the existing object and a
 * delete either hides a pooled panel or destroys it. Two counters make nested requests safe:
 * maskCount keeps the load mask up while any load is pending, and ctrlHideCount keeps the main,
 * control and chat UIs hidden and the player on automation until every NotAllowControl has a
 * matching AllowControl. It also fronts the loading screen, tips, fonts, function settings and
 * full-screen particle effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameUIControl : MonoBehaviour
{
    public Transform panels;
    public Camera mCamera;
    public GameObject loadMask;//加载图标
    public Panel_Loading ldPanel;//加载界面
    /// <summary>
    /// Read only by DeletePanel: when true, a panel in poolPanel is hidden instead of destroyed.
    /// </summary>
    public bool isUseObjPool;//是否使用对象池
    /// <summary>
    /// Filled in Awake in a fixed order, so index 0 is the Amber font and index 1 the complex font;
    /// GetFont depends on that order.
    /// </summary>
    private List<Font> fonts = new List<Font>();//字体

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the first Awake and after this
    /// object is destroyed.
    /// </summary>
    public static GameUIControl Instance { get; private set; }
    /// <summary>
    /// True while the loading bar is animating toward a target set by PlayLoading.
    /// </summary>
    public bool IsLdPlaying { get { return ldPanel.isPlaying; } }

    public List<FunctionUISettings> functionUISettings;
    [SerializeField] private GameObject pnlTips;
    [SerializeField] private UILabel labTips;
    /// <summary>
    /// The text is set before the panel is toggled. Hiding also clears the label, so old text does
    /// not flash on the next show.
    /// </summary>
    public void ShowTips(bool state, string s = "")
    {
        labTips.text = s;
        pnlTips.SetActive(state);
        if (!state)
        {
            labTips.text = string.Empty;
        }
    }

    void Awake()
    {
        Instance = this;
        Font fontAmber = Resources.Load("Amber") as Font;
        Font fontComplex = Resources.Load("complex") as Font;
        fonts.Add(fontAmber);
        fonts.Add(fontComplex);
        // The panel lists are created here, so AddPanel and the lookups must not run before Awake.
        normalPanel = new List<GameObject>();
        poolPanel = new List<GameObject>();
    }
    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        Localization.language = "English";            
        // Keeps this UI root, its panels and the loading screen alive across scene loads.
        DontDestroyOnLoad(gameObject);
        loadMask.SetActive(false);
    }

    //播放
    public void PlayMutAnim(MutAnimType type, Action onFinish)
    {
        // Control is taken before the asynchronous load starts and is given back only in
        // PlayMutAnimIn after the effect ends. Each call therefore holds one ctrlHideCount until
        // its own animation finishes.
        NotAllowControl();
        LoadResourceManager.Instance.LoadMutAnim(type, go =>
        {
            UnifiedChange.ResetShader(go.transform);
            // The effect is parented under panels and its scale reset to 1, so it renders inside
            // the UI root.
            go.transform.parent = panels;
            go.transform.localScale = Vector3.one;
            // The loaded object needs a ParticleSystem on its root object.
            StartCoroutine(PlayMutAnimIn(go.GetComponent<ParticleSystem>(), onFinish));
        });
    }
    /// <summary>
    /// Polls once per frame until the particle system stops, then destroys the whole effect object
    /// and unloads assets that are no longer referenced.
    /// </summary>
    IEnumerator PlayMutAnimIn(ParticleSystem ps, Action onFinish)
    {
        ps.Play();
        while (ps.isPlaying)
        {
            yield return null;
        }
        Destroy(ps.gameObject);
        Resources.UnloadUnusedAssets();
        // Control is restored before the callback runs, so onFinish already sees IsAllowControl reflect
        // this release.
        AllowControl();
        if (onFinish != null)
        {
            onFinish();
        }
    }

    //功能类別属性载入
    public FunctionUISettings GetFunctionUISettings(int id)
    {
        FunctionUISettings mySettings = null;
        // Linear search that returns the first setting whose hashId equals id, or null when none
        // matches; a later duplicate hashId is never reached.
        for (int i = 0, length = functionUISettings.Count; i < length; i++)
        {
            mySettings = functionUISettings[i];
            if (mySettings.hashId == id)
            {
                return mySettings;
            }
        }
        return null;
    }



#region 设置UI
    //加载ui
    public void LoadUI(GameUIType type, Action<GameObject> onLoaded)
    {
        // The enum name serves as the panel's object name and, in LoadUI, as the bundle name, so
        // Panel_Neting loads from Panel_Neting.unity3d.
        string uiName = type.ToString();
        // A panel already loaded under this name is reactivated and handed to onLoaded without loading
        // it again. The mask is not touched in that case.
        if (CheckHavePanel(uiName, onLoaded))
        {
            return;
        }

        // Each ShowLoadMask(true) is paired with ShowLoadMask(false) in the callback, so maskCount
        // goes back to its earlier value.
        ShowLoadMask(true);
        LoadResourceManager.Instance.LoadObject(
            uiName + ".unity3d", uiName, go =>
            {
                ShowLoadMask(false);
                // Renaming to uiName is what lets FindPanelByName match this panel on the next
                // load or delete.
                go.name = uiName;
                // Registered in normalPanel, so DeletePanel destroys this panel rather than hiding
                // it.
                AddPanel(go, false);
                if (onLoaded != null)
                {
                    onLoaded(go);
                }
            }
        );
    }
    //加载ui非对象池管理
    public void LoadUINP(GameUIType type, Action<GameObject> onLoaded)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, onLoaded))
        {
            return;
        }
        ShowLoadMask(true);
        // Same flow as LoadUI, but the panel is loaded through LoadGameUIType instead of a named
        // bundle.
        LoadResourceManager.Instance.LoadGameUIType(type, go =>
        {
            ShowLoadMask(false);
            go.name = uiName;
            AddPanel(go, false);
            if (onLoaded != null)
            {
                onLoaded(go);
            }

        });
    }
    //加载ui 纳入对象池管理
    public void LoadUIToPoolNP(GameUIType type, Action<GameObject> onLoaded)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, onLoaded))
        {
            return;
        }
        ShowLoadMask(true);
        LoadResourceManager.Instance.LoadGameUIType(type, go =>
        {
            ShowLoadMask(false);
            go.name = uiName;
            // Registered in poolPanel. When isUseObjPool is set, DeletePanel only hides this
            // panel, and a later load reactivates it through CheckHavePanel.
            AddPanel(go, true);
            if (onLoaded != null)
            {
                onLoaded(go);
            }
        });
    }
    //加载ui 不显示加载图标
    public void LoadUINoMaskNP(GameUIType type, Action<GameObject> onLoaded)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, onLoaded))
        {
            return;
        }
        // No load mask is shown. The panel is registered before it is renamed, and the name is
        // only read by later lookups.
        LoadResourceManager.Instance.LoadGameUIType(type, go =>
        {
            AddPanel(go, false);
            go.name = uiName;
            if (onLoaded != null)
            {
                onLoaded(go);
            }
        });
    }

    //检索是否存在ui
    bool CheckHavePanel(string uiName, Action<GameObject> onLoaded)
    {
        // The found panel is reactivated because DeletePanel may only have deactivated it. In this
        // case onLoaded runs synchronously, before the caller's load call returns.
        GameObject go = FindPanelByName(uiName);
        if (go != null)
        {
            go.SetActive(true);
            if (onLoaded != null)
            {
                onLoaded(go);
            }
            return true;
        }
        return false;
    }
    //检索面板并返回或者空
    GameObject FindPanelByNameP(string name)
    {
        // Searches only the pool and logs a warning for each null entry, which means a pooled
        // object was destroyed outside DeletePanel.
        foreach (GameObject go in poolPanel)
        {
            if (go != null)
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            else
            {
                Debug.LogWarning("UI对象池出现空引用，跳过检测，请使用GameUIControl的DeletePanel删除UI！");
            }
        }
        return null;
    }
    GameObject FindPanelByName(string name)
    {
        // Pooled panels are checked before normal ones. Null entries, including destroyed Unity
        // objects, are skipped without a warning.
        foreach (GameObject go in poolPanel)
        {
            if(go != null && go.name == name)
            {
                return go;
            }
        }
        foreach (GameObject go in normalPanel)
        {
            if (go != null && go.name == name)
            {
                return go;
            }
        }
        return null;
    }
    //显示加载提示
    int maskCount = 0;
    /// <summary>
    /// Reference count of pending loads. The mask turns on when the count goes from 0 to 1 and off
    /// when it drops below 1. Example: two loads start (0→1 shows the mask, 1→2), the first
    /// finishes (2→1, still shown), the second finishes (1→0, hidden).
    /// </summary>
    public void ShowLoadMask(bool bShow)
    {
        if (bShow)
        {
            if (maskCount < 1)
            {
                loadMask.SetActive(true);
            }
            maskCount++;
        }
        else
        {
            maskCount--;
            if (maskCount < 1)
            {
                loadMask.SetActive(false);
            }
        }
    }
#endregion

    //加载过度界面
    public void SetLoadingValue(float v)
    {
        // Sets the bar at once, with no animation.
        ldPanel.SetValue(v);
    }
    public void PlayLoading(float v)
    {
        // Animates the bar forward toward v; IsLdPlaying stays true until it gets there.
        ldPanel.PlayLoading(v);
    }

    public void ShowPanels(bool bShow)
    {
        panels.gameObject.SetActive(bShow);
    }
    public void ShowLoading(bool bShow)
    {
        ldPanel.Show(bShow);
    }


#region 对象池
    /// <summary>
    /// Panels registered with toPool false; DeletePanel always destroys these.
    /// </summary>
    List<GameObject> normalPanel;//所有的panel
    /// <summary>
    /// Panels registered with toPool true. They stay findable by name for reuse and are destroyed
    /// only by ClearPanelPool, DeleteAll, or DeletePanel while isUseObjPool is false.
    /// </summary>
    List<GameObject> poolPanel;//池子，主要是为了设置层级关系避免重复卸载
    //添加进池子
    public void AddPanel(GameObject panel, bool toPool)
    {
        // A null panel is ignored and nothing is registered.
        if (panel == null)
        {
            return;
        }
        panel.transform.parent = panels;
        panel.transform.localScale = Vector3.one;
        if (toPool)
        {
            poolPanel.Add(panel);
        }
        else
        {
            normalPanel.Add(panel);
        }
    }

    void ResetRenderQueue()
    {
        //重置renderqueue
        List<RenderQCtrl> ctrls = new List<RenderQCtrl>();
        // Only direct children of panels are considered, and a RenderQCtrl marked ignore is left
        // out.
        int count = panels.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            RenderQCtrl rq = panels.GetChild(i).GetComponent<RenderQCtrl>();
            if (rq != null)
            {
                if (!rq.ignore)
                {
                    ctrls.Add(rq);
                }
            }
        }
        // Sorted by ascending depth, so the shallowest panel gets the lowest queue values.
        ctrls.Sort(DepthCompare);
        // startQueue is passed by reference, so each Arrange starts from the value the previous
        // one left, beginning at 3000, which is Unity's Transparent queue.
        int startQueue = 3000;
        foreach (RenderQCtrl rq in ctrls)
        {
            rq.Arrange(ref startQueue);
        }
    }
    int DepthCompare(RenderQCtrl rq1, RenderQCtrl rq2)
    {
        if (rq1.depth > rq2.depth)
        {
            return 1;
        }
        else if (rq1.depth < rq2.depth)
        {
            return -1;
        }
        return 0;
    }

    //删除面板
    public void DeletePanel(GameUIType type)
    {
        // Does nothing when no panel is registered under this type's name.
        GameObject go = FindPanelByName(type.ToString());
        if (go != null)
        {
            DeletePanel(go);
        }
    }
    public void DeletePanel(GameObject panel)
    {
        // A pooled panel is only hidden when pooling is on. Every other panel is removed from both
        // lists, destroyed, and assets no longer referenced are unloaded.
        if (isUseObjPool && poolPanel.Contains(panel))
        {
            panel.SetActive(false);
        }
        else
        {
            poolPanel.Remove(panel);
            normalPanel.Remove(panel);
            Destroy(panel);
            Resources.UnloadUnusedAssets();
        }
    }
    public void ClearPanelPool()
    {
        // Destroys every pooled panel whatever isUseObjPool says; normal panels are left alone.
        foreach (GameObject go in poolPanel)
        {
            Destroy(go);
        }
        poolPanel.Clear();
        Resources.UnloadUnusedAssets();
    }
    public void DeleteAll()
    {
        // Destroys both normal and pooled panels and empties both lists.
        foreach (GameObject go in normalPanel)
        {
            Destroy(go);
        }
        normalPanel.Clear();

        foreach (GameObject go in poolPanel)
        {
            Destroy(go);
        }
        poolPanel.Clear();
        Resources.UnloadUnusedAssets();
    }
#endregion

    //控制界面显示或隐藏
    int ctrlHideCount = 0;
    /// <summary>
    /// Nested hide counter. Only the call that finds the count at 0 hides the main, control and
    /// chat UIs and turns on player automation; later calls only increment. Each singleton is
    /// checked for null, so absent UIs are skipped.
    /// </summary>
    public void NotAllowControl()
    {
        if (ctrlHideCount < 1)
        {
            if (Panel_Main.Instance != null)
            {
                Panel_Main.Instance.ShowUI(false);
            }
            if (Panel_Control.Instance != null)
            {
                Panel_Control.Instance.ShowUI(false);
            }
            if (PlayerControl.Instance != null)
            {
                PlayerControl.Instance.bAutomation = true;
            }
            if (Panel_Chat.Instance != null)
            {
                Panel_Chat.Instance.ChatUIShow(false);
            }
        }
        ctrlHideCount++;
    }
    public void AllowControl()
    {
        // Decrements first, and the UIs come back only when the count falls below 1. With two
        // outstanding NotAllowControl calls, the first AllowControl leaves them hidden.
        ctrlHideCount--;
        if (ctrlHideCount < 1)
        {
            if (Panel_Main.Instance != null)
            {
                Panel_Main.Instance.ShowUI(true);
            }
            if (Panel_Control.Instance != null)
            {
                Panel_Control.Instance.ShowUI(true);
            }
            if (PlayerControl.Instance != null)
            {
                PlayerControl.Instance.bAutomation = false;
            }
            if (Panel_Chat.Instance != null)
            {
                Panel_Chat.Instance.ChatUIShow(true);
            }
        }
    }

    public bool IsAllowControl()
    {
        // True only once every NotAllowControl has been matched by an AllowControl.
        return ctrlHideCount < 1;
    }

    public Font GetFont(FontType type)
    {
        // The enum value indexes the list directly, so only 0 and 1 are valid; any other value
        // throws ArgumentOutOfRangeException.
        return fonts[(int)type];
    }
	public IEnumerator delayclose(){
        // Waits one second, then removes the Panel_Neting panel through the static Instance.
        yield return new WaitForSeconds(1f);
        Instance.DeletePanel(GameUIType.Panel_Neting);
    }
    public IEnumerator timeing(Func<bool> isDone){
        // Skips one frame, then checks isDone every 0.1 seconds for about 5 seconds (roughly 50
        // checks). Panel_Neting is removed one second later whether or not isDone ever became
        // true.
        yield return 0;
		float waited = 0;
        while (isDone() == false && waited  < 5 ){
            waited += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
       StartCoroutine(delayclose());
    }
}
