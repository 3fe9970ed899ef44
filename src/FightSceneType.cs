/// <summary>
/// The backdrop a battle is fought on.
/// </summary>
public enum FightSceneType
{
    Default = 0,
    Wind
}
