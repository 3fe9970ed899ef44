/// <summary>
/// Lapses for some turns: as Buff_FailureToUse, its skills fail for turns turns (the buff's life).
/// </summary>
public class Buff_lapse : Buff_FailureToUse
{
}
