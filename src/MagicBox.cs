/// <summary>
/// Plain Item subclass that declares nothing beyond an empty constructor.
/// </summary>
public class MagicBox : Item
{
    public MagicBox()
    {
    }
}
