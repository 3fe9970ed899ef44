using System;
using System.Collections.Generic;

/// <summary>
/// What a skill effect plays for: the user, the targets, how many hits, and what to do on each
/// hit and at the end.
/// </summary>
public class SkillFxAnimInfo
{
    public BattlePkm user;
    public List<BattlePkm> targets = new List<BattlePkm>();
    public int hitTimes = 1;
    /// <summary>Called with the hit's number, from 1.</summary>
    public Action<int> onHit;
    public Action onFinished;
}
