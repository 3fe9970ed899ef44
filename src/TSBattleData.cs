/*
 * Describes one battle layer, with its AI creature ids, a level, stat multipliers and an exp
 * value, and starts that battle.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TSBattleData
{
    public int layer;
    public int[] aiId;
    public int lv;
    public float hp;
    public float atk;
    public float def;
    public float satk;
    public float sdef;
    public float spe;
    public float exp;

    public void StartBattle(int index, System.Action<BattleResult> callback)
    {
        // Moves the chosen AI creature to the front and keeps the rest in order: aiId [11, 22, 33]
        // with index 2 gives [33, 11, 22].
        List<int> pokemonList = new List<int>();
        pokemonList.AddRange(aiId);
        int mainId = aiId[index];
        pokemonList.RemoveAt(index);
        pokemonList.Insert(0, mainId);

        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        BattleMgr.Instance.AddPlayer(BattlePlayer.GenerateAIPlayer(pokemonList));
        // The layer's scaling is applied to each creature that BattlePkm.GetAll returns once both
        // players have been added, before the battle starts.
        List<BattlePkm> pkmList = BattlePkm.GetAll();
        for (int j = 0, j2 = pkmList.Count; j < j2; j++)
        {
            pkmList[j].ApplyTSBattleScale(this);
        }

        // 常规消耗PP，HP会回卡，如果进入塔的话，HP不会回卡。
        BattleMgr.Instance.NotAllResetHPAndPPWhenBattleEnd();

        BattleMgr.Instance.StartBattle(BattleMode.SpaceTimeGate, FightSceneType.Default, callback);
    }
}
