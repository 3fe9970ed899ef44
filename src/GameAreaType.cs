/// <summary>
/// A game area: one region of a map area (town, house floor, field, cave). The name reads
/// map_kind+number_house+number_level+number (WO_T1_H4_L2: wood map, town 1, house 4, floor 2).
/// Saves, the farm table and area events hold the numbers, so each member keeps its own. The fire
/// town's houses where the main line's 2046-2048 are played have the numbers that
/// Mission_M_21_1/2/3 cast (2 the fire map, then the house).
/// </summary>
public enum GameAreaType
{
    None = 0,
    WO_T1 = 1,
    WO_T1_H4_L1 = 2,
    WO_T1_H4_L2 = 3,
    WO_T2_H4_L1 = 4,
    WO_T3_H2_L1 = 5,
    WO_F2_A1 = 6,
    FT_T1 = 7,
    FT_T1_H3_L1 = 8,
    FT_T1_H4_L1 = 9,
    FI_T1 = 10,
    FI_T1_H9_L1 = 11,
    FI_T2 = 12,
    MA_T1 = 13,
    MA_T1_H1_L1 = 14,
    MA_T1_H2_L1 = 15,
    MA_T1_H5_L1 = 16,
    MA_T1_H8_L1 = 17,
    TH_T1 = 18,
    TH_T1_H1_L1 = 19,
    TH_T1_H2_L1 = 20,
    WA_T1_H4_L1 = 21,
    WI_T1 = 22,
    WI_T2 = 23,
    WI_T2_H5_L1 = 24,
    WI_F1_A1 = 25,
    SO_T1_H7_L1 = 26,
    SO_F1_A1 = 27,
    PS_F1_A1 = 28,
    PS_F3_A1 = 29,
    CH_F2_A1 = 30,
    WZ_F1_A1 = 31,
    FI_T1_H3_L1 = 203,
    FI_T1_H7_L1 = 207,
    FI_T1_H9_L2 = 209,
}
