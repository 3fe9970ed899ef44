/// <summary>
/// A map area: one tile map (scene) that holds several game areas.
/// </summary>
public enum MapAreaType
{
    None = 0,
    TM_Wood,
    TM_Fire,
    TM_Fighting,
    TM_Machinery,
    TM_Pasai,
    TM_Soil,
    TM_weizi,
    TM_Thunder,
    TM_Wind,
    TM_Water,
}
