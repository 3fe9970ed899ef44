/// <summary>
/// Build settings held for the whole game: version2 marks the second edition's build, which uses
/// its own art sets (the host sets it before the first scene).
/// </summary>
public static class InstanceHolder
{
    public static bool version2;

    public static bool IsVersion2()
    {
        return version2;
    }
}
