using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The creature box: one cell (UIStoreItem) a stored creature, showing its icon; a click selects
/// it, and UISelectMenu swaps the selected one into the party.
/// </summary>
public class UIStoreMenu : UISingleton<UIStoreMenu>
{
    public static PokemonData selected;

    [SerializeField]
    private GameObject grid;
    [SerializeField]
    private UIStoreItem cellPrefab;

    private readonly List<UIStoreItem> cells = new List<UIStoreItem>();

    public void UpdatePanel()
    {
        List<PokemonData> store = DataManager.I.currData.store;
        while (cells.Count < store.Count)
        {
            cells.Add(NGUITools.AddChild(grid, cellPrefab.gameObject).GetComponent<UIStoreItem>());
        }
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].gameObject.SetActive(i < store.Count);
            if (i < store.Count)
            {
                PokemonDataInDB db = store[i].GetDatabase();
                cells[i].SetIcon(db == null ? string.Empty : db.icon);
                cells[i].SetSelected(store[i] == selected);
            }
        }
    }

    public void ClickItem(UIStoreItem item)
    {
        int index = cells.IndexOf(item);
        selected = index < 0 ? null : DataManager.I.currData.store[index];
        UpdatePanel();
    }
}
