/// <summary>
/// The six stats of a creature, in the order PokemonAbility stores them.
/// </summary>
public enum Abilities
{
    Health = 0,
    Attack = 1,
    Defence = 2,
    SpecificAttack = 3,
    SpecificDefence = 4,
    Speed = 5
}
