/*
 * Pairs a message with an optional callback and shows one such message at a time in a UI panel.
 * Other code reaches the panel through the static Instance set in Awake and calls ErrorInfoShow
 * with either a sign-in code, turned into text by ConnectTips, or a ready string. The panel writes
 * the text to its label, activates itself and keeps the callback. The confirm and middle buttons
 * run that callback, while cancel only hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class ErrorModel
{
    public string info;

    /// <summary>
    /// Optional action run from the confirm or middle button; null means those buttons only close
    /// the panel.
    /// </summary>
    public ErrorEventDelegate errorEvent;

    public ErrorModel(string info, ErrorEventDelegate errorEvent = null)
    {
        this.info = info;
        this.errorEvent = errorEvent;
    }
}

public class ErrorTipspanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until a panel has awoken, and a panel that wakes later
    /// replaces it.
    /// </summary>
    public static ErrorTipspanel Instance;

    [SerializeField]
    private UILabel m_MessageContainer;

    [SerializeField]
    private UILabel m_ErrorTitle;

    [SerializeField]
    private GameObject m_TipsCanelBtn;

    [SerializeField]
    private GameObject m_TipsConfirmBtn;

    [SerializeField]
    private GameObject m_TipsMidBtn;

    /// <summary>
    /// Callback of the message now on screen. Only one is held, so showing a new message overwrites
    /// it.
    /// </summary>
    private ErrorEventDelegate m_ErrorEvent;

    private List<ErrorModel> m_ErrorInfo = new List<ErrorModel>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UIEventListener.Get(this.m_TipsConfirmBtn).onClick = this.BtnConfirmClick;
        UIEventListener.Get(this.m_TipsCanelBtn).onClick = this.BtnCancelClick;
        UIEventListener.Get(this.m_TipsMidBtn).onClick = this.BtnMidClick;
    }

    private void Update()
    {
    }

    /// <summary>
    /// The callback runs before ClearAndRelease, so a message opened from inside it through
    /// ErrorInfoShow is hidden again right after, and its callback is dropped.
    /// </summary>
    private void BtnConfirmClick(GameObject go)
    {
        if (this.m_ErrorEvent != null)
        {
            this.m_ErrorEvent();
        }
        this.ClearAndRelease();
    }

    private void BtnCancelClick(GameObject go)
    {
        this.ClearAndRelease();
    }

    /// <summary>
    /// Unlike confirm, this hides the panel first and keeps m_ErrorEvent, so the same callback
    /// stays set until another message, confirm or cancel replaces it.
    /// </summary>
    private void BtnMidClick(GameObject go)
    {
        Debug.Log("go.name =" + go.name);
        base.gameObject.SetActive(false);
        if (this.m_ErrorEvent != null)
        {
            this.m_ErrorEvent();
        }
    }


    public void ShowErrorInfo(ErrorModel error)
    {

        this.m_ErrorEvent = error.errorEvent;
        this.m_MessageContainer.text = error.info;
        base.gameObject.SetActive(true);
    }

    private void ClearAndRelease()
    {
        base.gameObject.SetActive(false);
        this.m_ErrorEvent = null;
    }

    public void ErrorInfoShow(uint state, ErrorEventDelegate AfterClick = null)
    {
        // Every call adds and then removes one item, so the list holds only this new entry here.
        // It is shown at once and replaces any message already displayed.
        this.m_ErrorInfo.Add(new ErrorModel(ConnectTips.Instance.GetErrorInfo(state), AfterClick));
        if (this.m_ErrorInfo.Count > 0)
        {
            ErrorModel error = this.m_ErrorInfo[0];
            this.m_ErrorInfo.RemoveAt(0);
            this.ShowErrorInfo(error);
        }
    }

    public void ErrorInfoShow(string strInfo, ErrorEventDelegate AfterClick = null)
    {
        this.m_ErrorInfo.Add(new ErrorModel(strInfo, AfterClick));
        if (this.m_ErrorInfo.Count > 0)
        {
            ErrorModel error = this.m_ErrorInfo[0];
            this.m_ErrorInfo.RemoveAt(0);
            this.ShowErrorInfo(error);
        }
    }

    /// <summary>
    /// Empties the label and drops the callback when the panel is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Debug.Log("生命周期結束");
        this.m_MessageContainer.text = string.Empty;
        this.ClearAndRelease();
    }
}
