/// <summary>
/// The game's panels. A panel's prefab and its bundle are named after its value.
/// </summary>
public enum GameUIType
{
    Backpack_SelectPanel,
    Panel_Backpack,
    Panel_Details,
    Panel_ExclusiveEquipment,
    Panel_FriendSys,
    Panel_GetAwards,
    Panel_GetCeleMonsterData,
    Panel_GetNewSkill,
    Panel_GetPokemon,
    Panel_LevelUp,
    Panel_NetVerSaveOrLoad,
    Panel_Neting,
    Panel_OtherPlayerPkmInfomation,
    Panel_PokemonRentDetails,
    Panel_PokemonRentOtherPlayerToChangePkm,
    Panel_SuperEvolution,
    Panel_SystemSetting,
    Panel_WindCityPlay,
    panel_Mall,
    pnl_bubbing_dialog,
    pnl_timespace,
    pnl_timespace_layer,
    Panel_SendToAddFriendMessage,
}
