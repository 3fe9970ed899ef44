/*
 * Runs the in-game chat panel. The network manager cached in Awake delivers incoming chat bytes to
 * HandleRecvChatMsg, which drops shielded senders, queues each message for the bottom ticker and
 * adds rows to the left line and world tables. Update moves one queued message per frame into the
 * ticker, and tweens and timer flags scroll the rows up. The send button checks the input and then
 * sends on the chosen tab's channel. The line-switch input is checked, confirmed in a dialog and
 * sent to the server, and on success a fresh line table replaces the old one. The file also holds
 * boss-stage data types: a ScriptableObject list loaded from Resources, index constants and an
 * empty MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

/// <summary>
/// Panel_Chat 信息界面
/// </summary>
public class Panel_Chat : MonoBehaviour
{
    #region==================================变量定义块==============================

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the panel that most recently woke and
    /// is null once that panel is destroyed.
    /// </summary>
    public static Panel_Chat Instance { get; private set; }

    #region===频道变量块==================
    //区域频道
    /// <summary>
    /// 世界频道
    /// </summary>
    [SerializeField]
    private UILabel m_WorldLabel;
    /// <summary>
    /// 系统频道
    /// </summary>
    [SerializeField]
    private UILabel m_SysLabel;
    /// <summary>
    /// 好友按钮
    /// </summary>
    [SerializeField]
    private GameObject m_FriendBtn;
    /// <summary>
    /// 好友按钮
    /// </summary>
    [SerializeField]
    private GameObject m_FriendInfoTips;
    /// <summary>
    /// 聊天隐藏左边按钮
    /// </summary>
    [SerializeField]
    private GameObject m_ChatBtn;
    /// <summary>
    /// 聊天隐藏左边按BoxCollider
    /// </summary>
    [SerializeField]
    private GameObject m_Sp_bottom_bg;
    /// <summary>
    /// 世界频道-表节点
    /// </summary>
    [SerializeField]
    private GameObject m_TabLeftWorld;
    /// <summary>
    /// 当前频道-表节点
    /// </summary>
    [SerializeField]
    private GameObject m_TabLeftCurrent;
    /// <summary>
    /// Template cloned by AddCHSELTableList for each line the player joins; m_TabLeftCurrent then
    /// points at the clone, not at the original node.
    /// </summary>
    [SerializeField]
    private GameObject m_TabLeftCurrentTemp;
    /// <summary>
    /// 左边的聊天Panel
    /// </summary>
    [SerializeField]
    private GameObject m_Panel_Info_Left;
    /// <summary>
    /// 消息发送的输入Field
    /// </summary>
    [SerializeField]
    private UIInput m_InputChat;
    /// <summary>
    /// 发送按钮
    /// </summary>
    [SerializeField]
    private GameObject m_InfoSendBtn;
    /// <summary>
    /// 发送消聊天界面打开关闭按钮
    /// </summary>
    [SerializeField]
    private GameObject m_RowBtn;
    /// <summary>
    /// 切换线路输入界面
    /// </summary>
    [SerializeField]
    private UIInput m_Btn_CHSEL;
    /// <summary>
    /// 切线路界面上的箭头
    /// </summary>
    [SerializeField]
    private UISprite m_RowForeground;

    private int m_ChooseBIndex = 0;
    /// <summary>
    /// Index of the chosen left tab, used in parallel across m_ChatLeftBtnList, m_LeftTableList and
    /// m_InfoBgList; GetChatType maps 0, 1 and 2 to Current, World and Sys. It starts at 0 to match
    /// the Current type set in Start.
    /// </summary>
    private int m_ChooseLIndex = 0;
    /// <summary>
    /// 聊天界面显示或退出
    /// </summary>
    private bool m_bIsLeftPanelShow = false;
    /// <summary>
    /// Gates HandleRecvChatMsg: messages that arrive while this is false are dropped, not buffered.
    /// </summary>
    private bool m_bIsChatUIShow = false;

    /// <summary>
    /// 聊天信息
    /// </summary>
    [SerializeField]
    private Chat_item m_Chat_item;

    /// <summary>
    /// 滚动
    /// </summary>
    [SerializeField]
    private UIScrollView m_pnl_InfoLeftUIScrollView;
    /// <summary>
    /// Scroll view that huadong moves while the World tab is chosen, as picked by GetUIScrollPnl.
    /// </summary>
    [SerializeField]
    private UIScrollView m_pnl_LeftWorldUIScrollView;

    /// <summary>
    /// 滚动条
    /// </summary>
    [SerializeField]
    private UIScrollBar m_VerticalScrollBar;
    #endregion===

    #region===Info消息框变量块====
    /// <summary>
    /// 底部条上面的Transfor
    /// </summary>
    [SerializeField]
    private Transform m_Pnl_InfoBottomTab;
    /// <summary>
    /// 左边的列表表
    /// </summary>
    [SerializeField]
    private List<GameObject> m_LeftTableList = new List<GameObject>();
    /// <summary>
    /// 左边列表表按钮
    /// </summary>
    [SerializeField]
    private List<GameObject> m_ChatLeftBtnList = new List<GameObject>();
    /// <summary>
    /// 左边信息的背景框
    /// </summary>
    [SerializeField]
    private List<GameObject> m_InfoBgList = new List<GameObject>();

    /// <summary>
    /// Prefab for one bottom ticker row, cloned by AddInfoOfBottom.
    /// </summary>
    [SerializeField]
    private GameObject m_Info_item;
    #endregion
    /// <summary>
    /// 发送消息时输入的字符
    /// </summary>
    private string m_ChatInputValues = string.Empty;
    /// <summary>
    /// 当前选中的频道
    /// </summary>
    private InfoType m_InfoType;
    /// <summary>
    /// 底部需要消息数据
    /// </summary>
    List<string[]> m_BottomInfoList = new List<string[]>();
    /// <summary>
    /// 底部需要消息数据频道类型
    /// </summary>
    List<InfoType> m_BottomInfoType = new List<InfoType>();
    /// <summary>
    /// 底部显示信息最大条数
    /// </summary>
    private int m_BottomMaxNum = 10;
    /// <summary>
    /// 左边的信息最大数
    /// </summary>
    private int m_LeftInfoMaxNum = 100;

    /// <summary>
    /// Cached in Awake because Start registers the receive handler on it, so Awake must have run
    /// first.
    /// </summary>
    private RemoteCommunicationMar rmMar;
    /// <summary>
    /// 当前的切换线路CHSEL输入的值
    /// </summary>
    private int m_CurrentCHSELIndex = 1;

    /// <summary>
    /// Hold-timer flags for a lone ticker row. CalTime(false) turns isStartCalTime on and
    /// isStoptCalTime off, and the BottomInfoMove finish callback turns them back.
    /// </summary>
    bool isStartCalTime = false;
    bool isStoptCalTime = true;
    /// <summary>
    /// Marks that the lone row has been paused, so Update disables its tween once and not every
    /// frame.
    /// </summary>
    bool isStop = false;
    /// <summary>
    /// m_TimeRem is the Time.time when the hold began, and m_TimeLast is the seconds held since
    /// then.
    /// </summary>
    private float m_TimeRem;
    private float m_TimeLast;

    /// <summary>
    /// 输入的切换线路CHSEL的当前是第几线
    /// </summary>
    private string m_CHSELValue = string.Empty;

    /// <summary>
    /// 现在的线路
    /// </summary>
    private int m_CurrentLine = 1;

    #endregion
    #region===============================MonoBehaviour========================
    private void Awake()
    {
        // Set before Start runs, so other scripts' Start methods can reach the panel and rmMar is
        // ready for registration.
        Instance = this;
        rmMar = RemoteCommunicationMar.Instance;
    }

    void Start()
    {
        m_bIsChatUIShow = true;
        // From here on every normal chat packet comes through HandleRecvChatMsg.
        rmMar.SetRecvNormalChatMsgFun(HandleRecvChatMsg);
        m_InfoType = InfoType.Current;
        UIEventListener.Get(m_FriendBtn).onClick = FriendPanelOpen;
        UIEventListener.Get(m_InfoSendBtn).onClick = InfoForChatSend;
        UIEventListener.Get(m_RowBtn).onClick = MoveLeftChatPanel;
        UIEventListener.Get(m_Sp_bottom_bg).onClick = MoveLeftChatPanel;
        // The arrow button, the bottom background and the ticker's parent all toggle the left
        // panel the same way.
        UIEventListener.Get(m_Pnl_InfoBottomTab.parent.gameObject).onClick = MoveLeftChatPanel;
        UIEventListener.Get(m_Btn_CHSEL.gameObject).onClick = InputBtnClick;

        // Every tab button shares one handler, which finds the tab from the button's position in
        // the list.
        for (int i = 0; i < m_ChatLeftBtnList.Count; i++ )
        {
            UIEventListener.Get(m_ChatLeftBtnList[i]).onClick = TableNameGet;
        }

        int shownLine = (int)NetVerUtil.Instance.currLineNum + 1;
        m_CurrentLine = shownLine;
        m_CHSELValue = shownLine.ToString();
        m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), shownLine);
        // Already equals shownLine here, so AddCHSELTableList removes any existing child whose
        // name ends with this number before creating the table.
        m_CurrentCHSELIndex = shownLine;
        AddCHSELTableList(shownLine);
    }

    void Update()
    {
        #region--------------底部信息--------------
        // Only the front entry is handled each frame. AddInfoOfBottom dequeues it only when it
        // could add a row, so while the ticker holds m_BottomMaxNum (10) rows the entry waits for
        // a later frame.
        if (m_BottomInfoList.Count > 0 && m_BottomInfoType.Count > 0)
        {
            // Each entry is the sender's name and the text, kept apart since either may hold commas.
            string[] param = m_BottomInfoList[0];
            AddInfoOfBottom(m_BottomInfoType[0], param[0], param[1]);
        }

        if (m_Pnl_InfoBottomTab.childCount == 1)
        {
            Transform trans = m_Pnl_InfoBottomTab.GetChild(0);
            // While its tween moves it up, the lone row is caught in the band where y is above 0
            // and at most 1, and is held there.
            if (trans.localPosition.y <= 1)
            {
                if (trans.localPosition.y > 0)
                {
                    if (!isStop)
                    {
                        trans.GetComponent<TweenPosition>().enabled = false;
                    }

                    if (!isStartCalTime && isStoptCalTime)
                    {
                        // CalTime(false) stamps m_TimeRem and flips the flags so this branch
                        // cannot run again until the finish callback resets them.
                        CalTime(false);
                        isStop = true;
                    }
                    if (isStartCalTime)
                    {
                        m_TimeLast = Time.time - m_TimeRem;
                    }
                    else
                    {
                        m_TimeLast = 0;
                    }
                    // After 60 seconds of holding, the tween is switched back on; its finish
                    // callback destroys the row and clears these flags.
                    if (m_TimeLast >= 60 && !isStoptCalTime)
                    {
                        trans.GetComponent<TweenPosition>().enabled = true;
                    }
                }
            }
        }
        else if (m_Pnl_InfoBottomTab.childCount > 1)
        {
            Transform firstRow = m_Pnl_InfoBottomTab.GetChild(0);
            firstRow.GetComponent<TweenPosition>().enabled = true;
        }
        #endregion
    }
    void OnDestroy()
    {
        // Clears the static reference so later callers find no destroyed panel.
        Instance = null;
        m_InfoType = InfoType.None;
    }
    #endregion=======================================================================

    #region==================================方法块=========================
    /// <summary>
    /// 聊天界面显示或隐藏
    /// </summary>
    /// <param name="isShow"></param>
    public void ChatUIShow(bool isShow)
    {
        // The flag also stops HandleRecvChatMsg from adding rows while hidden.
        m_bIsChatUIShow = isShow;
        gameObject.SetActive(isShow);

        // Hiding while the left panel is out places it at x=-363 at once, with no tween, and marks
        // it as not shown.
        if (isShow == false && m_bIsLeftPanelShow)
        {
            ChatPanelShow(true, false);
        }
    }
    /// <summary>
    /// 添加右上方的输入框的列表
    /// </summary>
    /// <param name="index"></param>
    private void AddCHSELTableList(int index)
    {
        // Destroy is deferred to the end of the frame, so removing children inside this loop does
        // not shift the indices being read.
        Transform parentTrans = m_pnl_InfoLeftUIScrollView.transform;
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            // m_CurrentCHSELIndex still holds the previous line here. It is updated only after the
            // new table exists, so this removes the old line's table.
            if (parentTrans.GetChild(i).name.EndsWith(m_CurrentCHSELIndex + string.Empty))
            {
                GameObject.Destroy(parentTrans.GetChild(i).gameObject);
            }
        }
        UITable table = NGUITools.AddChild(m_pnl_InfoLeftUIScrollView.gameObject, m_TabLeftCurrentTemp).GetComponent<UITable>();
        if (m_InfoType == InfoType.Current)
        {
            table.transform.parent = m_pnl_InfoLeftUIScrollView.transform;
        }
        table.name = "table_lcurrent_" + index;
        // Copies the position of the table being replaced, so the new one sits in the same spot.
        table.transform.localPosition = m_TabLeftCurrent.transform.localPosition;
        // The new line's table is made whichever tab is chosen, and shown only while the line tab is.
        table.gameObject.SetActive(m_ChooseLIndex == 0);
        m_CurrentCHSELIndex = index;
        m_TabLeftCurrent = table.gameObject;
        // Slot 0 of the list is the line tab's table, so TableNameGet shows and hides the new
        // table from now on.
        m_LeftTableList[0] = m_TabLeftCurrent;
        // The first row of every new line table is a tip carrying the line number.
        TipsRoomId(index, m_TabLeftCurrent);
    }

    /// <summary>
    /// 打开好友界面
    /// </summary>
    /// <param name="go"></param>
    private void FriendPanelOpen(GameObject go)
    {
        Debug.Log("打开好友界面");

        // Chat is hidden only after the friend panel finishes loading, in the load callback.
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_FriendSys, delegate(GameObject g)
        {
            this.ChatUIShow(false);
            MonoSingleton<instanprefab>.Instance.ShowUI(true);
        }
        );
    }
    /// <summary>
    /// 站表名称获取
    /// </summary>
    /// <param name="go">聊天界面</param>
    private void TableNameGet(GameObject go)
    {
        int clickedIndex = -1;
        // This handler is registered only on entries of m_ChatLeftBtnList, so the index found is
        // valid.
        clickedIndex = m_ChatLeftBtnList.IndexOf(go);
        // Clicking the tab that is already chosen does nothing; otherwise the new tab's button,
        // table and background are turned on and the old tab's are turned off.
        if (m_ChooseLIndex != clickedIndex)
        {
            m_ChatLeftBtnList[clickedIndex].GetComponent<ChatButton>().ButtonChoose(true);
            m_LeftTableList[clickedIndex].gameObject.SetActive(true);
            m_InfoBgList[clickedIndex].gameObject.SetActive(true);
            m_ChatLeftBtnList[m_ChooseLIndex].GetComponent<ChatButton>().ButtonChoose(false);
            m_LeftTableList[m_ChooseLIndex].gameObject.SetActive(false);
            m_InfoBgList[m_ChooseLIndex].gameObject.SetActive(false);
            m_ChooseLIndex = clickedIndex;
            Debug.Log("m_ChooseLIndex =" + m_ChooseLIndex);
            // m_InfoType now follows the tab: it picks the send channel in InfoForChatSend and the
            // scroll view in GetUIScrollPnl.
            m_InfoType = GetChatType(m_ChooseLIndex);

            //底下表信息重置
            TableChildRest(m_ChooseLIndex);
        }
    }
    /// <summary>
    /// 重置子节点是否为可见
    /// </summary>
    /// <param name="index"></param>
    private void TableChildRest(int index)
    {
        // Re-activates rows that AddChat_Item hid, then relays out and scrolls. Index 2 (Sys)
        // matches no case and changes nothing.
        switch (index)
        {
            case 0://当前

                if (m_TabLeftCurrent.transform.childCount > 0)
                {
                    for (int i = 0; i < m_TabLeftCurrent.transform.childCount; i++)
                    {
                        if (m_TabLeftCurrent.transform.GetChild(i).gameObject.activeSelf == false)
                        {
                            m_TabLeftCurrent.transform.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                    m_TabLeftCurrent.GetComponent<UITable>().Reposition();
                    StartCoroutine(huadong(m_TabLeftCurrent.gameObject));
                }
                break;
            case 1://世界
                if (m_TabLeftWorld.transform.childCount > 0)
                {
                    for (int i = 0; i < m_TabLeftWorld.transform.childCount; i++)
                    {
                        if (m_TabLeftWorld.transform.GetChild(i).gameObject.activeSelf == false)
                        {
                            m_TabLeftWorld.transform.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                    m_TabLeftWorld.GetComponent<UITable>().Reposition();
                    StartCoroutine(huadong(m_TabLeftWorld.gameObject));
                }
                break;
        }
    }

    /// <summary>
    /// 聊天界面弹出或收起
    /// </summary>
    /// <param name="go"></param>
    private void MoveLeftChatPanel(GameObject go)
    {
        // The current flag is passed in, so each call flips the panel between x=-363 and x=5.
        ChatPanelShow(m_bIsLeftPanelShow, true);
    }
    /// <summary>
    /// input输入框单击
    /// </summary>
    /// <param name="go"></param>
    private void InputBtnClick(GameObject go)
    {
        // Replaces whatever was typed with the formatted current line. m_CHSELValue only ever
        // holds an int's text or input that passed the digit check.
        m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), System.Convert.ToInt32(m_CHSELValue));
    }
    /// <summary>
    /// 切线确认按钮方法
    /// </summary>
    public void EntryFinished()
    {
        // Checks run in order: digits only, not empty, at most 3 characters, within 1..maxLineNum,
        // different from the current line, and no request already pending. For example, "12" with
        // maxLineNum 20 and current line "3" passes all of them.
        string pat = @"^[0-9]*$";
        Regex digitsOnly = new Regex(pat);
        if (!digitsOnly.IsMatch(m_Btn_CHSEL.value.Trim()))
        {
            ConfirmationBoxShow("k2109");
            return;
        }
        Debug.Log("m_Btn_CHSEL.value ="+m_Btn_CHSEL.value);
        if (m_Btn_CHSEL.value==string.Empty)
        {
            ConfirmationBoxShow("k2117");
            Debug.Log("m_CHSELValue =" + m_CHSELValue);
            return;
        }
        if(m_Btn_CHSEL.value.Length >3)
        {
            ConfirmationBoxShow("k2069");
            return;
         }
        if (System.Convert.ToInt32(m_Btn_CHSEL.value) > NetVerUtil.Instance.maxLineNum || System.Convert.ToInt32(m_Btn_CHSEL.value) < 1)
        {
            ConfirmationBoxShow("k2105");
            return;
        }
        if (m_Btn_CHSEL.value == m_CHSELValue)
        {
            ConfirmationBoxShow("k2108");
            return;
        }
        // The first child's name doubles as a busy flag: "false" while a switch is pending and
        // "Label" when free. The cancel action, the server reply and ConfirmationBoxShow each set
        // it back.
        if (m_Btn_CHSEL.transform.GetChild(0).gameObject.name == "false")
        {
            return;
        }
        m_Btn_CHSEL.transform.GetChild(0).gameObject.name = "false";
        if (m_Btn_CHSEL.value.Length == 0 || m_Btn_CHSEL.value == string.Empty)
        {
            m_Btn_CHSEL.value = m_CHSELValue;
        }

        int chValue = System.Convert.ToInt32(m_Btn_CHSEL.value);
        // 当确认时
        Action confirmationAction = () =>
        {
            byte [] reqByte=ByteTool.CombinData("ii", m_CurrentLine-1, chValue-1);
            Panel_NetWait.Instance.StartRotate(string.Empty, null);
            rmMar.SendGameLogicMsg(reqByte, GL_DAT_TYPE.DT_CHANGELINE, dataArr =>
            {

                // The spinner stops and the busy flag clears on any reply, including a null one.
                Panel_NetWait.Instance.StopRotate();
                m_Btn_CHSEL.transform.GetChild(0).gameObject.name = "Label";

                if (dataArr == null)
                {
                    return;
                }
                // The reply is two ints. A nonzero first int is an error code shown to the player,
                // and only both being zero counts as success.
                List<object> dataList = ByteTool.SplitData("ii", dataArr);//错誤提示
                if ((int)dataList[0] != 0)
                {
                    int errorCode = (int)dataList[0];
                    Debug.Log("返回来的提示ID= " + errorCode);
                    UISingleton<UIConfirmationBox>.Instance.Show(ConnectTips.Instance.GetErrorInfo((uint)errorCode), () =>
                    {
                        m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), System.Convert.ToInt32(m_CHSELValue));
                    });
                }
                if ((int)dataList[0] == 0 && (int)dataList[1] == 0)
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k2107"));
                    // The accepted input becomes the current line before the table is rebuilt.
                    // m_CurrentLine is updated last, so the next request starts from the new line.
                    m_CHSELValue = m_Btn_CHSEL.value;
                    m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), System.Convert.ToInt32(m_CHSELValue));
                    AddCHSELTableList(System.Convert.ToInt32(m_CHSELValue));
                    m_CurrentLine = chValue;
                }
               
                
            });
            
        };
        // 当取消时 
        Action cancelAction = () =>
         {
             m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), System.Convert.ToInt32(m_CHSELValue));
             m_Btn_CHSEL.transform.GetChild(0).gameObject.name = "Label";
         };
        // The prompt is formatted with the target line, and the switch is sent only if the player
        // confirms.
        UISingleton<UIConfirmationBox>.Instance.Show(string.Format(Localization.Get("k2106"), chValue), confirmationAction, cancelAction);
    }
    /// <summary>
    /// 切线输入值改变
    /// </summary>
    public void ValueIsChange()
    {
        // An emptied input is refilled with the formatted current line.
        if (m_Btn_CHSEL.value == string.Empty)
        {
            m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), System.Convert.ToInt32(m_CHSELValue));
            Debug.Log("m_CHSELValue =" + m_CHSELValue);
        }
    }
    /// <summary>
    /// 切线函数信息提示
    /// </summary>
    /// <param name="str"></param>
    private void ConfirmationBoxShow(string str)
    {
        // When the message is dismissed, the input is restored and the busy flag is cleared, so a
        // rejected entry never leaves the switch locked.
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get(str), () =>
        {
            m_Btn_CHSEL.value = string.Format(Localization.Get("k2067"), System.Convert.ToInt32(m_CHSELValue));
            m_Btn_CHSEL.transform.GetChild(0).gameObject.name = "Label";
        });
    }
    /// <summary>
    /// 发送按键输入内容时发送的方法
    /// </summary>
    /// <param name="go"></param>
    private void InfoForChatSend(GameObject go)
    {
        // While NetVerUtil's send flag is off, the message is refused and the input is cleared
        // when the box is dismissed.
        if (!NetVerUtil.Instance.isSendInfoToServer)
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2125"), () =>
            {
                m_InputChat.value = string.Empty;
            });
            return;
        }
        // Clears the send button's busy flag. It is passed to each rejection box so the button
        // works again after dismissal.
        Action callBack = () =>
            {
                go.transform.GetChild(0).gameObject.name = "Label";
            };
        if (m_InputChat.value == string.Empty)
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2042"),callBack);
            return;
        }
        // Length counts UTF-16 characters, so the limit is 100 characters, not bytes.
        if (m_InputChat.value.Length > 100)
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2043"), callBack);
            return;
        }
        byte[] strArray = System.Text.Encoding.UTF8.GetBytes(m_InputChat.value);
        // UTF-8 never puts byte 0x0A inside a multi-byte character, so counting that byte counts
        // newlines exactly; six or more are rejected.
        int lineBreaks = 0;
        for (int i = 0; i < strArray.Length; i++)
        {
            if (strArray[i] == '\n')
            {
                lineBreaks++;
            }
        }

        if (lineBreaks > 5)
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2044"), callBack);
            return;
        }

        Debug.Log("发送按钮发送");
        // The first child's name is a busy flag, so a second click before the server replies is
        // ignored.
        if (go.transform.GetChild(0).gameObject.name == "false")
        {
            return;
        }
        go.transform.GetChild(0).gameObject.name = "false";
        Debug.Log("发送");

        m_ChatInputValues = m_InputChat.value;

        if (m_InfoType == InfoType.Current)
        {
            // The Current tab sends on the zero-based line number. Success clears the input, and
            // an error keeps the text and shows the server's message.
            rmMar.SendLineChatMsg(m_ChatInputValues, m_CurrentLine-1, state =>
            {
                Debug.Log("发送回来");
                go.transform.GetChild(0).gameObject.name = "Label";
                if (state != 0)
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(
                        ConnectTips.Instance.GetErrorInfo(state),
                        () =>
                        {
                        });
                    return;
                }
                m_InputChat.value = string.Empty;
            });
        }
        else if (m_InfoType == InfoType.World)
        {
            Debug.Log("m_ChatInputValues =" + m_ChatInputValues+"  频道 = "+m_InfoType);
            // The World tab uses the normal channel, and the reply handling is the same as for the
            // line channel.
            rmMar.SendNormalChatMsg(m_ChatInputValues, state =>
           {
               Debug.Log("世界聊天回来了");
               go.transform.GetChild(0).gameObject.name = "Label";
               if (state != 0)
               {
                   UISingleton<UIConfirmationBox>.Instance.Show(
                       ConnectTips.Instance.GetErrorInfo(state),
                       () =>
                       {
                       });
                   return;
               }
               m_InputChat.value = string.Empty;
           });
        }
        else
        {
            // The Sys tab has no channel to send on: nothing is sent, and the button is free again.
            callBack();
        }
    }
    /// <summary>
    /// 接受来的信息
    /// </summary>
    /// <param name="byteData"></param>
    private void HandleRecvChatMsg(byte[] byteData)
    {
        // While the chat UI is hidden, incoming messages are dropped entirely.
        if (!m_bIsChatUIShow)
        {
            return;
        }
       Debug.Log("返回来的信息 =" + byteData.Length);
        // The code reads index 0 as the channel, 1 as the sender id, 2 as the icon number, 3 as
        // the name and 4 as the text.
        List<object> dataList = ByteTool.SplitData("4siss", byteData);
        int channel = System.Convert.ToInt32(dataList[0]);
        // The channel number is shifted by one before the cast to InfoType.
        LeftInfo(dataList, (InfoType)(channel + 1));
    }
    /// <summary>
    /// 左边信息显示
    /// </summary>
    /// <param name="dataList"></param>
    /// <param name="channel"></param>
    private void LeftInfo(List<object> dataList, InfoType channel = InfoType.None)
    {
        string infoUSERID = dataList[1].ToString();
        int infoUSERICON = System.Convert.ToInt32(dataList[2]);
        string infoUSERNAME = dataList[3].ToString();
        string infoSTRING = dataList[4].ToString();
        Debug.Log("发送信息的人的名子 =" + infoUSERNAME);

        // A sender whose id is a key of the shield dictionary is dropped entirely: the message
        // reaches neither the ticker nor any table.
        Dictionary<string, bool> shielded = NetVerUtil.Instance.shieldDic;
        foreach (string key in shielded.Keys)
        {
            if (key == infoUSERID)
            {
                return;
            }
        }

        // A sender with an empty name is shown by id, so the ticker entry always has a non-empty
        // name.
        if (infoUSERNAME == string.Empty)
        {
            infoUSERNAME = infoUSERID;
        }
        // Queued for the ticker; Update drains the queue one entry per frame.
        m_BottomInfoList.Add(new string[] { infoUSERNAME, infoSTRING });
        m_BottomInfoType.Add(channel);
        // Current-line messages go only to the line table. World messages, or any message while
        // the Sys tab is chosen, are added to both tables, so the line table also shows world
        // chat.
        if (channel == InfoType.Current)
        {
            AddChat_Item(infoUSERID, infoUSERNAME, infoUSERICON, infoSTRING, GetInfoLeftTab(InfoType.Current));
        }
        else if (channel == InfoType.World|| m_InfoType==InfoType.Sys)
        {
            AddChat_Item(infoUSERID, infoUSERNAME, infoUSERICON, infoSTRING, GetInfoLeftTab(InfoType.Current));
            AddChat_Item(infoUSERID, infoUSERNAME, infoUSERICON, infoSTRING, GetInfoLeftTab(InfoType.World));
        }
    }

    /// <summary>
    /// Adds the line-number tip row, trimming the oldest child first when the table holds more than
    /// m_LeftInfoMaxNum (100) rows.
    /// </summary>
    private void TipsRoomId(int roomId, GameObject tableObject)
    {
        if (tableObject.transform.childCount > m_LeftInfoMaxNum)
        {
            Destroy(tableObject.transform.GetChild(0).gameObject);
        }

        Chat_item chatInfoItem = NGUITools.AddChild(tableObject, m_Chat_item.gameObject).GetComponent<Chat_item>();

        chatInfoItem.GetChatRoomTips(roomId);

        tableObject.GetComponent<UITable>().Reposition();
        // Started by name; huadong is started by reference elsewhere.
        StartCoroutine("huadong", tableObject);
    }
    /// <summary>
    /// 接收信息后信息的添加
    /// </summary>
    /// <param name="usrid"></param>
    /// <param name="name"></param>
    /// <param name="icon"></param>
    /// <param name="msg"></param>
    /// <param name="tableObject"></param>
    private void AddChat_Item(string usrid, string name, int icon, string msg, GameObject tableObject)
    {
        // At 101 rows the first child is destroyed before the new one is added, so the oldest
        // messages drop off first.
        if (tableObject.transform.childCount > m_LeftInfoMaxNum)
        {
            Destroy(tableObject.transform.GetChild(0).gameObject);
        }

        Chat_item chatInfoItem = NGUITools.AddChild(tableObject, m_Chat_item.gameObject).GetComponent<Chat_item>();

        string texturName = "icon_moster" + icon.ToString();
        // Icon number -1 maps to the fixed icon 294, and any other number maps to the icon of that
        // number.
        if (icon == -1)
        {
            texturName = "icon_moster294";
        }
        else
        {
            texturName = "icon_moster" + icon.ToString();//读数字图片
        }

        // Passes the chosen tab's type, not the message's own channel.
        chatInfoItem.GetChatInGameInfo(usrid, msg, texturName, name,m_InfoType);

        // While the line tab is chosen, every row of the world table is hidden. TableChildRest
        // shows them again when the World tab is picked.
        if (m_ChooseLIndex == 0)
        {
            for (int i = 0; i < m_TabLeftWorld.transform.childCount; i++)
            {
                m_TabLeftWorld.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        tableObject.GetComponent<UITable>().Reposition();
        StartCoroutine("huadong", tableObject);
    }
    /// <summary>
    /// 协程滑动条滚动
    /// </summary>
    IEnumerator huadong(GameObject table)
    {
        // Waits one frame before scrolling.
        yield return 0;
        // The Sys tab has no scroll view of its own: a row added while it is chosen scrolls nothing.
        if (GetUIScrollPnl() == null)
        {
            yield break;
        }
        GetUIScrollPnl().verticalScrollBar.value = 100;
        ResetPosition(table, GetUIScrollPnl());
    }
    /// <summary>
    /// This returns null for any channel other than Current or World.
    /// </summary>
    private UIScrollView GetUIScrollPnl()
    {
        UIScrollView target = null;

        if (m_InfoType == InfoType.Current)
        {
            target = m_pnl_InfoLeftUIScrollView;
        }
        else if (m_InfoType == InfoType.World)
        {
            target = m_pnl_LeftWorldUIScrollView;
        }
        return target;
    }

    /// <summary>
    /// 新的信息ResetPosition
    /// </summary>
    /// <param name="go"></param>
    /// <param name="targetobj"></param>
    void ResetPosition(GameObject go, UIScrollView targetobj)
    {
        int total = 0;
        // Calls ResetPosition only when the panel's clip offset y is above 0.
        if (total < targetobj.GetComponent<UIPanel>().clipOffset.y)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                total += go.transform.GetChild(i).GetComponent<Chat_item>().GetItemBgHeight();
            }
            targetobj.ResetPosition();
        }
    }
    /// <summary>
    /// 从List数据到底部显示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <param name="str"></param>
    private void AddInfoOfBottom(InfoType type, string name, string str)
    {
        // Adds a row only while fewer than m_BottomMaxNum (10) exist. The first row goes at y=-85,
        // and each later row goes below the last one by that row's label height plus 5; for
        // example, a previous row at -85 with height 20 puts the new row at -110.
        int rowCount = m_Pnl_InfoBottomTab.childCount;
        if (rowCount < m_BottomMaxNum)
        {
            Info_Item item = NGUITools.AddChild(m_Pnl_InfoBottomTab.gameObject, m_Info_item).GetComponent<Info_Item>();
            // Clicking any ticker row toggles the left panel.
            item.BottomInfoShow(type, name, str, () =>
            {
                ChatPanelShow(m_bIsLeftPanelShow, true);
            });
            if (rowCount >= 1)
            {
                Transform lastRow = m_Pnl_InfoBottomTab.GetChild(rowCount - 1);
                float block = lastRow.GetComponentInChildren<UILabel>().height;
                float blockY = lastRow.transform.localPosition.y;
                item.transform.localPosition = new Vector3(0, blockY - block - 5, 0);
            }
            else
            {
                item.transform.localPosition = new Vector3(0, -85, 0);
            }

            // Dequeued only after a row was made, so the queue and the row count stay in step.
            m_BottomInfoList.RemoveAt(0);
            m_BottomInfoType.RemoveAt(0);

            BottomInfoMove();
        }
    }
    /// <summary>
    /// 根据类型取得左边表节点
    /// </summary>
    /// <param name="infoType"></param>
    /// <returns></returns>
    private GameObject GetInfoLeftTab(InfoType infoType)
    {
        // Current gives the line table. World, or any type while the Sys tab is chosen, gives the
        // world table. Otherwise the result is null.
        GameObject go = null;
        if (infoType == InfoType.Current)
        {
            go = m_TabLeftCurrent;
        }
        else if (infoType == InfoType.World || m_InfoType == InfoType.Sys)
        {
            go = m_TabLeftWorld;
        }
        return go;
    }
    /// <summary>
    /// 得到聊天的类型
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private InfoType GetChatType(int index)
    {
        switch (index)
        {
            case 0:
                return InfoType.Current;
            case 1:
                return InfoType.World;
            case 2:
                return InfoType.Sys;
        }
        return InfoType.None;
    }

    private void BottomInfoMove()
    {
        // Restarts every row's tween toward y = label height, with a duration of distance / 16. A
        // row at -85 with height 20 takes |(-85 - 20) / 16| ≈ 6.56 s.
        for (int i = 0; i < m_Pnl_InfoBottomTab.childCount; i++)
        {
            Transform childTrans = m_Pnl_InfoBottomTab.GetChild(i);
            int block = childTrans.GetComponentInChildren<UILabel>().height;

            TweenPosition.Begin(childTrans.gameObject, Math.Abs((childTrans.localPosition.y - block) / 16f), new Vector3(-0.1f, block, 0)).AddOnFinished(new EventDelegate.Callback(delegate()
            {
                // Destroys whichever row is first when the tween ends, then clears the hold flags
                // if a hold had begun.
                Destroy(m_Pnl_InfoBottomTab.GetChild(0).gameObject);
                if (isStop)
                {
                    isStartCalTime = false;
                    isStoptCalTime = true;
                    m_TimeRem = 0f;
                    m_TimeLast = 0f;
                    isStop = false;
                }
            }));
        }
    }

    private void CalTime(bool isStart)
    {
        // Passing false starts the hold timer, and passing true stops it.
        isStartCalTime = !isStart;
        isStoptCalTime = isStart;
        m_TimeRem = Time.time;
    }

    /// <summary>
    /// Passing false moves the panel to x=5 over 0.2 s and resets the arrow. Passing true moves it
    /// to x=-363, by tween or instantly when isOut is false, and rotates the arrow. The flag is
    /// then set to the opposite of the value passed.
    /// </summary>
    private void ChatPanelShow(bool isShow, bool isOut = true)
    {
        // The colliders stay off until the move finishes, so a click during the tween cannot start
        // a second move.
        ActiveComponent(false);
        if (!isShow)
        {
            m_RowForeground.transform.localRotation = Quaternion.identity;
            TweenPosition.Begin(m_Panel_Info_Left, 0.2f, new Vector3(5, 0, 0)).AddOnFinished(new EventDelegate.Callback(delegate()
            {
                ActiveComponent(true);
            }));
        }
        if (isShow)
        {
            m_RowForeground.transform.localRotation = new Quaternion(0, 0, 180, 0);
            if (isOut)
            {
                TweenPosition.Begin(m_Panel_Info_Left, 0.2f, new Vector3(-363, 0, 0)).AddOnFinished(new EventDelegate.Callback(delegate()
         {
             ActiveComponent(true);
         }));
            }
            else
            {
                m_Panel_Info_Left.transform.localPosition = new Vector3(-363, 0, 0);
                ActiveComponent(true);
            }
        }
        m_bIsLeftPanelShow = !isShow;
    }
    private void ActiveComponent(bool isTrue)
    {
        // Turns the colliders of all three panel toggles on or off together.
        m_Pnl_InfoBottomTab.parent.GetComponent<BoxCollider>().enabled = isTrue;
        m_RowBtn.GetComponent<BoxCollider>().enabled = isTrue;
        m_Sp_bottom_bg.GetComponent<BoxCollider>().enabled = isTrue;
    }
    #endregion
}

#region==================BOSS数据==================
/// <summary>
/// Marked serializable so Unity can store these records in CopyBossDataMgr's database list.
/// </summary>
[System.Serializable]
public class CopyBossData
{
    public int selfId;
    public List<int> battlePkmIdList;
    public float pkmHp;

    public List<int> bossIdList;
    public List<string> bossImageList;
    public List<string> bossNameList;
    public List<string> bossPropertyList;
    public float bossHp;

    public List<int> awardIdList;
    public List<string> awardIconList;
    public List<string> awardNameList;
    public List<int> awardCountList;
    public List<int> awardGailvList;

    public int awardPkmId;
    public int ruchangCount;
}
/// <summary>
/// A plain pair of a head number and a name.
/// </summary>
public class PlayerInfo
{
    public int PlayerHead;
    public string playerName;
}
/// <summary>
/// A ScriptableObject asset holding the boss data list; Instance loads it from Resources on first
/// access and caches it.
/// </summary>
public class CopyBossDataMgr : ScriptableObject
{
    private static CopyBossDataMgr _instance;
    public List<CopyBossData> database;//实现数据的更新改变

    /// <summary>
    /// 获取CopyBoss数据集
    /// </summary>
    public static CopyBossDataMgr Instance
    {
        get
        {
            if(_instance == null)
            {
                // Resources.Load returns null when no asset of that name exists, and then the next
                // access tries again.
                _instance = Resources.Load<CopyBossDataMgr>("CopyBossDataMgr");
            }
            return _instance;
        }
    }
    /// <summary>
    /// ruchang
    /// </summary>
    /// <returns></returns>
    public List<CopyBossData> GetAwardDataMgr()
    {
        // Returns the asset's own list, so changes made by callers change the loaded data.
        return database;
    }
}
#endregion

#region========================CopyBoss属性数据===============================
/// <summary>
/// Integer keys 0 to 9 whose names echo the fields of CopyBossData.
/// </summary>
public class CopyBossProperties
{
    public const int selfId = 0;
    public const int pkmId = 1;
    public const int pkmHp = 2;

    public const int bossId = 3;
    public const int bossHp = 4;

    public const int awardId = 5;
    public const int awardCount = 6;
    public const int awardGailv = 7;

    public const int awardPkmId = 8;
    public const int ruchangCount = 9;
}
#endregion

#region=========================CopyBoss战斗界面=============================
/// <summary>
/// A MonoBehaviour whose Start and Update are empty.
/// </summary>
public class CopyBossFighting : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
#endregion
