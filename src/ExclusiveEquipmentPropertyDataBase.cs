/*
 * Defines a serializable row of per-item property text, keyed by hashId and itemId, and a
 * ScriptableObject asset holding a list of those rows, reached through a lazily loaded static
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store these rows inside the asset's database list.
/// </summary>
[System.Serializable]
public class ExclusiveEquipmentPropertyData
{
    /*   0  */ public int ver;
    /*   1  */ public int hashId;                               //字段用作Item的hashId
    /*   2  */ public int itemId;                               //字段用作Item的Id
    /*   3  */ public string pkmName = string.Empty;            //宠物名字
    /*   4  */ public string property_des = string.Empty;       //属性描述
    /*   5  */ public string property_1 = string.Empty;         //属性1
    /*   6  */ public string property_2 = string.Empty;         //属性2
    /*   7  */ public string property_3 = string.Empty;         //属性3
    /*   8  */ public string property_4 = string.Empty;         //属性4
    /*   9  */ public string property_5 = string.Empty;         //属性5
}

public class ExclusiveEquipmentPropertyDataMgr : ScriptableObject
{
    static ExclusiveEquipmentPropertyDataMgr _instance;
    public List<ExclusiveEquipmentPropertyData> database;

    public static ExclusiveEquipmentPropertyDataMgr Instance
    {
        get
        {
            // Loads the asset named ExclusiveEquipmentPropertyDataMgr from a Resources folder on
            // first access; if none is found the result stays null and the next access tries
            // again.
            if (_instance == null)
            {
                _instance = Resources.Load<ExclusiveEquipmentPropertyDataMgr>("ExclusiveEquipmentPropertyDataMgr");
            }
            return _instance;
        }
    }

    public List<ExclusiveEquipmentPropertyData> GetDataBase()
    {
        return database;
    }
}
