/// <summary>
/// The creature skill book: taught from the backpack's creature picker, it sets NotFoundObj so
/// that the new-skill panel hides the picker (Backpack_SelectPanel) once the player has chosen.
/// </summary>
public static class ElvesSkillBook
{
    public static bool NotFoundObj;
}
