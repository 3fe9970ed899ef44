/*
 * A menu for picking one party member to swap with the store entry held in UIStoreMenu.selected.
 * Opening loads the party icons under texture group 1020 and fills each row once they are loaded;
 * closing releases the rows and unloads that group. Accept swaps, clears the store selection and
 * refreshes the store menu, while Cancel only closes and refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UISelectMenu : UISingleton<UISelectMenu>
{
    public const int GroupId = 1020;

    [SerializeField]
    GameObject btnCancel;
    [SerializeField]
    GameObject btnAccept;

    [SerializeField]
    List<UISelectPkm> pkms;

    /// <summary>
    /// Index of the chosen row, where -1 means none; it is reset on every open and close.
    /// </summary>
    int selected = -1;

    public void OpenAndUpdatePanel()
    {
        selected = -1;

        GameData gd = DataManager.I.currData;

        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(gd.GetPokemonIconNames(), GroupId, () =>
        {
            // Rows are filled only after the icons finish loading, so pkms needs at least
            // MaxPokemonInBag entries.
            for (int i = 0; i < GameData.MaxPokemonInBag; i++)
            {
                pkms[i].UpdatePanel(gd.GetPokemon(i));
            }
        });

        root.SetActive(true);
    }

    public void ReleaseAndClose()
    {
        selected = -1;

        for (int i = 0, n = pkms.Count; i < n; i++)
        {
            pkms[i].Release();
        }

        if (ResourceMgr<Texture, TextureManager>.Instance != null)
        {
            ResourceMgr<Texture, TextureManager>.Instance.UnLoad(GroupId);
        }

        root.SetActive(false);
    }

    public void ClickPkm(UISelectPkm ui)
    {
        // Clicking the chosen row again does nothing; otherwise the old highlight is cleared
        // before the new one is set.
        int index = pkms.IndexOf(ui);
        if (selected == index)
        {
            return;
        }
        if (selected >= 0)
        {
            pkms[selected].SetSelectState(false);
        }
        selected = index;
        pkms[selected].SetSelectState(true);
    }

    void ClickBtnCancel(GameObject ui)
    {
        ReleaseAndClose();
        UISingleton<UIStoreMenu>.Instance.UpdatePanel();
    }

    void ClickbtnAccept(GameObject ui)
    {
        // With no row chosen, Accept does nothing and the menu stays open.
        if (selected < 0)
        {
            return;
        }
        GameData gd = DataManager.I.currData;
        // The store index is looked up from the store menu's selected entry, which is cleared only
        // after the swap and close.
        gd.SwapPokemonFromStore(selected, gd.store.IndexOf(UIStoreMenu.selected));
        ReleaseAndClose();
        UIStoreMenu.selected = null;
        UISingleton<UIStoreMenu>.Instance.UpdatePanel();
    }

    void Awake()
    {
        UIEventListener.Get(btnCancel).onClick = ClickBtnCancel;
        UIEventListener.Get(btnAccept).onClick = ClickbtnAccept;

    }
}
