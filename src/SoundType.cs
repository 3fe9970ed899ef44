/// <summary>
/// The game's sound effects; each plays the clip named after its value.
/// </summary>
public enum SoundType
{
    Click,
    UnClick,
    GetReward,
    GameRewarded,
    TaskStart,
    TaskEnd,
    GetNewSkills,
    PutOnEuqip,
    RemoveEuquip,
    UpGrade,
    EvolveStr,
    EvolveEnd,
    ExcalamationMark,
}
