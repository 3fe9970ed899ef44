using UnityEngine;

/// <summary>
/// A party creature's details page: its name and level, with its held item (Panel_Equip) and its
/// exclusive gear (Panel_EquipmentList) as parts of the page.
/// </summary>
public class Panel_Details : MonoBehaviour
{
    public const int EquipIconGroup = 502;

    public static Panel_Details Instance { get; private set; }

    [SerializeField] private UILabel labName;
    [SerializeField] private UILabel labLv;
    [SerializeField] private Panel_Equip equip;
    [SerializeField] private Panel_EquipmentList equipmentList;

    private int currPage;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ChangeShow();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The party slot shown.
    /// </summary>
    public int ReturnCurrPage()
    {
        return currPage;
    }

    /// <summary>
    /// Shows the current page's creature again (after its skills or gear changed).
    /// </summary>
    public void ChangeShow()
    {
        PokemonData pd = DataManager.I.currData.GetPokemon(currPage);
        if (pd == null)
        {
            return;
        }
        labName.text = pd.GetName();
        labLv.text = pd.lv.ToString();
        equip.ShowEquipIcon(pd, Panel_Equip.ItemIconGroup);
        equipmentList.ShowEquipIcon(pd, EquipIconGroup);
    }
}
