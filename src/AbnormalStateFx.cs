using UnityEngine;

/// <summary>
/// The lasting effect of an abnormal state on a creature's view: shown while the state lasts.
/// </summary>
public class AbnormalStateFx : MonoBehaviour
{
    [SerializeField] private ParticleSystem ps;

    public BattlePkm target { get; private set; }

    /// <summary>
    /// Follows the creature's view and plays (looping) until Stop.
    /// </summary>
    public void Play(BattlePkm bp)
    {
        target = bp;
        FightElvesControl view = bp == null ? null : bp.GetControl();
        if (view != null)
            transform.SetParent(view.transform, false);
        gameObject.SetActive(true);
        if (ps != null)
        {
            ps.loop = true;
            ps.Play();
        }
    }

    public void Stop()
    {
        if (ps != null)
            ps.Stop();
        Destroy(gameObject);
    }
}
