using System.Collections;
using UnityEngine;

/// <summary>
/// The game's start. It sits in the boot scene beside GameUIControl, MapManager, RoleManager and
/// PlayerControl. Once their own Start has run (RoleManager reads its NPC tables there), it sets the
/// save and mission managers going, loads the newest save or starts a new game when there is none
/// (with its first creature, and the operation tutorial once the player is in), and puts the player
/// where the save says. Its serialized fields are the boot scene's (Resources/GameStart.json).
/// </summary>
public class GameStart : MonoBehaviour
{
    public PlayerType playerType;
    public string playerName = "";
    public string rivalName = "";
    /// <summary>The creature (an id of the creature table) that a new game begins with.</summary>
    public int firstPokemon;

    IEnumerator Start()
    {
        // The item registry: one Item under ItemManager for each row of the item table.
        GameObject items = new GameObject("ItemManager");
        Item.CreateAll(items.transform);
        items.AddComponent<ItemManager>();
        yield return null;
        DataManager.I.Init();
        // MissionManager hooks itself to MapManager, and a loaded save restores the missions' states.
        MissionManager.Instance.Init();
        MonoSingleton<BattleBuffMgr>.Instance.Init();
        bool newGame = !DataManager.I.HasData(0);
        if (!newGame)
        {
            DataManager.I.LoadData(0);
        }
        else
        {
            DataManager.I.SetDefaultData();
            DataManager.I.InitConfig(playerType, playerName, rivalName);
            DataManager.I.currData.pokemons.Add(PokemonData.Create(firstPokemon, 5));
        }
        // The gift reset of the loaded game runs once (ResetGift.Start, the next frame).
        gameObject.AddComponent<ResetGift>();
        // A new game, once the player stands in the start room, opens the operation tutorial: its
        // panel, then its opener, which runs it there and shows the first creature after it.
        TransferManager.Instance.EnterCurrData(newGame ? (System.Action)OpenTutorial : null);
        // The reward pop-up stays loaded: NPC gifts and menus reach it as Panel_GetAwards.Instance.
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, null);
    }

    void OpenTutorial()
    {
        LoadResourceManager.Instance.LoadObject("UIOperationTutorial.unity3d", "UIOperationTutorial", tutorial =>
        {
            GameUIControl.Instance.AddPanel(tutorial, false);
            LoadResourceManager.Instance.LoadObject("Open_Operation_tutorial.unity3d", "Open_Operation_tutorial", null);
        });
    }
}
