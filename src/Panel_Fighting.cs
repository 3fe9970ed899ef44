using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle screen. BattlePlayer fills its lists (skills, creatures, recovery items, balls), sets
/// which choice buttons work and listens to its clicks: a skill, a creature, a recovery item, a ball
/// or running away is the player's action for the turn. It also shows each creature on the field
/// and the message line.
/// </summary>
public class Panel_Fighting : MonoBehaviour
{
    public static Panel_Fighting Instance { get; private set; }
    /// <summary>The player's creature (bag slot) a recovery item is used on.</summary>
    public static int PkmIndex = 0;

    public Action<int, bool, int> skillClick;
    public Action<int> elvesClick;
    public Func<int, int> recoverClick;
    public Action<int> catchClick;
    public Action runawayClick;

    public GameObject selectPanel;
    public GameObject dieingTip;
    public UILabel labMessage;

    private readonly Dictionary<FSelectType, GameObject> selectBtns = new Dictionary<FSelectType, GameObject>();
    private readonly Dictionary<FSelectType, GameObject> lists = new Dictionary<FSelectType, GameObject>();
    private readonly Dictionary<BattlePkm, FightElvesControl> views = new Dictionary<BattlePkm, FightElvesControl>();
    private GameObject pkmRoot;

    public FSelectType currentTab { get; private set; }
    public List<SkillData> skillList { get; private set; }
    public List<UIPkmInBag> elvesList { get; private set; }

    /// <summary>
    /// The screen, made when there is none, shown.
    /// </summary>
    public static Panel_Fighting Open()
    {
        if (Instance == null)
            new GameObject("Panel_Fighting").AddComponent<Panel_Fighting>();
        Instance.gameObject.SetActive(true);
        return Instance;
    }

    void Awake()
    {
        Instance = this;
        if (selectPanel == null) selectPanel = Child(gameObject, "selectPanel");
        if (dieingTip == null) dieingTip = Child(gameObject, "dieingTip");
        if (labMessage == null) labMessage = Child(gameObject, "labMessage").AddComponent<UILabel>();
        pkmRoot = Child(gameObject, "pkms");
        dieingTip.SetActive(false);
        foreach (FSelectType t in Enum.GetValues(typeof(FSelectType)))
        {
            FSelectType type = t;
            GameObject btn = Child(selectPanel, "Btn_" + type);
            btn.AddComponent<UIButton>();
            UIEventListener.Get(btn).onClick = go => ClickSelectBtn(type);
            selectBtns[type] = btn;
            if (type != FSelectType.Runaway)
            {
                GameObject list = Child(selectPanel, "List_" + type);
                list.SetActive(false);
                lists[type] = list;
            }
        }
        skillList = new List<SkillData>();
        elvesList = new List<UIPkmInBag>();
        selectPanel.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        return go;
    }

    public GameObject GetSelectBtn(FSelectType type)
    {
        return selectBtns[type];
    }

    /// <summary>
    /// Entry i of a list (Fight: skills, Elves: creatures, Recover and Catch: items); null when
    /// there is none.
    /// </summary>
    public GameObject GetListItem(FSelectType type, int i)
    {
        GameObject list;
        if (!lists.TryGetValue(type, out list))
            return null;
        Transform t = list.transform.Find(type + "_" + i);
        return t == null ? null : t.gameObject;
    }

    public void ShowMessage(string text)
    {
        labMessage.text = text;
    }

    /// <summary>
    /// The last-resort warning a god monster shows before skill 1160.
    /// </summary>
    public void ShowDieingMessage()
    {
        dieingTip.SetActive(true);
    }

    public void ShowSelectPanel(bool show)
    {
        selectPanel.SetActive(show);
        if (show)
            ShowTab(currentTab);
        else
            dieingTip.SetActive(false);
    }

    /// <summary>
    /// enable: the button can be clicked; select: its list is the one shown.
    /// </summary>
    public void SetSelectBtnState(FSelectType type, bool enable, bool select)
    {
        selectBtns[type].GetComponent<UIButton>().isEnabled = enable;
        if (select && type != FSelectType.Runaway)
            ShowTab(type);
    }

    public bool IsSelectBtnEnabled(FSelectType type)
    {
        return selectBtns[type].GetComponent<UIButton>().isEnabled;
    }

    private void ShowTab(FSelectType type)
    {
        currentTab = type;
        foreach (var kv in lists)
            kv.Value.SetActive(kv.Key == type);
    }

    private void ClickSelectBtn(FSelectType type)
    {
        if (type == FSelectType.Runaway)
        {
            if (runawayClick != null)
                runawayClick();
            return;
        }
        ShowTab(type);
    }

