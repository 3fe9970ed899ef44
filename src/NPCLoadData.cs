/*
 * Serializable save record of one NPC: its key, map and game area, task sign, mission id, position
 * flag and x/y, facing direction, animation, load and battle state, and escape and block flags.
 */
using System;
using UnityEngine;

[Serializable]
public class NPCLoadData
{
    public string key;

    public bool presentedsBool;

    public MapAreaType mapType;

    public GameAreaType areaType;

    public TaskSignType taskSignType;

    public int missionId;

    public bool usePositionSettings;

    public int x;

    public int y;

    public RoleDir dir;

    public bool inDefaultAnim;

    public LoadState loadState;

    public NPCBattleState battleState;

    public bool isEscaped;

    public bool ignoreBlock;
}
