using System.Collections;
using UnityEngine;

/// <summary>
/// The game's start. It sits in the boot scene beside GameUIControl, MapManager, RoleManager and
/// PlayerControl. Once their own Start has run (RoleManager reads its NPC tables there), it sets the
/// save and mission managers going, loads the newest save or starts a new game when there is none,
/// and puts the player where the save says.
/// </summary>
public class GameStart : MonoBehaviour
{
    public PlayerType playerType;
    public string playerName = "";
    public string rivalName = "";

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
        if (DataManager.I.HasData(0))
        {
            DataManager.I.LoadData(0);
        }
        else
        {
            DataManager.I.SetDefaultData();
            DataManager.I.InitConfig(playerType, playerName, rivalName);
        }
        // The gift reset of the loaded game runs once (ResetGift.Start, the next frame).
        gameObject.AddComponent<ResetGift>();
        TransferManager.Instance.EnterCurrData(null);
        // The reward pop-up stays loaded: NPC gifts and menus reach it as Panel_GetAwards.Instance.
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, null);
    }
}
