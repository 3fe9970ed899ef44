/// <summary>
/// The height a role walks at (RoleBase.inLayer): on the ground, or up on a bridge deck. Roles
/// collide only with roles in the same layer.
/// </summary>
public static class MAP_LAYER
{
    public const int NORMAL = 0;
    public const int BRIDGE = 1;
}
