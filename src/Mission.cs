using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One registered mission: its row in MissionDataMgr, its progress (state, step, the child shown in
/// the panel) and its place in a group (parent and childs). The base behaviour counts steps and
/// hands the main line on; the Mission_* scripts override HandleParam with their scenes.
/// </summary>
public class Mission
{
    /// <summary>
    /// The one state scale (0 Init, 1 open, 2 in progress, 3 done, 4 finished) under the names the
    /// scripts use. It converts to and from int, since `state` is read and saved as int.
    /// </summary>
    [Serializable]
    public struct State
    {
        public static readonly State Init = 0;
        public static readonly State Ready = 1;
        public static readonly State UnLocked = 1;
        public static readonly State Show = 1;
        public static readonly State Proccessing = 2;
        public static readonly State Accepted = 2;
        public static readonly State PickUped = 2;
        public static readonly State Enable = 2;
        public static readonly State Accomplished = 3;
        public static readonly State Completed = 3;
        public static readonly State Finish = 4;

        public int value;

        public static implicit operator int(State s) { return s.value; }
        public static implicit operator State(int v) { return new State { value = v }; }
    }

    /// <summary>
    /// The mission whose story scene is running; MissionManager starts no other story meanwhile.
    /// </summary>
    public static Mission storying;

    public MissionDataInDB database;
    public int state;
    public int step;
    /// <summary>The child shown in the mission panel (saved as targetIdInPanel).</summary>
    public int target;
    public Mission parent;
    public List<Mission> childs;

    // Set by Init before registration; -1 leaves the row's value.
    private int initTargetId = -1;
    private int initTargetCount = -1;

    public int hashId { get { return database.hashId; } }
    public MainType mainType { get { return database.mainType; } }
    public FuncType funcType { get { return database.funcType; } }
    public NotHideType notHideType { get { return database.notHideType; } }
    public bool showInPanel { get { return database.showInPanel; } }
    public List<int> awards { get { return database.awards; } }
    public List<int> awardsAmount { get { return database.awardsAmount; } }
    public List<int> pickUpDialogIds { get { return database.pickUpDialogIds; } }
    public int pickUpDialogId { get { return database.pickUpDialogIds.Count > 0 ? database.pickUpDialogIds[0] : -1; } }
    public int successDialogId { get { return database.successDialogId; } }
    public int undoneDialogId { get { return database.undoneDialogId; } }
    /// <summary>The item or creature that the counters count.</summary>
    public int targetId { get { return initTargetId >= 0 ? initTargetId : database.targetId; } }
    /// <summary>The steps that complete the mission; 0 means steps never complete it.</summary>
    public int targetCount { get { return initTargetCount >= 0 ? initTargetCount : database.targetCount; } }

    /// <summary>
    /// Sets what the counters count (an item or creature id) and, when given, how many.
    /// </summary>
    public void Init(int targetId, int count = -1)
    {
        initTargetId = targetId;
        initTargetCount = count;
    }

    /// <summary>
    /// Base handling: a floor report moves the step up to the floor reached, any other parameter
    /// counts one step. Counting missions (items, creatures) only count through their counters.
    /// </summary>
    public virtual void HandleParam(MissionParam mp)
    {
        STFloors floors = mp as STFloors;
        if (floors != null)
        {
            if (floors.currentfloor > step)
            {
                AddStep(floors.currentfloor - step);
            }
            return;
        }
        if (funcType == FuncType.CollectItems || funcType == FuncType.DefeatPokemons)
        {
            return;
        }
        AddStep();
    }

    public void SetState(State s)
    {
        SetState((int)s);
    }

    /// <summary>
    /// Sets the state and passes the change on: the parent follows its children (in progress once
    /// one has started, finished with its last one), a group taken up starts its first step, a
    /// done step opens the next one, a story ends, and reaching Finish grants the awards, leaves
    /// no step of the group below done and opens the side missions that wait for it.
    /// </summary>
    public void SetState(int s)
    {
        // A parent set to done whose last step is done is finished at once.
        if (s == State.Completed && HasChildMissions() && childs[childs.Count - 1].state >= State.Completed)
        {
            s = State.Finish;
        }
        int old = state;
        state = s;
        if (s == State.Proccessing && old < State.Proccessing)
        {
            // A step becoming in progress shows the task objects tied to it.
            MonoSingleton<MapManager>.Instance.ActiveTaskMutObj(hashId);
        }

        // A group taken up starts its first step.
        if (s == State.Proccessing && HasChildMissions() && !childs.Exists(c => c.state >= State.Proccessing))
        {
            childs[0].SetState(State.Proccessing);
        }
        if (s >= State.Completed)
        {
            storying = null;
            if (!HasChildMissions())
            {
                Mission next = mainType == MainType.Main ? GetNextMainMission() : GetNextSibling();
                if (next != null && next.state < State.Proccessing)
                {
                    next.SetState(State.Proccessing);
                }
            }
        }
        if (s >= State.Finish && HasChildMissions())
        {
            // A finished group leaves none of its steps below done (a tile of a step would replay).
            childs.ForEach(c => c.state = Math.Max(c.state, (int)State.Completed));
        }
        if (s >= State.Finish && old < State.Finish && awards.Count > 0)
        {
            MonoSingleton<MissionManager>.Instance.ApplyAwards(awards, awardsAmount);
        }
        if (s >= State.Finish && old < State.Finish)
        {
            Mission_S_29_1.Open(hashId);
        }
        if (parent != null)
        {
            parent.OnChildState(this);
        }
    }

    private void OnChildState(Mission child)
    {
        target = child.hashId;
        if (child.state >= State.Completed)
        {
            Mission next = child.GetNextSibling();
            if (next == null)
            {
                if (state < State.Finish)
                {
                    SetState(State.Finish);
                }
                return;
            }
            target = next.hashId;
        }
        int follow = Math.Min(child.state, (int)State.Proccessing);
        if (state < follow)
        {
            SetState(follow);
        }
    }

    /// <summary>
    /// Counts n steps of a mission in progress; reaching targetCount completes it.
    /// </summary>
    public void AddStep(int n = 1)
    {
        if (state != State.Proccessing)
        {
            return;
        }
        step += n;
        if (targetCount > 0 && step >= targetCount && state < State.Completed)
        {
            SetState(State.Completed);
        }
    }

    public int GetCurentStep()
    {
        return step;
    }

    /// <summary>
    /// The id of the next main-line step: the next child of this group, or the first child of the
    /// next main group. -1 when there is none.
    /// </summary>
    public int GetNextMainMissionId()
    {
        Mission next = GetNextMainMission();
        return next == null ? -1 : next.hashId;
    }

    private Mission GetNextMainMission()
    {
        Mission next = GetNextSibling();
        if (next != null || parent == null)
        {
            return next;
        }
        Mission group = null;
        List<Mission> mains = MonoSingleton<MissionManager>.Instance.GetMissions(MainType.Main);
        for (int i = 0, imax = mains.Count; i < imax; i++)
        {
            Mission m = mains[i];
            if (m.HasChildMissions() && m.parent == null && m.hashId > parent.hashId && (group == null || m.hashId < group.hashId))
            {
                group = m;
            }
        }
        return group == null ? null : group.childs[0];
    }

    private Mission GetNextSibling()
    {
        if (parent == null)
        {
            return null;
        }
        int i = parent.childs.IndexOf(this);
        return i + 1 < parent.childs.Count ? parent.childs[i + 1] : null;
    }

    /// <summary>
    /// Fights the mission's story battle (the StoryBattle row of battleId, or of this mission when
    /// -1) on its scene, or on sceneType when given. When lost and failEndsStory is true, the story
    /// ends and control comes back before lose runs; otherwise lose carries the scene on.
    /// </summary>
    public void StartStroyBattle(Action win, Action lose = null, bool failEndsStory = true, int battleId = -1, int sceneType = -1)
    {
        StoryBattle sb = MonoSingleton<MissionManager>.Instance.GetStoryBattle(battleId < 0 ? hashId : battleId);
        if (sb == null)
        {
            // No battle row: the scene goes on as if won rather than leaving the player locked.
            if (win != null)
            {
                win();
            }
            return;
        }
        BattleMgr mgr = MonoSingleton<BattleMgr>.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        BattlePlayer enemy = string.IsNullOrEmpty(sb.npcKey) ? null : BattlePlayer.GenerateStoryPlayer(sb.npcKey, sb.aiIds);
        mgr.AddPlayer(enemy ?? BattlePlayer.GenerateAIPlayer(sb.aiIds));
        mgr.StartBattle(BattleMode.Story, sceneType < 0 ? sb.sceneType : (FightSceneType)sceneType, result =>
        {
            if (result.leftWinner)
            {
                if (win != null)
                {
                    win();
                }
                return;
            }
            if (failEndsStory)
            {
                storying = null;
                GameUIControl.Instance.AllowControl();
            }
            if (lose != null)
            {
                lose();
            }
        });
    }

    /// <summary>
    /// A mission whose row marks its story battle hidden fights it as soon as its NPC sends the
    /// parameter, with no scene; winning completes it. True when the battle was started.
    /// </summary>
    public bool StartHideStoryBattle(MissionParam mp)
    {
        BattleMissionParam bmp = mp as BattleMissionParam;
        if (bmp == null || !database.hideStoryBattle || state != State.Proccessing)
        {
            return false;
        }
        if (bmp.npc != null)
        {
            bmp.npc.RemoveTaskSign();
        }
        StartStroyBattle(() => SetState(State.Completed));
        return true;
    }

    /// <summary>
    /// Gives the NPC of the key to found and then runs next: at once when the NPC is in the current
    /// area. Otherwise notFound runs when given, or else both wait until the NPC is loaded.
    /// </summary>
    public void FindNPCInCurrArea(Action<NPCBase> found, string key, Action next, Action notFound = null)
    {
        Action<NPCBase> go = npc =>
        {
            if (found != null)
            {
                found(npc);
            }
            if (next != null)
            {
                next();
            }
        };
        NPCBase now = RoleManager.Instance.GetNPCByNameKey(key);
        if (now != null)
        {
            go(now);
        }
        else if (notFound != null)
        {
            notFound();
        }
        else
        {
            RoleManager.Instance.FindNPCInCurrArea(key, go);
        }
    }

    #region Save data
    public void SetUpDefaultData()
    {
        state = database == null ? 0 : database.defaultState;
        step = 0;
        target = 0;
    }

    public void LoadData(MissionData md)
    {
        state = md.state;
        step = md.step;
        target = md.targetIdInPanel;
    }

    public MissionData GetData()
    {
        return new MissionData { hashId = hashId, state = state, step = step, targetIdInPanel = target };
    }

    /// <summary>
    /// After a load, a group's state follows its steps (finished with its last one, else in
    /// progress once one has started, else at most in progress) and its panel target is the first
    /// step not done.
    /// </summary>
    public void AdjustState()
    {
        if (!HasChildMissions())
        {
            return;
        }
        Mission last = childs[childs.Count - 1];
        if (last.state >= State.Completed)
        {
            state = State.Finish;
            target = last.hashId;
            return;
        }
        state = childs.Exists(c => c.state >= State.Proccessing) ? (int)State.Proccessing : Math.Min(state, (int)State.Proccessing);
        for (int i = 0, imax = childs.Count; i < imax; i++)
        {
            Mission c = childs[i];
            if (c.state < State.Completed && (GetChild(target) == null || GetChild(target).state >= State.Completed))
            {
                target = c.hashId;
            }
        }
    }
    #endregion

    #region Counters
    /// <summary>True when the item is the one counted and the count is reached.</summary>
    public virtual bool UpdateItemAmount(int itemId)
    {
        return Count(itemId);
    }

    /// <summary>True when the creature is the one counted and the count is reached.</summary>
    public virtual bool UpdatePkmAmount(int pkmId)
    {
        // Init names an AI setting of the tables; a battle reports the creature's kind.
        PokemonAISetting ai = PokemonMgr.Instance.GetPokemonAISettings(targetId);
        return ai != null && ai.pokemonId == pkmId && Count(targetId);
    }

    private bool Count(int id)
    {
        if (id != targetId)
        {
            return false;
        }
        step++;
        return step >= targetCount;
    }

    public bool ShowInDialogUI()
    {
        return notHideType != NotHideType.TalkManyTimes || step >= targetCount;
    }

    /// <summary>A mission hidden until talked about enough times counts one talk.</summary>
    public void UpdateDialogTimes()
    {
        step++;
    }
    #endregion

    #region Links
    public bool HasChildMissions()
    {
        return childs != null && childs.Count > 0;
    }

    public bool HasParentMission()
    {
        return parent != null;
    }

    public bool IsFirstMissionInParent()
    {
        return parent != null && parent.childs[0] == this;
    }

    private Mission GetChild(int id)
    {
        return childs.Find(c => c.hashId == id);
    }
    #endregion

    #region Texts
    public DialogDataInDB GetDialog(DialogType type)
    {
        int id = type == DialogType.PickUp ? pickUpDialogId : type == DialogType.Success ? successDialogId : undoneDialogId;
        return DialogMgr.Instance.GetDialogDataInDB(id);
    }

    /// <summary>
    /// True, with its dialog, when talking to the NPC of the key is a hidden step of this mission.
    /// </summary>
    public virtual bool CheckHideTaskDialog(string npcKey, out int hideId)
    {
        int i = database.hideNpcKeys.IndexOf(npcKey);
        hideId = i >= 0 && i < database.hideDialogIds.Count ? database.hideDialogIds[i] : -1;
        return hideId >= 0;
    }

    public string GetTitle()
    {
        return Localization.Get(database.nameKey);
    }

    public string GetTitleWithUnderLine()
    {
        return "[u]" + GetTitle() + "[/u]";
    }

    /// <summary>The title, in the colour given once the mission is picked up.</summary>
    public string GetTitleWithState(Color c)
    {
        if (state < State.PickUped)
        {
            return GetTitle();
        }
        Color32 c32 = c;
        return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", c32.r, c32.g, c32.b, GetTitle());
    }

    /// <summary>
    /// What to do: a group shows the step in its panel target; a counted mission adds its count.
    /// </summary>
    public string GetTargetDesc()
    {
        Mission child = HasChildMissions() ? GetChild(target) : null;
        if (child != null)
        {
            return child.GetTargetDesc();
        }
        string desc = Localization.Get(database.descKey);
        return targetCount > 0 ? string.Format("{0} ({1}/{2})", desc, Math.Min(step, targetCount), targetCount) : desc;
    }

    public string GetPickUpNPCName()
    {
        return Localization.Get(database.npcKey);
    }

    public string GetPickUpIconName()
    {
        return database.npcIcon;
    }
    #endregion
}
