/*
 * Asset holding a list of ativeIndata records; GetData returns that same list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 礼包表 (Resources/ativeMgr).
/// </summary>
public class ativeMgr : ScriptableObject
{
    public List<ativeIndata> database = new List<ativeIndata>();

    public List<ativeIndata> GetData()
    {
        return database;
    }
}
