/*
 * Shows aura effects on the player for rank boosts and removes them once their counts run out.
 * RoleFX maps each boost value to a buff ID. LoadAuraFx asks BattleBuffMgr to load that ID, then
 * instantiates the prefab under the player in one of three slots, replacing whatever the slot
 * held. endFbx reads the current GameData, and for each category whose count is used up it drops
 * the rank from listRTC, resets it and destroys the slot's effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleBfx : MonoBehaviour {
	/// <summary>
	/// Effect slots, one per category; each holds the latest instance LoadAuraFx created for it.
	/// </summary>
	public GameObject AtkSatk;
	public GameObject DefSdef;
	public GameObject exp;

	public void RoleFX(RankTypeCount count)
    {
        // Values with no case here, such as Reset, load nothing.
        switch (count)
        {
            case RankTypeCount.SmallAtkSatk:
                //攻击 、特攻 小提升
                LoadAuraFx("3603");
                break;
            case RankTypeCount.BigAtkSatk:
                //攻击 、特攻 大提升
                LoadAuraFx("3604");
                break;
            case RankTypeCount.SmallDefSdef:
                //防御 、特防 小提升
                LoadAuraFx("3605");
                break;
            case RankTypeCount.BigDefSdef:
                //防御 、特防 大提升
                LoadAuraFx("3606");
                break;
            case RankTypeCount.SmallExp:
                //经验 小提升
                LoadAuraFx("3607");
                break;
            case RankTypeCount.BigExp:
                //经验 大提升
                LoadAuraFx("3608");
                break;

        }
    }

    void LoadAuraFx(string buffID)
    {
        // All work happens in the load callback, so the effect appears only after BattleBuffMgr
        // finishes loading; if GetPrefab returns null, nothing changes.
        MonoSingleton<BattleBuffMgr>.Instance.Load(buffID, () =>
        {
            var effectPrefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab(buffID);
            if (effectPrefab!=null)
            {
                var playerObj = PlayerControl.Instance.gameObject;
                // The first two IDs go to the AtkSatk slot, the next two to DefSdef, and any other
                // ID to exp. The old instance is destroyed first, so a slot never shows two auras.
                if (buffID == "3603" || buffID == "3604")
                {
                    if (AtkSatk != null)
                    {
                        Object.Destroy(AtkSatk);
                        AtkSatk = null;
                    }
                    AtkSatk = NGUITools.AddChild(playerObj, effectPrefab);
                    AtkSatk.transform.localPosition = new Vector3(0, 0, 0);
                }
                else if (buffID == "3605" || buffID == "3606")
                {
                    if (DefSdef != null)
                    {
                        Object.Destroy(DefSdef);
                        DefSdef = null;
                    }
                    DefSdef = NGUITools.AddChild(playerObj, effectPrefab);
                    DefSdef.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    if (exp != null)
                    {
                        Object.Destroy(exp);
                        exp = null;
                    }
                    exp = NGUITools.AddChild(playerObj, effectPrefab);
                    exp.transform.localPosition = new Vector3(0, 0, 0);
                }
                
                // The prefab is released by name once its instance exists under the player.
                MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() { effectPrefab.name });
            }
        });
    }


    public void endFbx()
    {
        GameData data = DataManager.I.currData;
        // Attack and defence clear at exactly zero, experience at zero or below. List.Remove drops
        // only the first matching entry.
        if(data.atkItemCount == 0)
        {
            data.listRTC.Remove(data.Yatk);
            data.Yatk = RankTypeCount.Reset;
            if(AtkSatk != null)
            {
                Object.Destroy(AtkSatk);
            }
        }
        if (data.defItemCount == 0)
        {
            data.listRTC.Remove(data.Ydef);
            data.Ydef = RankTypeCount.Reset;
            if (DefSdef != null)
            {
                Object.Destroy(DefSdef);
            }
        }
        if (data.expCount <= 0)
        {
            data.listRTC.Remove(data.Yexp);
            data.Yexp = RankTypeCount.Reset;
            if (exp != null)
            {
                Object.Destroy(exp);
            }
        }
    }
    /// <summary>
    /// Replaces every entry equal to oldRank with newrank, or appends newrank if none matched.
    /// Example: [SmallExp, BigAtkSatk] with oldRank SmallExp and newrank BigExp becomes [BigExp,
    /// BigAtkSatk]; with oldRank Reset it becomes [SmallExp, BigAtkSatk, BigExp].
    /// </summary>
    private void loadFbx(RankTypeCount newrank, RankTypeCount oldRank)//载入光环
    {
        GameData data = DataManager.I.currData;
        bool replaced = false;
        for (var i=0; i<data.listRTC.Count; i++)
        {
            if (data.listRTC[i] == oldRank)
            {
                data.listRTC[i] = newrank;
                replaced = true;
            }
        }
        if (!replaced)
        {
            data.listRTC.Add(newrank);
        }
    }
}
