/// <summary>
/// NPCCData.target: the role spawned for the record in the loaded area (null when it is not
/// there), whose object name gives the NPC's icon and bust names.
/// </summary>
public static class NPCCDataTarget
{
    extension(NPCCData n)
    {
        public RoleBase target
        {
            get { return RoleManager.Instance != null ? RoleManager.Instance.GetNPC(n) : null; }
        }
    }
}
