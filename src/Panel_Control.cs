using UnityEngine;

/// <summary>
/// The on-screen pad: A talks to the role in front of the player, B toggles running, Y the
/// bicycle; the cross key or the joystick moves. Hidden while control is locked.
/// </summary>
public class Panel_Control : MonoBehaviour
{
    public static Panel_Control Instance { get; private set; }

    public GameObject btnA;
    public GameObject btnB;
    public GameObject btnY;
    public GameObject crossKey;
    public GameObject joystick;
    [SerializeField] private UISprite spRun;
    [SerializeField] private UISprite spBicycle;

    public bool useCrossKey { get; private set; }

    void Awake()
    {
        Instance = this;
        CheckButtonAction();
        // The control scheme saved by the settings panel (the cross key when nothing was saved).
        UseCrossKey(PlayerPrefs.GetInt("oldOperation", 1) == 1);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void ShowUI(bool show)
    {
        gameObject.SetActive(show);
    }

    /// <summary>
    /// Sets the pad's buttons to their own actions (A's may be replaced for a while, see
    /// Panel_ControlExtends).
    /// </summary>
    public void CheckButtonAction()
    {
        UIEventListener.Get(btnA).onClick = go => TalkToFront();
        UIEventListener.Get(btnB).onClick = go =>
        {
            PlayerControl p = PlayerControl.Instance;
            if (p != null)
            {
                p.bRun = !p.bRun;
                ResetRunBtn(p.bRun);
            }
        };
        UIEventListener.Get(btnY).onClick = go =>
        {
            PlayerControl p = PlayerControl.Instance;
            if (p != null)
            {
                bool riding = p.playState == PlayState.bicycle || p.playState == PlayState.bicycle_idle;
                p.ChangePlayState(riding ? PlayState.idle : PlayState.bicycle_idle);
            }
        };
    }

    private void TalkToFront()
    {
        PlayerControl p = PlayerControl.Instance;
        if (p == null || RoleManager.Instance == null || !GameUIControl.Instance.IsAllowControl())
        {
            return;
        }
        int dx, dy;
        RoleBase.DirOffset(p.roleDir, out dx, out dy);
        NPCBase npc = RoleManager.Instance.GetRoleInPoint(p.tX + dx, p.tY + dy) as NPCBase;
        if (npc == null)
        {
            // In the tower, A toward a floor's opponent or chest starts its battle or opens it.
            if (TransferManager.Instance.currGameArea == GameAreaType.MA_T1_H8_L1)
            {
                TSLayerDataMgr.Instance.TryTriggerClickEvent(p.tX, p.roleDir);
            }
            return;
        }
        GameUIControl.Instance.NotAllowControl();
        npc.TowardToRole(p);
        MonoSingleton<UIDialogMenu>.Instance.Open(npc, talked => GameUIControl.Instance.AllowControl());
    }

    public void ResetRunBtn(bool on)
    {
        spRun.spriteName = on ? "btn_run_on" : "btn_run";
    }

    public void ResetBicycleBtn(bool on)
    {
        spBicycle.spriteName = on ? "btn_bicycle_on" : "btn_bicycle";
    }

    /// <summary>
    /// true: the cross key moves the player; false: the joystick.
    /// </summary>
    public void UseCrossKey(bool use)
    {
        useCrossKey = use;
        crossKey.SetActive(use);
        joystick.SetActive(!use);
    }
}
