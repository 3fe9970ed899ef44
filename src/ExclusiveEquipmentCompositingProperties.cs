/*
 * Names the ordinal positions 0 to 17 of the fields in an exclusive-equipment compositing record
 * as integer constants: version, hash id, item and pkm id and name, then four material id, name
 * and count triples suffixed 1_2 through 4_5. Each triple is consecutive, so material group n
 * starts at 6 + 3 * (n - 1), giving 6, 9, 12 and 15.
 */
using UnityEngine;

public class ExclusiveEquipmentCompositingProperties
{
    /*   0  */ public const int ver = 0;
    /*   1  */ public const int hashId = 1;
    /*   2  */ public const int itemId = 2;
    /*   3  */ public const int itemName = 3;
    /*   4  */ public const int pkmId = 4;
    /*   5  */ public const int pkmName = 5;
    /*   6  */ public const int materialId1_2 = 6;
    /*   7  */ public const int materialName1_2 = 7;
    /*   8  */ public const int materialCount1_2 = 8;
    /*   9  */ public const int materialId2_3 = 9;
    /*  10  */ public const int materialName2_3 = 10;
    /*  11  */ public const int materialCount2_3 = 11;
    /*  12  */ public const int materialId3_4 = 12;
    /*  13  */ public const int materialName3_4 = 13;
    /*  14  */ public const int materialCount3_4 = 14;
    /*  15  */ public const int materialId4_5 = 15;
    /*  16  */ public const int materialName4_5 = 16;
    /*  17  */ public const int materialCount4_5 = 17;
}
