/// <summary>
/// The mission sign over an NPC's head: accept or continue a main (M) or side (S) mission, or
/// finish one.
/// </summary>
public enum TaskSignType
{
    None = 0,
    AcceptM,
    AcceptS,
    ContinueM,
    ContinueS,
    FinishM,
    FinishS,
}
