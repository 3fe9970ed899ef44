/*
 * Names the positions 0 to 9 of the fields of ExclusiveEquipmentPropertyData, in the same order as
 * its declared fields, from ver through property_5.
 */
using UnityEngine;

public class ExclusiveEquipmentPropertyProperties
{
    /*   0  */ public const int ver = 0;
    /*   1  */ public const int hashId = 1;
    /*   2  */ public const int itemId = 2;
    /*   3  */ public const int pkmName = 3;
    /*   4  */ public const int property_des = 4;
    /*   5  */ public const int property_1 = 5;
    /*   6  */ public const int property_2 = 6;
    /*   7  */ public const int property_3 = 7;
    /*   8  */ public const int property_4 = 8;
    /*   9  */ public const int property_5 = 9;
}