    private void FillList(FSelectType type, int count, Action<int, GameObject> fill, Action<int> click)
    {
        GameObject list = lists[type];
        for (int i = list.transform.childCount - 1; i >= 0; i--)
        {
            // Taken off the list at once: Destroy only acts at the end of the frame.
            GameObject old = list.transform.GetChild(i).gameObject;
            old.SetActive(false);
            old.transform.SetParent(null);
            Destroy(old);
        }
        for (int i = 0; i < count; i++)
        {
            int index = i;
            GameObject go = Child(list, type + "_" + i);
            go.AddComponent<UIButton>();
            go.AddComponent<UILabel>();
            fill(i, go);
            UIEventListener.Get(go).onClick = g => click(index);
        }
    }

    public void UpdateSkillList(BattlePkm owner, List<SkillData> skills, List<int> enemyAttrs)
    {
        skillList = skills ?? new List<SkillData>();
        FillList(FSelectType.Fight, skillList.Count, (i, go) =>
        {
            SkillDataInDB db = skillList[i].GetDatabase();
            go.GetComponent<UILabel>().text = (db == null ? skillList[i].hashId.ToString() : db.GetName()) + " " + skillList[i].times + "/" + skillList[i].MaxTimes();
        }, i =>
        {
            if (skillClick == null)
                return;
            BattlePlayer enemy = MonoSingleton<BattleMgr>.Instance.GetCurrentPlayer(false);
            skillClick(skillList[i].hashId, false, enemy == null ? 0 : enemy.sceneIndex);
        });
    }

    public void UpdateElvesList(List<UIPkmInBag> icons, List<string> frames)
    {
        elvesList = icons ?? new List<UIPkmInBag>();
        for (int i = 0; i < elvesList.Count; i++)
            if (!elvesList[i].inBag)
                PkmIndex = elvesList[i].inBagIndex;
        FillList(FSelectType.Elves, elvesList.Count, (i, go) =>
        {
            UIPkmInBag p = elvesList[i];
            go.GetComponent<UILabel>().text = p.name + " " + Mathf.CeilToInt(p.health) + "/" + Mathf.CeilToInt(p.maxHealth);
            go.AddComponent<UISprite>().spriteName = frames != null && i < frames.Count ? frames[i] : string.Empty;
        }, i =>
        {
            if (elvesClick != null)
                elvesClick(elvesList[i].inBagIndex);
        });
    }

    public void UpdateRecoverList(List<ItemData> items, List<string> texts)
    {
        FillItemList(FSelectType.Recover, items, texts, id =>
        {
            if (recoverClick != null)
                recoverClick(id);
        });
    }

    public void UpdateCatchList(List<ItemData> items, List<string> texts)
    {
        FillItemList(FSelectType.Catch, items, texts, id =>
        {
            if (catchClick != null)
                catchClick(id);
        });
    }

    /// <summary>
    /// A list of bag items: each entry shows its text (the amount held when it has none); a click
    /// hands on the item id.
    /// </summary>
    private void FillItemList(FSelectType type, List<ItemData> items, List<string> texts, Action<int> click)
    {
        items = items ?? new List<ItemData>();
        FillList(type, items.Count, (i, go) =>
        {
            go.GetComponent<UILabel>().text = texts != null && i < texts.Count ? texts[i] : items[i].amount.ToString();
        }, i => click(items[i].hashId));
    }

    /// <summary>
    /// Shows a creature that came onto the field, in a view the player had cached or a new one.
    /// </summary>
    public void ShowPkm(BattlePlayer player, BattlePkm bp)
    {
        FightElvesControl view;
        if (!views.TryGetValue(bp, out view))
        {
            view = player == null ? null : player.PopCachePkm();
            if (view == null)
                view = Child(pkmRoot, "pkm").AddComponent<FightElvesControl>();
            views[bp] = view;
        }
        view.Bind(bp);
    }

    /// <summary>
    /// Hides a creature that left the field; its view goes back to the player's cache.
    /// </summary>
    public void HidePkm(BattlePlayer player, BattlePkm bp)
    {
        FightElvesControl view;
        if (!views.TryGetValue(bp, out view))
            return;
        views.Remove(bp);
        view.gameObject.SetActive(false);
        if (player != null)
            player.PushCachePkm(view);
    }

    public FightElvesControl GetPkmView(BattlePkm bp)
    {
        FightElvesControl view;
        return views.TryGetValue(bp, out view) ? view : null;
    }

    public void Refresh()
    {
        foreach (var kv in views)
            kv.Value.Refresh();
    }

    /// <summary>
    /// Closes the screen at the battle's end.
    /// </summary>
    public void DeletePanel()
    {
        skillClick = null;
        elvesClick = null;
        recoverClick = null;
        catchClick = null;
        runawayClick = null;
        views.Clear();
        PkmIndex = 0;
        if (Instance == this)
            Instance = null;
        Destroy(gameObject);
    }
}
