using UnityEngine;

/// <summary>
/// 出借精灵详情: the party creature chosen on the swap screen, with its name and level.
/// </summary>
public class Panel_PokemonRentDetails : MonoBehaviour
{
    public static Panel_PokemonRentDetails Instance { get; private set; }

    [SerializeField]
    private UILabel lab_name;
    [SerializeField]
    private UILabel lab_lv;

    /// <summary>The party slot shown.</summary>
    [HideInInspector]
    public int pkmIndex;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void ChangeShow(int index)
    {
        pkmIndex = index;
        PokemonData pd = DataManager.I.currData.pokemons[index];
        lab_name.text = pd.GetName();
        lab_lv.text = pd.lv.ToString();
    }
}
