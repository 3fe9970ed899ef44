/*
 * A persistent player-role singleton that vets each requested step against transfer points,
 * bridges, story events, node passability, role and object collisions and switch rules, and only
 * then walks or jumps. After a move it fires arrival effects: fights, level intros, transfers,
 * item triggers and fruit-collection checks. An optional henchman ignores collision with the
 * player and follows every accepted step. Entering or leaving bicycle states updates the control
 * panel's bicycle button.
 */
using UnityEngine;

public class PlayerControl : RoleBase
{

    #region Properties

    public static PlayerControl Instance { get; private set; }
    public bool bTransfer { get; set; }
    public bool bPushing { get; set; }
    public bool bAutomation { get; set; }
    public bool bSwim { get; set; }
    public bool bFishing { get; set; }
    public NPCBase henchman { get; private set; }

    #endregion Properties

    #region Funs

    void Awake()
    {
        base.Awake();

        // Instance is set in Awake and cleared in OnDestroy, so other code sees null once the
        // player is gone.
        Instance = this;

        // 注册角色状态变换回调
        changeStateFinish = HandleChangeStateFinish;
    }

    void OnDestroy()
    {
        // The henchman is destroyed together with the player, so it does not outlive the player
        // that it follows.
        if (henchman != null)
            Destroy(henchman.gameObject);

        base.OnDestroy();
        Resources.UnloadUnusedAssets();
        Instance = null;
    }

    void Start()
    {
        base.Start();

        // 让玩家在关卡之间保存
        DontDestroyOnLoad(gameObject);
    }

    void HandleChangeStateFinish(PlayState state)
    {
        if (Panel_Control.Instance == null)
            return;

        // Both bicycle and bicycle_idle count as riding; any other state turns the button off.
        if (state == PlayState.bicycle || state == PlayState.bicycle_idle)
            Panel_Control.Instance.ResetBicycleBtn(true);
        else
            Panel_Control.Instance.ResetBicycleBtn(false);
    }

    /// <summary>
    /// 设置助手（老人、保镖）
    /// </summary>
    /// <param name="npc"></param>
    public void SetHenchman(NPCBase npc)
    {
        // A non-null npc is registered through RoleManager, and collision is ignored in both
        // directions. A null npc restores collision on the player and the old henchman. This must
        // happen before henchman is overwritten below.
        if (npc != null)
        {
            // 临时设置NPC上场，忽略碰撞
            NPCCData npcData = RoleManager.Instance.GetNPCDataInCurrArea(npc.nameKey);
            RoleManager.Instance.SetToRCNPC(npcData, npc);

            ResetIgnoreList(npc);
            UseIgnoreCollision(true);
            npc.ResetIgnoreList(this);
            npc.UseIgnoreCollision(true);
        }
        else
        {
            UseIgnoreCollision(false);

            if (henchman != null)
                henchman.UseIgnoreCollision(false);
        }

        henchman = npc;
    }

    /// <summary>
    /// 前进处理
    /// </summary>
    /// <returns>状态是否改变</returns>
    protected override bool MoveRoleCheck(int x, int y)
    {
        // -1为穿越的缓冲节点
        if (currEventIdS < 0 || nextEventIdS < 0)
            return false;

        //<!-- 桥梁 -->
        mapMar.SetUpBridgeTilesLayer(currEventIdS);

        //<!-- 传送点检测 -->
        if(mapMar.CheckNodeTransfer(currEventIdS, true))
            return false;

        //<!-- 穿越点检测 -->
        if (mapMar.CheckNodeTransferX(currEventIdS, true))
            return false;

        //<!-- 桥面可走检测 -->
        if (!mapMar.MoveAbleInBridge(currEventIdS))
            return false;

        //<!-- 路人剧情检测 -->
        if (TSLayerDataMgr.Instance.TryTriggerMoveEvent(currEventIdS, tX, tY, roleDir))
            return false;

        //<!-- 下一个点的状态判断 -->
        int checkResult = mapMar.CheckJumpInPoint(roleDir, nextEventIdS, ref x, ref y);
        // A result of 0 blocks the step, 1 later jumps through RoleJump, and 2 needs the switch
        // check below; any other value walks through MoveRole.
        if (checkResult == 0)
            return false;

        //<!-- 节点可走性判断 -->
        if (!mapMar.CheckNodePass(tX + x, tY + y))
            return false;

        //<!-- 普通状态才有的碰撞检测 -->
        if (inLayer == MAP_LAYER.NORMAL && roleMar.CheckRoleCollision(this, tX + x, tY + y))
            return false;

        //<!--附加物体碰撞-->
        if (mapMar.CheckMutObjCollision(tX + x, tY + y, true))
            return false;

        //<!-- 该处不能走切换判断 -->
        if (checkResult == 2)
        {
            // Switching from walking to swimming consumes this step. Otherwise checkResult is
            // replaced by the switch result, so a 1 from it still causes a jump.
            if (mapMar.WalkToSwim(nextSwitchIdS))
                return false;

            checkResult = mapMar.SwitchMoveCheck(nextSwitchIdS);
            if (checkResult == 0)
                return false;
        }

        // 以下都是确认可走的步骤
        //<!--傻波衣跳过该点限制判断-->
        if (!mapMar.PassCheck(currEventIdS))
            return false;

        // 辅助
        if (henchman != null)
            henchman.FollowRole(this);

        // 走
        if (checkResult == 1)
            RoleJump(x, y);     //<!--传送--> 
        else
            MoveRole(x, y);     //<!--行走-->

        // True tells the caller that the role's state changed.
        return true;
    }

    protected override void OnFinishMove()
    {
        // Fetched once and passed to the fight handling and the encounter counter below.
        GameData gameData = DataManager.I.currData;

        //开始战斗
        bool isTaskEvent = mapMar.CheckTaskEventData(currStoryIdE);

        mapMar.PlayFCEffect(currFightIdE, this);
        // The fight effect plays before the fight is handled, and the task-event flag decides how
        // the fight is treated.
        mapMar.HandleToFight(currFightIdE, isTaskEvent, bAutomation, gameData);

        //打开关卡介绍
        mapMar.OpenLevel(currStoryIdE);

        //站标牌中途
        mapMar.DoorplateInForWard(currEventIdE);

        //打开副本大boss面板
        mapMar.OpenCopyBossPanel(nextEventIdS); //下个点显示

        // The no-encounter count only drops on manual steps, not on automated movement.
        if (!bAutomation)
            gameData.SubNoEncountCount(1);

        //<!-- 传送点触发 -->
        mapMar.CheckNodeTransfer(currEventIdE, false);

        //<!-- 穿越点触发 -->
        mapMar.CheckNodeTransferX(currEventIdE, false);

        //<!--检使用的道具-->
        mapMar.CheckMutObjTrigger(tX, tY);

        //<!--检查收集水果进度-->
        mapMar.CheckMapAnimShow(tX, tY, 19, 11);     //<! 水果

        // The base handling runs last, after all arrival triggers for this node.
        base.OnFinishMove();
    }

    public void SetRolePoint(int x, int y)
    {
        base.SetRolePoint(x, y);

        // Placing the player directly runs the same fruit-progress check as finishing a move.
        mapMar.CheckMapAnimShow(tX, tY, 19, 11);    //<!水果动画检查
    }
    #endregion Funs
}
