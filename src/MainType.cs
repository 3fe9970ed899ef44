/// <summary>Main line or side mission.</summary>
public enum MainType
{
    Main = 0,
    Side,
}
