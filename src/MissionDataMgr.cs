/*
 * Holds serialized lists of missions, awards and story battles as a Unity asset. It looks each one
 * up by hashId with a linear scan that returns the first match or null. The grant methods resolve
 * ids through GetAward, log a warning and return false on the first missing or failed award.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionDataMgr : ScriptableObject {
    /*——————————————字段、屬性—————————————*/
  	[SerializeField] private List<MissionAward> awards=new List<MissionAward>();
    [SerializeField] private List<StoryBattle> battles=new List<StoryBattle>();
    /// <summary>
    /// Lookups compare only hashId, so with duplicate ids the earliest entry in the list wins.
    /// </summary>
    [SerializeField] private List<MissionDataInDB> missions=new List<MissionDataInDB>();

    /*———————————————函數——————————————————*/
    public MissionDataInDB GetMission(int missionId){
        int i = 0,k = missions.Count;
        for (; i<k; i++){
            var ms = missions[i];
            if (ms.hashId == missionId) {
                return ms;
            }
        }

        return null;
    }

    public MissionAward GetAward( int awardId ) {
        int i = 0,k = awards.Count;

        for (; i<k; i++) {
            var award = awards[i];
            if (award.hashId == awardId) {
                return award;
            }
        }
        return null;
    }

    /// <summary>
    /// Pairs awardIds[i] with amounts[i], so amounts needs at least as many entries as awardIds. On
    /// a failure, awards already granted earlier in the loop stay granted.
    /// </summary>
    public bool ApplyAwards(List<int> awardIds, List<int> amounts){
        int num = awardIds.Count;

        for(int i=0; i<num; i++){
            MissionAward award = this.GetAward(awardIds[i]);
            if(award == null){
                Debug.LogWarning("[Error] 沒有對應獎勵, id = "+awardIds[i]);
                return false;
            }

            if(!award.TryGet(amounts[i])){
                Debug.LogWarning("[Error] 獲得獎勵失敗, id = "+awardIds[i]);
                return false;
            }
        }

        return true;
    }

    public bool ApplyAwards(int awardId, int amount){
        MissionAward award = this.GetAward(awardId);
        if(award == null){
            Debug.LogWarning("[Error] 沒有對應獎勵, id = "+awardId);
            return false;
        }

        // Unlike the list overload, this one grants through TryGetNoShowAward rather than TryGet.
        if(!award.TryGetNoShowAward(amount)){
            Debug.LogWarning("[Error] 獲得獎勵失敗, id = "+awardId);
            return false;
        }

        return true;
    }

    public StoryBattle GetStoryBattle(int storyBattleMissionId) {
        int i=0,k=battles.Count;
        for(; i<k; i++) {
            StoryBattle sb=battles[i];
            if (sb.hashId == storyBattleMissionId) {
                    return sb;
            }
        }

        // Only this lookup logs a warning on a miss; GetMission and GetAward return null silently.
        Debug.LogWarning("[Error] 查找劇情任務戰鬥信息失敗， id = "+storyBattleMissionId);
        return null;
    }
}
