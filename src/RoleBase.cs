using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A role on the tile map (the player or an NPC). A step moves the role one tile (two for a jump)
/// over stepTime seconds; tX/tY already name the target tile while the step runs, so no other role
/// can step into it. When the step ends, the tile's event ids are read and OnFinishMove runs.
/// </summary>
public class RoleBase : MonoBehaviour
{
    public const float WalkTime = 0.25f;
    public const float RunTime = 0.15f;
    public const float JumpTime = 0.4f;
    public const float BikeTime = 0.1f;

    public int tX;
    public int tY;
    public RoleDir roleDir = RoleDir.down;
    /// <summary>MAP_LAYER the role walks at; roles collide only within one layer.</summary>
    public int inLayer = MAP_LAYER.NORMAL;
    /// <summary>Height of the role's head above its feet, in world units.</summary>
    public float roleHeight = 1.5f;

    public PlayState playState { get; private set; }
    public bool bRun { get; set; }
    public bool bMoving { get; private set; }

    /// <summary>Runs after ChangePlayState with the new state.</summary>
    public Action<PlayState> changeStateFinish;

    /// <summary>Scripted path being walked, and the units of it done (a turn counts as one).</summary>
    public MoveCtrlNode currMNode { get; private set; }
    public int mpCount { get; private set; }

    // Event ids read when a step starts (S) and when it ends (E).
    protected int currEventIdS;
    protected int nextEventIdS;
    protected int nextSwitchIdS;
    protected int currEventIdE;
    protected int currStoryIdE;
    protected int currFightIdE;

    protected MapManager mapMar { get { return MapManager.Instance; } }
    protected RoleManager roleMar { get { return RoleManager.Instance; } }

    readonly List<RoleBase> ignoreList = new List<RoleBase>();
    bool bIgnoreCollision;

