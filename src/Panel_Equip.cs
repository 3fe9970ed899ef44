/*
 * Drives the held-item screen for the creature open on the details page, and re-reads that
 * creature's index from Panel_Details on each button click. ClickEquipBtn either offers a trip to
 * the mall when the bag holds no equipment, opens a small panel for an item the creature already
 * holds, or opens the list built by UpdateEquipPanel. That list expands bag stacks into one entry
 * per unit, drops units held by party or stored creatures through GetEquipedData, adds a row per
 * remaining unit and loads icons, which fills rowItemIds. The back button runs ReleaseEquipItem
 * and destroys the rows, so each opening starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class Panel_Equip : MonoBehaviour
{

    #region SerializeField

    [SerializeField]
    private GameObject equiplist;
    [SerializeField]
    private GameObject equipback_btn;
    [SerializeField]
    private GameObject[] equipbtn;
    public UITexture haveequipicon;
    [SerializeField]
    private UILabel nowequipdes;
    [SerializeField]
    private GameObject noequipicon;
    [SerializeField]
    private GameObject equip_prefab;
    [SerializeField]
    private UIScrollView equip_sv;
    [SerializeField]
    private UITable equip_table;
    [SerializeField]
    private GameObject nowequippanel;
    [SerializeField]
    private GameObject nowequip_unload;
    [SerializeField]
    private GameObject nowequip_cancel;
    [SerializeField]
    private UITexture nowequip_icon;
    [SerializeField]
    private UILabel nowequip_name;
    #endregion

    /// <summary>
    /// rows and rowItems share one index per listed unit, and ClickEquipBtnUse finds a clicked row
    /// by its position in rows; rowItemIds gets one entry per unit with a positive hashId, once the
    /// icons have loaded.
    /// </summary>
    List<UIEquipItem> rows = new List<UIEquipItem>();
    List<int> rowItemIds = new List<int>();
    /// <summary>
    /// Index into rows of the last clicked row, or -1 before any click.
    /// </summary>
    int selected = -1;
    public const int ItemIconGroup = 501;

    List<ItemData> allEquip = new List<ItemData>();
    List<ItemData> equipInBag = new List<ItemData>();
    List<ItemData> rowItems = new List<ItemData>();
    List<ItemData> equList = new List<ItemData>();
    List<PokemonData> pokemondata;
    PokemonData pmdata;
    /// <summary>
    /// Index into rows of the row last equipped in this listing, used to reset that row when
    /// another unit replaces it; -1 until a row is equipped.
    /// </summary>
    int logEquipIndex = -1;
    List<string> pokemonname = new List<string>();
    List<int> pokemonindex = new List<int>();
    /// <summary>
    /// pokemonname, pokemonindex and pokemongrouptype are appended to for each held unit
    /// GetEquipedData finds, with group 0 for a party index and 1 for a storage index;
    /// ReleaseEquipItem empties them.
    /// </summary>
    List<int> pokemongrouptype = new List<int>();

    AudioManager audioMgr;

    /// <summary>
    /// Static, so every instance shares the details page index last read.
    /// </summary>
    static int currpage = -1;
    public static Panel_Equip Instance { get; set; }

    void Start()
    {
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
        pokemondata = DataManager.I.currData.GetPokemons();
        currpage = Panel_Details.Instance.ReturnCurrPage();
        // Each handler below reads the list and page again, so pmdata follows whatever page the
        // details panel shows at the moment of the click.
        pmdata = pokemondata[currpage];


        UIEventListener.Get(nowequip_unload).onClick = (GameObject go) =>
        {
            audioMgr.PlaySound(SoundType.RemoveEuquip);
            pokemondata = DataManager.I.currData.GetPokemons();
            currpage = Panel_Details.Instance.ReturnCurrPage();
            pmdata = pokemondata[currpage];
            pmdata.UnEquipItem();
            nowequippanel.SetActive(false);
            // ShowEquipIcon redraws the slot from the creature's state after the unequip.
            ShowEquipIcon(pmdata, ItemIconGroup);
        };

        UIEventListener.Get(nowequip_cancel).onClick = (GameObject go) =>
        {
            audioMgr.PlaySound(SoundType.Click);
            nowequippanel.SetActive(false);
        };

        UIEventListener.Get(equipback_btn).onClick = (GameObject go) =>
        {
            audioMgr.PlaySound(SoundType.Click);
            equiplist.SetActive(false);
            // ReleaseEquipItem must run before the next UpdateEquipPanel, which appends to rows,
            // allEquip and rowItems without clearing them; DestroyTableChild then removes the row
            // objects themselves.
            ReleaseEquipItem();
            DestroyTableChild(equip_table);
            ShowEquipIcon(pmdata, ItemIconGroup);
        };

        UIEventListener.Get(equipbtn[0]).onClick = ClickEquipBtn;

        UIEventListener.Get(equipbtn[1]).onClick = ClickEquipBtn;

    }

    public void UpdateEquipPanel()
    {
        equipInBag = DataManager.I.currData.GetItems(ItemType.Equipment);
        // Example: a stack of A with amount 2 and B with amount 1 gives allEquip A, A, B, the same
        // ItemData once per unit; if a party creature is A's equip target, GetEquipedData removes
        // one A and two rows remain.
        for (int i = 0, imax = equipInBag.Count; i < imax; i++)
        {
            for (int j = 0, jmax = equipInBag[i].amount; j < jmax; j++)
            {
                allEquip.Add(equipInBag[i]);
            }
        }
        // Party creatures come first, then stored ones; GetEquipedData removes matched creatures
        // from this new list only, so the party and storage lists keep them.
        List<PokemonData> partyAndStored = new List<PokemonData>();
        List<PokemonData> stored = DataManager.I.currData.GetStore();
        for (int i = 0, imax = pokemondata.Count; i < imax; i++)
        {
            partyAndStored.Add(pokemondata[i]);
        }
        for (int j = 0, jmax = stored.Count; j < jmax; j++)
        {
            partyAndStored.Add(stored[j]);
        }
        GetEquipedData(allEquip, partyAndStored, stored);
        for (int k = 0, kmax = allEquip.Count; k < kmax; k++)
        {
            // Rows are built after equipped items are removed, so row k matches allEquip[k] and
            // rowItems[k].
            rows.Add(NGUITools.AddChild(equip_table.gameObject, equip_prefab).GetComponent<UIEquipItem>());
            UIEquipItem row = rows[k].GetComponent<UIEquipItem>();
            UIEventListener.Get(row.equip).onClick = ClickEquipBtnUse;
            UIEventListener.Get(row.unload).onClick = ClickEquipBtnUnload;
            row.equipname.text = allEquip[k].Get().GetName();
            row.equipdescript.text = allEquip[k].Get().GetDesc();
            row.equip.SetActive(true);
            row.unload.SetActive(false);
            // Every row starts unequipped with group -1, so ClickEquipBtnUnload on it unequips no
            // creature.
            row.pokemonindex = -1;
            row.equippokemonname.text = null;
            row.groupType = -1;
            rowItems.Add(allEquip[k]);
        }
        equip_table.Reposition();
        equip_sv.ResetPosition();
        // rowItemIds is filled only in the load callback. Until the icons arrive,
        // ClickEquipBtnUse has no ids to read and a click on a row does nothing.
        LoadIcon(rowItems);
    }

    void ClickEquipBtnUse(GameObject go)
    {
        // The clicked object is the row's equip button, so its parent carries the UIEquipItem.
        UIEquipItem equipItem = go.transform.parent.GetComponent<UIEquipItem>();
        selected = rows.IndexOf(equipItem);
        // Until the icon load finishes, rowItemIds is empty; the range check turns such a click
        // into itemId 0, which skips the branch.
        int itemId = selected < rowItemIds.Count ? rowItemIds[selected] : 0;
        if (itemId > 0)
        {
            // A creature holding nothing gets the clicked unit equipped directly, and the row is
            // remembered in logEquipIndex.
            if (!pmdata.HasEquipItem())
            {
                equipItem.equippokemonname.text = string.Format(Localization.Get ("k6082"), pmdata.GetDatabase().GetName());
                // The owner is recorded as party index currpage with group 0, which
                // ClickEquipBtnUnload uses to find the creature.
                equipItem.pokemonindex = currpage;
                equipItem.groupType = 0;
                equipItem.equip.SetActive(false);
                equipItem.unload.SetActive(true);
                pmdata.EquipItem(rowItems[selected]);
                logEquipIndex = selected;
                audioMgr.PlaySound(SoundType.PutOnEuqip);
            }
            else
            {
                // The creature already holds an item: take it off, give the row in logEquipIndex
                // its unequipped look again, then equip the clicked unit the same way as above.
                pmdata.UnEquipItem();
                rows[logEquipIndex].equippokemonname.text = null;
                rows[logEquipIndex].equip.SetActive(true);
                rows[logEquipIndex].unload.SetActive(false);
                logEquipIndex = selected;
                equipItem.equippokemonname.text = string.Format(Localization.Get ("k6082"), pmdata.GetDatabase().GetName());
                equipItem.pokemonindex = currpage;
                equipItem.groupType = 0;
                equipItem.equip.SetActive(false);
                equipItem.unload.SetActive(true);
                pmdata.EquipItem(rowItems[selected]);
                audioMgr.PlaySound(SoundType.PutOnEuqip);
            }
        }
        equip_table.Reposition();
    }

    void ClickEquipBtnUnload(GameObject go)
    {
        audioMgr.PlaySound(SoundType.RemoveEuquip);
        UIEquipItem equipItem = go.GetComponentInParent<UIEquipItem>();
        List<PokemonData> stored = DataManager.I.currData.GetStore();
        int pmIndex = equipItem.pokemonindex;

        // Group 0 indexes the party list and group 1 the storage list; a row with group -1
        // unequips nobody but still gets its buttons reset below.
        if (equipItem.groupType == 0)
        {
            pokemondata[pmIndex].UnEquipItem();
        }
        if (equipItem.groupType == 1)
        {
            stored[pmIndex].UnEquipItem();
        }

        equipItem.equippokemonname.text = null;
        equipItem.equip.SetActive(true);
        equipItem.unload.SetActive(false);
    }

    public void ShowEquipIcon(PokemonData _pmdata, int _itemicongroup)
    {
        // Shows the held item's icon and description, or the empty-slot icon when nothing is held.
        if (_pmdata.HasEquipItem())
        {
            noequipicon.SetActive(false);
            haveequipicon.gameObject.SetActive(true);
            string icon = _pmdata.GetEquipItem().database.icon;

            nowequipdes.text = _pmdata.GetEquipItem().GetDesc();

            ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(icon, _itemicongroup, (Texture tex) =>
            {
                haveequipicon.mainTexture = tex;
                // The texture group is unloaded right after its texture is assigned to the widget.
                ResourceMgr<Texture, TextureManager>.Instance.UnLoad(_itemicongroup);
            });
        }
        else
        {
            haveequipicon.gameObject.SetActive(false);
            noequipicon.SetActive(true);
        }
    }

    public void ShowNowEquipPanelInfo()
    {
        // Copies the texture ShowEquipIcon loaded, so that call must have run for this creature
        // first.
        nowequip_icon.mainTexture = haveequipicon.mainTexture;
        nowequip_name.text = pmdata.GetEquipItem().GetName();
    }

    void ClickEquipBtn(GameObject go)
    {
        audioMgr.PlaySound(SoundType.Click);
        List<ItemData> listData = DataManager.I.currData.GetItems(ItemType.Equipment);
        pokemondata = DataManager.I.currData.GetPokemons();
        currpage = Panel_Details.Instance.ReturnCurrPage();
        pmdata = pokemondata[currpage];
        // Only the number of equipment stacks in the bag decides between the mall offer and the
        // creature's own state.
        if (listData.Count > 0)
        {
            // A creature already holding an item gets the small panel with unload and cancel
            // instead of the list.
            if (pmdata.HasEquipItem ())
            {
                nowequippanel.SetActive (true);
                ShowNowEquipPanelInfo ();
            }
            else
            {
                equiplist.SetActive (true);
                UpdateEquipPanel ();
            }
        }
        else
        {
            // On accept, the callback shows the money bar, loads the mall panel, deletes this
            // panel and opens the mall on the Boutique group; null is passed for the other
            // callback.
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6083"), Localization.Get("k8062"), Localization.Get("k8007"), () =>
            {
                UISingleton<Panel_Money>.Instance.Show (true, 0.0f);
                GameUIControl.Instance.LoadUIToPoolNP (GameUIType.panel_Mall, (GameObject gu) => {
                    GameUIControl.Instance.DeletePanel (gameObject);
                    Panel_Mall.Instance.Show (Mall.GroupType.Boutique, true);
                });
            }, null);
        }
    }

    public void ReleaseEquipItem()
    {
        // Each row releases its own resources before the shared icon group is unloaded and every
        // list is emptied.
        for (int i = 0, imax = rows.Count; i < imax; i++)
        {
            rows[i].Release();
        }
        ResourceMgr<Texture, TextureManager>.Instance.UnLoad(ItemIconGroup);
        equipInBag.Clear();
        rowItems.Clear();
        rows.Clear();
        rowItemIds.Clear();
        allEquip.Clear();
        equList.Clear();
        pokemonname.Clear();
        pokemonindex.Clear();
        pokemongrouptype.Clear();
    }

    void LoadIcon(List<ItemData> items)
    {
        List<string> iconNames = new List<string>();
        for (int i = 0, imax = items.Count; i < imax; i++)
        {
            iconNames.Add(items[i].Get().database.icon);
        }
        // The callback runs once the icon group is loaded; only then do rows get their ids and
        // rowItemIds fill.
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(iconNames, ItemIconGroup, () =>
        {
            int hashid = 0;
            for (int i = 0, imax = items.Count; i < imax; i++)
            {
                hashid = i < items.Count ? items[i].hashId : -1;
                // Only positive ids enter rowItemIds; a zero id logs a warning, and the row is
                // still updated with it.
                if (hashid > 0)
                {
                    rowItemIds.Add(items[i].hashId);
                }
                else if (hashid == 0)
                {
                    Debug.LogWarning("[Error] item id = 0");
                }
                rows[i].UpdatePanel(hashid);
            }
        });
    }

    public void DestroyTableChild(UITable table)
    {
        // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid
        // for the whole loop.
        for (int i = 0, imax = table.transform.childCount; i < imax; i++)
        {
            GameObject child = table.transform.GetChild(i).gameObject;
            Destroy(child);
        }
    }

    private void GetEquipedData(List<ItemData> allequip, List<PokemonData> pokedata, List<PokemonData> pkdata_in_store)
    {
        // A match is a creature that holds an item and is this entry's equip target.
        for (int i = 0; i < allequip.Count; i++)
        {
            for (int j = 0; j < pokedata.Count; j++)
            {
                if (pokedata[j].HasEquipItem() && pokedata[j] == allequip[i].GetEquipTarget())
                {
                    equList.Add(allEquip[i]);
                    // allequip and allEquip are the same list when called from UpdateEquipPanel,
                    // so this removal also shrinks the list being scanned. After each match, the
                    // scan restarts through recursion on the shortened lists and this pass ends.
                    allEquip.Remove(allEquip[i]);
                    pokemonname.Add(pokedata[j].GetDatabase().GetName());
                    // The creature is looked up in both the party and storage lists, and an index
                    // with its group is added for each list it is found in.
                    int partyIndex = pokemondata.IndexOf(pokedata[j]);
                    int storeIndex = pkdata_in_store.IndexOf(pokedata[j]);
                    if (partyIndex >= 0)
                    {
                        pokemonindex.Add(partyIndex);
                        pokemongrouptype.Add(0);
                    }
                    if (storeIndex >= 0)
                    {
                        pokemonindex.Add(storeIndex);
                        pokemongrouptype.Add(1);
                    }
                    // Removing the matched creature keeps it from matching again, so each pass
                    // pairs a new creature and the recursion is at most as deep as the number of
                    // creatures.
                    pokedata.Remove(pokedata[j]);
                    GetEquipedData(allequip, pokedata, pkdata_in_store);
                    return;
                }
            }

        }
    }

}
