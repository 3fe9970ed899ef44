/*
 * Holds the selected creature in static state and draws its total ability, struggling and
 * individual values with caps, recommended-stat marker, icon and temper text. SetCurrent stores
 * the creature and its recommended index, and UpdatePanel draws from them. Each of the six stat
 * buttons records selected, checks the individual cap (IndividualMax plus celeMaxSize) and then
 * opens UIAbilityUp, a warning box or UIBuyPanel depending on fruit ownership. The back and temper
 * paths may load another panel, then Release references and delete this one. UseCeleStone raises
 * the cap extension by one, up to 30.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAbilityMenu : UISingleton<UIAbilityMenu>
{
    public const int TextureGroupId = 201;
    public const int BuyFruitNum = 10;
    public const int PayForFruit = 5;

    /// <summary>
    /// Cached fruit id; zero or below means it has not been looked up yet.
    /// </summary>
    static int fruitId;
    static int recommendIndex;

    /// <summary>
    /// Index of the last stat button pressed; UIAbilityResult uses it to pick its title keys.
    /// </summary>
    public static int selected
    {
        get;
        private set;
    }

    public static PokemonData current
    {
        get;
        private set;
    }
    public static int abilityFruitId
    {
        get
        {
            // Uses the first AbilityFruit item returned by ItemManager.
            if (fruitId <= 0)
            {
                // The lookup repeats on each read until a positive id is cached.
                var list = MonoSingleton<ItemManager>.Instance.GetItems<AbilityFruit>();
                if (list[0] != null)
                     fruitId = list[0].database.hashId;
            }
            return fruitId;
        }
    }

    public UITexture texIcon;

    [SerializeField]
    private GameObject buyTips;
    [SerializeField]
    private GameObject btnCancel;
    [SerializeField]
    private GameObject btnAccept;
    [SerializeField]
    private UILabel labTemper;
    [SerializeField]
    private UILabel lab_Temper_tuijian;
    [SerializeField]
    private GameObject btnBack;
    [SerializeField]
    private GameObject btnTemper;
    [SerializeField]
    private UILabel[] lab0 = new UILabel[6];
    [SerializeField]
    private UILabel[] lab1 = new UILabel[6];
    [SerializeField]
    private UILabel[] lab2 = new UILabel[6];
    [SerializeField]
    private GameObject[] lab3 = new GameObject[6];
    [SerializeField]
    private List<GameObject> btns = new List<GameObject>();

    /// <summary>
    /// Each call replaces both handlers, so only the latest callbacks run; null callbacks are
    /// ignored, and the handlers do not hide buyTips themselves.
    /// </summary>
    private void OpenBuyTips(System.Action cancel, System.Action accept)
    {
        UIEventListener.Get(btnCancel).onClick = (go) =>
        {
            if (cancel != null) cancel();
        };
        UIEventListener.Get(btnAccept).onClick = (go) =>
        {
            if (accept != null) accept();
        };
        buyTips.SetActive(true);
    }

    public static void SetCurrent(PokemonData pd)
    {
        current = pd;
        // Reset before the checks, so a null creature or missing database entry leaves the marker
        // on index 0.
        recommendIndex = 0;

        if (current == null)
            return;
        PokemonDataInDB d = current.GetDatabase();
        if (d == null)
            return;
        recommendIndex = d.GetRecommendAbIndex();
    }

    public void UpdatePanel()
    {
        if (current == null)
        {
            Debug.LogWarning("[Error] current == null");
            return;
        }
        var pa = current.GetAbility();
        lab0[0].text = pa.health.ToString();
        lab0[1].text = pa.attack.ToString();
        lab0[2].text = pa.defence.ToString();
        lab0[3].text = pa.specificAttack.ToString();
        lab0[4].text = pa.specificDefence.ToString();
        lab0[5].text = pa.speed.ToString();

        pa = current.struggling;
        lab1[0].text = pa.health.ToString();
        lab1[1].text = pa.attack.ToString();
        lab1[2].text = pa.defence.ToString();
        lab1[3].text = pa.specificAttack.ToString();
        lab1[4].text = pa.specificDefence.ToString();
        lab1[5].text = pa.speed.ToString();

        pa = current.individual;
        // The shown cap includes the cele extension; individual labels read "value/cap".
        int cap = PokemonAbility.IndividualMax + pa.celeMaxSize;
        lab2[0].text = pa.health + "/" + cap;
        lab2[1].text = pa.attack + "/" + cap;
        lab2[2].text = pa.defence + "/" + cap;
        lab2[3].text = pa.specificAttack + "/" + cap;
        lab2[4].text = pa.specificDefence + "/" + cap;
        lab2[5].text = pa.speed + "/" + cap;

        // Hides all six markers and shows one, so recommendIndex must be 0 to 5.
        for (int i =0; i < 6; i++)
            lab3[i].SetActive(false);
        lab3[recommendIndex].SetActive(true);

        TextureManager tm = ResourceMgr<Texture, TextureManager>.Instance;
        if (tm != null && current.GetDatabase() != null)
        {
            string key = current.GetDatabase().icon;
            // A cached texture is used at once; otherwise it loads asynchronously and is assigned
            // in the callback.
            if (tm.Has(key, TextureGroupId))
                texIcon.mainTexture = tm.Get(key, TextureGroupId);
            else
                tm.LoadUncompressed(key, TextureGroupId, (tex) =>
                {
                    texIcon.mainTexture = tex;
                });
        }
        else
        {
            texIcon.mainTexture = null;
        }

        labTemper.text = current.GetTemperName() + "(" + current.GetTemperDesc() + ")";
        lab_Temper_tuijian.text = current.GetRecommendTemperName() + "(" + current.GetRecommendTemperDesc() + ")";
    }

    void ClickBtnTemper(GameObject go)
    {
        GameData data = DataManager.I.currData;
        // Without temper items, the confirmation box offers the mall instead of opening the temper
        // block.
        if (data.HasTemperItems())
        {
            MonoSingleton<UITemperBlock>.Instance.Open();
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(
                Localization.Get("k8061"),
                Localization.Get("k8062"),
                Localization.Get("k8007"),
                () =>
            {
                UISingleton<Panel_Money>.Instance.Show(true, 0);
                // The mall panel loads first; only in its callback is this panel released and
                // deleted.
                GameUIControl.Instance.LoadUINP(GameUIType.panel_Mall, (ui) =>
                {
                    Panel_Mall.Instance.Show(Mall.GroupType.Boutique);
                    //清楚内存
                    Release();
                    GameUIControl.Instance.DeletePanel(this.gameObject);
                });
            }
            );
        }
    }

    void ClickBtnBack(GameObject go)
    {
        // When the flag is set, it is cleared and the panel is deleted without loading the details
        // panel.
        if (DataManager.I.currData.isUseCeleStone)
        {
            DataManager.I.currData.isUseCeleStone = false;
            GameUIControl.Instance.DeletePanel(this.gameObject);
        }
        else
        {
            GameUIControl.Instance.LoadUINP(GameUIType.Panel_Details, (gu) =>
            {
                Release();
                GameUIControl.Instance.DeletePanel(this.gameObject);
            });
        }
    }
    void ClickBtnAddAbility(GameObject go)
    {
        GameData data = DataManager.I.currData;
        bool canbuy = true;
        // Position in btns is the stat index; any other value logs a warning and returns.
        selected = btns.IndexOf(go);
        switch (selected)
        {
            case 0:
                // A stat at or above IndividualMax plus celeMaxSize cannot be raised further.
                if (current.individual.health >= PokemonAbility.IndividualMax + current.individual.celeMaxSize)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                    canbuy = false;
                }
                break;
            case 1:
                if (current.individual.attack >= PokemonAbility.IndividualMax + current.individual.celeMaxSize)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                    canbuy = false;
                }
                break;
            case 2:
                if (current.individual.defence >= PokemonAbility.IndividualMax + current.individual.celeMaxSize)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                    canbuy = false;
                }
                break;
            case 3:
                if (current.individual.specificAttack >= PokemonAbility.IndividualMax + current.individual.celeMaxSize)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                    canbuy = false;
                }
                break;
            case 4:
                if (current.individual.specificDefence >= PokemonAbility.IndividualMax + current.individual.celeMaxSize)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                    canbuy = false;
                }

                break;
            case 5:
                if (current.individual.speed >= PokemonAbility.IndividualMax + current.individual.celeMaxSize)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                    canbuy = false;
                }
                break;
            default:
                Debug.LogWarning("[Error] 233, selected = " + selected);
                return;
        }
        // Owning fruit opens UIAbilityUp, or a box naming the cap when the stat is full; without
        // fruit the buy panel opens only if there is room, otherwise only the earlier tip shows.
        if (data.HasItem(abilityFruitId))
        {
            if (canbuy) MonoSingleton<UIAbilityUp>.Instance.Open();
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(
                    string.Format(Localization.Get("k1853"), PokemonAbility.IndividualMax + current.individual.celeMaxSize), null
                );
            }
        }
        else
        {
            if (canbuy)
            {
                UIBuyPanel.Instance.Show(selected);
            }
        }
    }

    private  void Awake()
    {
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
        UIEventListener.Get(btnTemper).onClick = ClickBtnTemper;
        // The order of btns fixes which stat each button raises.
        for (int i = 0, cnt = btns.Count; i < cnt; i++)
        {
            UIEventListener.Get(btns[i]).onClick = ClickBtnAddAbility;
        }
    }
    /// <summary>
    /// Clearing the static current makes a later UpdatePanel log a warning and return; the shared
    /// texture group is also unloaded.
    /// </summary>
    void Release()
    {
        labTemper = null;
        btnBack = null;
        btnTemper = null;
        lab0 = null;
        lab1 = null;
        lab2 = null;
        if (btns != null)
        {
            btns.Clear();
            btns = null;
        }
        texIcon.mainTexture = null;

        current = null;

        if (ResourceMgr<Texture, TextureManager>.Instance != null)
            ResourceMgr<Texture, TextureManager>.Instance.UnLoad(TextureGroupId);
    }
    void OnDestroy()
    {
        // Clears the singleton reference before releasing.
        _instance = null;
        Release();
    }

    public void UseCeleStone(int index)
    {
        PokemonAbility pa = current.individual;
        // The extension is clamped at 30; going from 29 to 30 shows the message with IndividualMax
        // plus 30, and at 30 only the other tip appears.
        if (pa.celeMaxSize >= 30)
        {
            pa.celeMaxSize = 30;
            Panel_GetAwards.Instance.ShowUITipsPanel(Localization.Get("k1854"));
        }
        else
        {
            pa.celeMaxSize++;
            Panel_Backpack.Instance.Refresh(1);
            // The name comes from pokemons[index], while the cap raised is the one on current.
            Panel_GetAwards.Instance.ShowUITipsPanel(string.Format(Localization.Get("k1852"),
                DataManager.I.currData.pokemons[index].GetDatabase().GetName(), PokemonAbility.IndividualMax + pa.celeMaxSize));
        }
    }

}
