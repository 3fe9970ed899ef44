using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC on the map. nameKey names it (and its dialog texts); fixedData is its table record and
/// loadData its saved state (where it stands, its mission sign, whether it battles).
/// </summary>
public class NPCBase : RoleBase
{
    /// <summary>Seconds an NPC stands still after StopMove before it walks its patrol again.</summary>
    public const float PatrolPause = 3f;

    public string nameKey;
    public NPCCData fixedData;

    /// <summary>The mission sign shown over the head, or null.</summary>
    public GameObject taskSign { get; private set; }
    public TaskSignType taskSignType { get; private set; }

    NPCLoadData loadDataRef;
    List<MoveCtrlNode> patrol;
    int patrolIndex;
    float patrolAt;

    /// <summary>
    /// The saved state of this NPC: task NPCs keep one record by key, the others one per key and
    /// game area.
    /// </summary>
    public NPCLoadData loadData
    {
        get
        {
            if (loadDataRef == null && DataManager.I != null && DataManager.I.currData != null)
            {
                GameData data = DataManager.I.currData;
                NPCCData fd = fixedData;
                if (fd != null && fd.roleFunType != RoleFunType.Task)
                    loadDataRef = data.GetNPCLoadData(nameKey, fd.gameArea);
                else
                    loadDataRef = data.GetTaskNPCLoadData(nameKey) ?? data.GetNPCLoadData(nameKey);
            }
            return loadDataRef;
        }
        set { loadDataRef = value; }
    }

    /// <summary>Paths the NPC walks in turn while it has nothing else to do.</summary>
    public void SetPatrol(List<MoveCtrlNode> nodes)
    {
        patrol = nodes;
        patrolIndex = 0;
    }

    protected override void Update()
    {
        base.Update();
        if (!bMoving && currMNode == null && patrol != null && patrol.Count > 0 && Time.time >= patrolAt)
        {
            MoveCtrlNode node = patrol[patrolIndex];
            patrolIndex = (patrolIndex + 1) % patrol.Count;
            StartPath(node, null, true);
        }
    }

    /// <summary>Stops the NPC (a talk or a cut scene); a patrol resumes PatrolPause seconds later.</summary>
    public new void StopMove()
    {
        base.StopMove();
        patrolAt = Time.time + PatrolPause;
    }

    protected override void OnFinishMove()
    {
        base.OnFinishMove();
        if (mapMar != null && mapMar.CheckInGrass(tX, tY))
            mapMar.GetGrassEffect().PlayEF(this);
    }

    /// <summary>
    /// Keeps a companion next to the leader: called before the leader steps, it walks onto the
    /// leader's tile, or jumps there when it is not beside the leader.
    /// </summary>
    public void FollowRole(RoleBase leader)
    {
        int dx = leader.tX - tX;
        int dy = leader.tY - tY;
        if (Mathf.Abs(dx) + Mathf.Abs(dy) != 1 || bMoving)
        {
            SetRolePoint(leader.tX, leader.tY);
            SetDirection(leader.roleDir);
            return;
        }
        RoleDir dir = dx > 0 ? RoleDir.right : dx < 0 ? RoleDir.left : dy > 0 ? RoleDir.up : RoleDir.down;
        SetDirection(dir);
        bRun = leader.bRun;
        MoveRole(dx, dy);
    }

    /// <summary>Shows a mission sign over the head and keeps it in the saved state.</summary>
    public void AddTaskSign(TaskSignType type)
    {
        if (taskSign != null)
            Destroy(taskSign);
        taskSign = new GameObject("TaskSign_" + type);
        taskSign.transform.SetParent(transform, false);
        taskSign.transform.localPosition = new Vector3(0f, GetRoleHeight(), 0f);
        taskSignType = type;
        if (loadData != null)
            loadData.taskSignType = type;
    }

    public void RemoveTaskSign()
    {
        if (taskSign != null)
            Destroy(taskSign);
        taskSign = null;
        taskSignType = TaskSignType.None;
        if (loadData != null)
            loadData.taskSignType = TaskSignType.None;
    }
}
