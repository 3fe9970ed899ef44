using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The cloud-save panel: turns a save into the model the server keeps, uploads the current save
/// under a name and downloads the account's save.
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
    /// Uploads the current save as saveName: the local save model (NetVerUtil's), made afresh, goes
    /// to the account's save on the server. callback gets whether the server took it. The model is
    /// made a frame later, once a save that is being taken in (ReplaceNetData) has loaded.
    /// </summary>
    public void UpLoadSaveDataToServer(Action<bool> callback, string saveName)
    {
        StartCoroutine(UpLoadNextFrame(callback, saveName));
    }

    private IEnumerator UpLoadNextFrame(Action<bool> callback, string saveName)
    {
        yield return null;
        DataManager.I.SaveCurrentData();
        SaveInfoModel model = NetVerUtil.Instance.localSaveModel;
        model.name = saveName;
        SendSaveMsg(ByteTool.CombinData("s", JCUtils.Serialize(model)), GL_DAT_TYPE.DT_UPLOAD_SAVE, "4", d =>
        {
            if (callback != null)
            {
                callback(d != null);
            }
        });
    }

    /// <summary>
    /// Downloads the account's save from the server and plays it (LoadNetData, then the player is put
    /// where it says); callback gets whether it came.
    /// </summary>
    public void DownLoadSaveDataFromServer(Action<bool> callback)
    {
        SendSaveMsg(null, GL_DAT_TYPE.DT_DOWNLOAD_SAVE, "4s", d =>
        {
            SaveInfoModel model = d == null ? null : JCUtils.Deserialize<SaveInfoModel>((string)d[1]);
            bool ok = model != null && DataManager.I.LoadNetData(JCUtils.Deserialize<GameData>(model.data));
            if (ok)
            {
                TransferManager.Instance.EnterCurrData(null);
            }
            if (callback != null)
            {
                callback(ok);
            }
        });
    }

    // The wait panel's error tip: hidden, and so not yet awake, until an error shows it.
    private static ErrorTipspanel Tips
    {
        get { return Panel_NetWait.Instance.GetComponentInChildren<ErrorTipspanel>(true); }
    }

    // A save message with the wait spinner; done gets the answer split by picture when the server
    // answered 0, else null, and the error tip shows the status (ConnectTips).
    private void SendSaveMsg(byte[] data, GL_DAT_TYPE type, string picture, Action<System.Collections.Generic.List<object>> done)
    {
        if (!NetVerUtil.Instance.isSendInfoToServer)
        {
            Tips.ErrorInfoShow((uint)SIGNIN_CODE.ACCOUNT_NOT_SIGNIN);
            done(null);
            return;
        }
        Panel_NetWait.Instance.StartRotate();
        RemoteCommunicationMar.Instance.SendGameLogicMsg(data, type, dat =>
        {
            Panel_NetWait.Instance.StopRotate();
            uint st = (uint)SIGNIN_CODE.UNDEFINED_ERROR;
            if (dat != null)
            {
                ByteTool.PullUInt32FromByteArr(dat, 0, out st);
            }
            if (st != 0)
            {
                Tips.ErrorInfoShow(st);
            }
            done(st == 0 ? ByteTool.SplitData(picture, dat) : null);
        });
    }
}
