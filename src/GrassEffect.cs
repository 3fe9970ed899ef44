using UnityEngine;

/// <summary>
/// The rustle shown at a role's feet when it steps into grass: a short-lived effect object.
/// </summary>
public class GrassEffect : MonoBehaviour
{
    public float showTime = 0.3f;

    /// <summary>How many times the effect has played, and for whom last.</summary>
    public int playCount { get; private set; }
    public RoleBase lastRole { get; private set; }

    public void PlayEF(RoleBase role)
    {
        GameObject ef = new GameObject("GrassEF");
        ef.transform.SetParent(transform, false);
        ef.transform.position = role.transform.position;
        Destroy(ef, showTime);
        playCount++;
        lastRole = role;
    }
}
