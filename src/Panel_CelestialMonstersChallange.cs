using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天兽挑战: the challenge of a celestial monster. BattleStart fights it with the party as it stands
/// (with the borrowed creature when the rent panel put one in); after such a battle the fighting
/// screen stays up under the panel that asks the lender for friendship, whose OK and cancel put
/// the own party back and close both.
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
        bool rent = DataManager.I.currData.isUsePkmRentToFighting;
        if (rent)
        {
            mgr.NotDeletePanelWhenBattleEnd();
        }
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        mgr.AddPlayer(BattlePlayer.GenerateCelestialMonsterPlayer(aiIds));
        mgr.StartBattle(BattleMode.GodMonster, FightSceneType.Default, result =>
        {
            if (rent)
            {
                GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_SendToAddFriendMessage,
                    go => go.GetComponent<Panel_SendToAddFriendMessage>().ShowPanel());
            }
        });
    }
}
