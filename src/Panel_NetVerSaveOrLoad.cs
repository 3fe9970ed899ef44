using System;
using UnityEngine;

/// <summary>
/// The cloud-save panel: turns a save into the model the server keeps, and uploads the current
/// save under a name.
/// </summary>
public class Panel_NetVerSaveOrLoad : UISingleton<Panel_NetVerSaveOrLoad>
{
    /// <summary>
    /// A save as the server keeps it: the slot kind ("l" local, "n" network), the slot's listing
    /// and the save itself as text.
    /// </summary>
    [Serializable]
    public class SaveInfoModel
    {
        public string kind;
        public string name;
        public string date;
        public GameAreaType area;
        public string data;
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public SaveInfoModel SetSaveInfoToModel(GameData gd, string kind)
    {
        return new SaveInfoModel
        {
            kind = kind,
            name = gd.fileName,
            date = gd.date,
            area = gd.areaType,
            data = JCUtils.Serialize(gd)
        };
    }

    /// <summary>
    /// Uploads the current save as saveName; callback gets whether the server took it. The game
    /// server's save upload is not joined yet (the online stand-in has none), so the upload fails:
    /// the failure is logged and reported.
    /// </summary>
    public void UpLoadSaveDataToServer(Action<bool> callback, string saveName)
    {
        SaveInfoModel model = SetSaveInfoToModel(DataManager.I.currData, "n");
        model.name = saveName;
        Debug.LogWarning("[Error] upload failed: " + saveName + (NetVerUtil.Instance.isSendInfoToServer ? " (no save upload on the server)" : " (not signed in)"));
        if (callback != null)
        {
            callback(false);
        }
    }
}