    Action moveCB;
    /// <summary>Whether path steps wait for a free tile (a patrol) instead of walking blind (a cut scene).</summary>
    bool pathChecks;
    Vector3 stepFrom;
    Vector3 stepTo;
    float stepTime;
    float stepElapsed;
    bool stepJump;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (roleMar != null)
            roleMar.AddRole(this);
        UpdatePosition();
    }

    protected virtual void OnDestroy()
    {
        if (roleMar != null)
            roleMar.RemoveRole(this);
    }

    protected virtual void Update()
    {
        if (bMoving)
        {
            stepElapsed += Time.deltaTime;
            float t = Mathf.Clamp01(stepElapsed / stepTime);
            Vector3 p = Vector3.Lerp(stepFrom, stepTo, t);
            if (stepJump)
                p.y += Mathf.Sin(t * Mathf.PI) * 0.5f;
            transform.position = p;
            if (t >= 1f)
                EndStep();
        }
        if (!bMoving && currMNode != null)
            NextPathStep();
    }

    #region Steps

    /// <summary>Unit tile offset of a direction (up adds 1 to y).</summary>
    public static void DirOffset(RoleDir dir, out int x, out int y)
    {
        x = dir == RoleDir.left ? -1 : dir == RoleDir.right ? 1 : 0;
        y = dir == RoleDir.down ? -1 : dir == RoleDir.up ? 1 : 0;
    }

    /// <summary>
    /// A step asked by input: turns the role and tries to walk one tile through MoveRoleCheck.
    /// Returns whether the role set off.
    /// </summary>
    public bool Move(RoleDir dir)
    {
        if (bMoving || currMNode != null || dir == RoleDir.nullDir)
            return false;
        SetDirection(dir);
        int x, y;
        DirOffset(dir, out x, out y);
        ReadStartIds(x, y);
        return MoveRoleCheck(x, y);
    }

    void ReadStartIds(int x, int y)
    {
        MapManager m = mapMar;
        currEventIdS = m != null ? m.GetEventId(tX, tY) : 0;
        nextEventIdS = m != null ? m.GetEventId(tX + x, tY + y) : 0;
        nextSwitchIdS = m != null ? m.GetSwitchId(tX + x, tY + y) : 0;
    }

    /// <summary>
    /// Checks whether the step by (x, y) may start and starts it. Roles other than the player walk
    /// onto any passable tile that no role holds.
    /// </summary>
    protected virtual bool MoveRoleCheck(int x, int y)
    {
        if (mapMar != null && !mapMar.CheckNodePass(tX + x, tY + y))
            return false;
        if (roleMar != null && roleMar.CheckRoleCollision(this, tX + x, tY + y))
            return false;
        MoveRole(x, y);
        return true;
    }

    /// <summary>Walks by (x, y) tiles (one step).</summary>
    public void MoveRole(int x, int y)
    {
        BeginStep(x, y, PaceTime(), false);
    }

    /// <summary>Seconds a walking step takes: riding, running or walking.</summary>
    float PaceTime()
    {
        return playState == PlayState.bicycle ? BikeTime : bRun ? RunTime : WalkTime;
    }

    /// <summary>Hops by (x, y) tiles: over a ledge, or into and out of water.</summary>
    public void RoleJump(int x, int y)
    {
        BeginStep(x, y, JumpTime, true);
    }

    void BeginStep(int x, int y, float time, bool jump)
    {
        stepFrom = transform.position;
        tX += x;
        tY += y;
        stepTo = TilePosition(tX, tY);
        stepTime = Mathf.Max(time, 0.01f);
        stepElapsed = 0f;
        stepJump = jump;
        bMoving = true;
    }

    void EndStep()
    {
        bMoving = false;
        transform.position = stepTo;
        MapManager m = mapMar;
        currEventIdE = m != null ? m.GetEventId(tX, tY) : 0;
        currStoryIdE = m != null ? m.GetStoryId(tX, tY) : 0;
        currFightIdE = m != null ? m.GetFightId(tX, tY) : 0;
        OnFinishMove();
    }

    /// <summary>Runs when a step has reached its tile (the tile's E ids are read by then).</summary>
    protected virtual void OnFinishMove()
    {
    }

    #endregion

    #region Scripted paths

    /// <summary>
    /// Walks the node's moves one after the other without the map checks, then calls fl. The node
    /// is only read, so one node may be walked by several roles at once.
    /// </summary>
    public void StartMove(MoveCtrlNode node, Action fl = null)
    {
        StartPath(node, fl, false);
    }

    /// <summary>Walks a path; with checks each step waits until its tile is free.</summary>
    protected void StartPath(MoveCtrlNode node, Action fl, bool checks)
    {
        currMNode = node;
        mpCount = 0;
        moveCB = fl;
        pathChecks = checks;
        if (!bMoving)
            NextPathStep();
    }

    /// <summary>Resumes a saved path after its first mpCount units.</summary>
    public void StartMoveSL(MoveCtrlNode node, int count)
    {
        if (node == null)
            return;
        currMNode = node;
        mpCount = count;
        moveCB = null;
        pathChecks = false;
        if (!bMoving)
            NextPathStep();
    }

    /// <summary>Stops the path (the current step still ends on its tile); its callback is dropped.</summary>
    public void StopMove()
    {
        currMNode = null;
        mpCount = 0;
        moveCB = null;
    }

    void NextPathStep()
    {
        while (currMNode != null)
        {
            RoleDir dir;
            bool turnOnly;
            if (!currMNode.GetUnit(mpCount, out dir, out turnOnly))
            {
                Action cb = moveCB;
                currMNode = null;
                mpCount = 0;
                moveCB = null;
                if (cb != null)
                    cb();
                return;
            }
            MoveCtrlData data = currMNode.GetData(mpCount);
            SetDirection(dir);
            int x, y;
            DirOffset(dir, out x, out y);
            if (!turnOnly && pathChecks && !CanEnter(tX + x, tY + y))
                return;
            mpCount++;
            if (turnOnly)
                continue;
            BeginStep(x, y, data.interval > 0f ? data.interval : PaceTime(), false);
            return;
        }
    }

    bool CanEnter(int x, int y)
    {
        return (mapMar == null || mapMar.CheckNodePass(x, y)) && (roleMar == null || !roleMar.CheckRoleCollision(this, x, y));
    }

    #endregion

    #region Position and facing

    Vector3 TilePosition(int x, int y)
    {
        MapManager m = mapMar;
        return m != null ? m.GetTileWorldPosition(x, y, inLayer) : new Vector3(x, y, 0f);
    }

    void UpdatePosition()
    {
        transform.position = TilePosition(tX, tY);
    }

    /// <summary>Puts the role on (x, y) at once, ending any step or path.</summary>
    public void SetRolePoint(int x, int y)
    {
        bMoving = false;
        StopMove();
        tX = x;
        tY = y;
        UpdatePosition();
    }

    public void SetDirection(RoleDir dir)
    {
        if (dir != RoleDir.nullDir)
            roleDir = dir;
    }

    /// <summary>Faces the other role along the longer axis between them.</summary>
    public void TowardToRole(RoleBase role)
    {
        if (role == null)
            return;
        int dx = role.tX - tX;
        int dy = role.tY - tY;
        if (dx == 0 && dy == 0)
            return;
        if (Mathf.Abs(dx) > Mathf.Abs(dy))
            SetDirection(dx > 0 ? RoleDir.right : RoleDir.left);
        else
            SetDirection(dy > 0 ? RoleDir.up : RoleDir.down);
    }

    public float GetRoleHeight()
    {
        return roleHeight;
    }

    public void ChangePlayState(PlayState state)
    {
        playState = state;
        bRun = state == PlayState.run;
        if (changeStateFinish != null)
            changeStateFinish(state);
    }

    #endregion

    #region Collision

    public bool IsInPoint(int x, int y)
    {
        return tX == x && tY == y;
    }

    /// <summary>Whether this role stands on (x, y).</summary>
    public bool CheckCollision(int x, int y)
    {
        return gameObject.activeInHierarchy && IsInPoint(x, y);
    }

    /// <summary>
    /// Whether this role stops the moving role from entering (x, y): another active role of the
    /// same layer on that tile that neither side ignores.
    /// </summary>
    public bool CheckCollision(RoleBase role, int x, int y)
    {
        if (role == this || !CheckCollision(x, y) || inLayer != role.inLayer)
            return false;
        if (bIgnoreCollision && ignoreList.Contains(role))
            return false;
        if (role.bIgnoreCollision && role.ignoreList.Contains(this))
            return false;
        return true;
    }

    /// <summary>Sets the roles this one passes through (while UseIgnoreCollision is on).</summary>
    public void ResetIgnoreList(params RoleBase[] roles)
    {
        ignoreList.Clear();
        ignoreList.AddRange(roles);
    }

    public void UseIgnoreCollision(bool use)
    {
        bIgnoreCollision = use;
    }

    #endregion
}
