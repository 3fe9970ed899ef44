using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天兽挑战: the challenge of a celestial monster. BattleStart fights it with the party as it stands
/// (with the borrowed creature when the rent panel put one in); after the battle a borrowed
/// creature leaves and the own party is put back.
/// </summary>
public class Panel_CelestialMonstersChallange : MonoBehaviour
{
    public static Panel_CelestialMonstersChallange Instance { get; private set; }

    /// <summary>The AI ids of the monster challenged.</summary>
    [HideInInspector]
    public List<int> aiIds = new List<int>();

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void BattleStart()
    {
        if (!BattleMgr.CanStartBattle())
        {
            return;
        }
        BattleMgr mgr = BattleMgr.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        mgr.AddPlayer(BattlePlayer.GenerateCelestialMonsterPlayer(aiIds));
        mgr.StartBattle(BattleMode.GodMonster, FightSceneType.Default, result =>
        {
            GameData data = DataManager.I.currData;
            if (data.isUsePkmRentToFighting)
            {
                data.isUsePkmRentToFighting = false;
                data.ResetPokemonBag(true);
            }
        });
    }
}
