/// <summary>
/// A game area: one region of a map area (town, house floor, field, cave). The name reads
/// map_kind+number_house+number_level+number (WO_T1_H4_L2: wood map, town 1, house 4, floor 2).
/// </summary>
public enum GameAreaType
{
    None = 0,
    WO_T1,
    WO_T1_H4_L1,
    WO_T1_H4_L2,
    WO_T2_H4_L1,
    WO_T3_H2_L1,
    WO_F2_A1,
    FT_T1,
    FT_T1_H3_L1,
    FT_T1_H4_L1,
    FI_T1,
    FI_T1_H9_L1,
    FI_T2,
    MA_T1,
    MA_T1_H1_L1,
    MA_T1_H2_L1,
    MA_T1_H5_L1,
    MA_T1_H8_L1,
    TH_T1,
    TH_T1_H1_L1,
    TH_T1_H2_L1,
    WA_T1_H4_L1,
    WI_T1,
    WI_T2,
    WI_T2_H5_L1,
    WI_F1_A1,
    SO_T1_H7_L1,
    SO_F1_A1,
    PS_F1_A1,
    PS_F3_A1,
    CH_F2_A1,
    WZ_F1_A1,
}
