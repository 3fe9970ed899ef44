using System;

/// <summary>
/// One entry of an NPC's function menu: its id (a FunctionUIs value), name key and icon sprite.
/// </summary>
[Serializable]
public class FunctionUISettings
{
    public int hashId;
    public string nameKey;
    public string icon;
}
