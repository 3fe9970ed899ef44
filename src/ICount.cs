/// <summary>
/// The amount chosen in a picker, which its callback can change (a machine sets it to zero, so
/// the picker spends nothing itself).
/// </summary>
public interface ICount
{
    int count { get; set; }
}
