/// <summary>
/// The functions an NPC's menu opens, by FunctionUISettings.hashId (UIDialogMenu casts the id).
/// </summary>
public enum FunctionUIs
{
    None = 0,
    /// <summary>宝可梦交换: on k10055 and k10061 only once missions 3024 and 3028 are done.</summary>
    RoleExchange = 6,
}
