/// <summary>What a mission's steps count: nothing, collected items or defeated creatures.</summary>
public enum FuncType
{
    None = 0,
    CollectItems,
    DefeatPokemons,
}
