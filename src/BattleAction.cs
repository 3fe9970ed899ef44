/// <summary>
/// One action a BattlePlayer gives for a turn: a skill (on target), an item (on actioner), a
/// catch, a switch (actioner out, target in), an entry, running away or a pass.
/// </summary>
public class BattleAction
{
    public BattlePlayer player;
    public MainAction mainAction = MainAction.Skill;
    public PkmPairTarget actioner;
    public PkmPairTarget target;
    public int skillId;
    public int itemId;
}
