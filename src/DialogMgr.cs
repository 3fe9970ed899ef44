using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog table (Resources/DialogMgr): every NPC and quest dialog by hashId.
/// </summary>
public class DialogMgr : ScriptableObject
{
    private static DialogMgr _instance;

    public static DialogMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<DialogMgr>("DialogMgr");
            }
            return _instance;
        }
    }

    [SerializeField]
    private List<DialogDataInDB> dialogs = new List<DialogDataInDB>();

    private Dictionary<int, DialogDataInDB> byId;

    /// <summary>
    /// The dialog with this id, or null (for -1 and unknown ids).
    /// </summary>
    public DialogDataInDB GetDialogDataInDB(int hashId)
    {
        if (byId == null)
        {
            byId = new Dictionary<int, DialogDataInDB>();
            foreach (DialogDataInDB d in dialogs)
            {
                byId[d.hashId] = d;
            }
        }
        DialogDataInDB dialog;
        return byId.TryGetValue(hashId, out dialog) ? dialog : null;
    }
}
