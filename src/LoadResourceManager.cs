using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's prefabs: panels (one bundle each, named after the GameUIType), effects and
/// NPC bodies. Every load hands a new object to its callback.
/// </summary>
public class LoadResourceManager : MonoSingleton<LoadResourceManager>
{
    /// <summary>
    /// Panels whose prefab is named differently from the component that drives it.
    /// </summary>
    private static readonly Dictionary<GameUIType, string> panelPrefabs = new Dictionary<GameUIType, string>
    {
        { GameUIType.panel_Mall, "Panel_Mall" },
        { GameUIType.Backpack_SelectPanel, "Panel_Backpack_SelectPanel" },
        { GameUIType.pnl_bubbing_dialog, "UIBubbing" },
        { GameUIType.pnl_timespace, "UITimeSpace" },
        { GameUIType.pnl_timespace_layer, "UITimeSpaceLayer" },
        { GameUIType.Panel_GetCeleMonsterData, "UICapturedTip" },
    };

    public void LoadGameUIType(GameUIType type, Action<GameObject> callback)
    {
        string prefab;
        if (!panelPrefabs.TryGetValue(type, out prefab))
        {
            prefab = type.ToString();
        }
        LoadObject(type.ToString() + ".unity3d", prefab, callback);
    }

    public void LoadObject(string bundleName, string assetName, Action<GameObject> callback)
    {
        MonoSingleton<ABundleLoad>.Instance.LoadABundleByName(bundleName, assetName, callback);
    }

    /// <summary>
    /// The effect's root carries the ParticleSystem that PlayMutAnim plays.
    /// </summary>
    public void LoadMutAnim(MutAnimType type, Action<GameObject> callback)
    {
        LoadObject("mutanim.unity3d", type.ToString(), go =>
        {
            if (go.GetComponent<ParticleSystem>() == null)
            {
                go.AddComponent<ParticleSystem>();
            }
            if (callback != null)
            {
                callback(go);
            }
        });
    }

    /// <summary>
    /// An NPC body of the given look, with its NPCBase.
    /// </summary>
    public void LoadNPC(NPCType type, Action<GameObject> callback)
    {
        LoadObject("npc_" + type.ToString().ToLower() + ".unity3d", type.ToString(), go =>
        {
            if (go.GetComponent<NPCBase>() == null)
            {
                go.AddComponent<NPCBase>();
            }
            if (callback != null)
            {
                callback(go);
            }
        });
    }
}
