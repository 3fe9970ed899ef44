using UnityEngine;

/// <summary>
/// 出借精灵: the panel the swap screen goes back to when the player lends a creature.
/// </summary>
public class Panel_PokemonRent : MonoBehaviour
{
    public static Panel_PokemonRent Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
