using System;
using UnityEngine;

/// <summary>
/// The map camera: it follows the player, and for a cut scene glides to a tile (Come) and back to
/// the player (Back), calling back when it gets there.
/// </summary>
public class MapCameraControl : MonoSingleton<MapCameraControl>
{
    public float moveTime = 0.5f;
    public Vector3 offset = new Vector3(0f, 0f, -10f);

    public bool bFollow { get; private set; } = true;
    public bool bMoving { get; private set; }

    Vector3 from;
    Vector3 to;
    float elapsed;
    Action moveCB;

    /// <summary>Leaves the player and glides to tile (x, y).</summary>
    public void Come(int x, int y, Action fl)
    {
        bFollow = false;
        MoveTo(MapManager.Instance.GetTileWorldPosition(x, y, 0) + offset, fl);
    }

    /// <summary>Glides back to the player and follows again.</summary>
    public void Back(Action fl)
    {
        PlayerControl player = PlayerControl.Instance;
        Vector3 target = player != null ? player.transform.position + offset : transform.position;
        MoveTo(target, () =>
        {
            bFollow = true;
            if (fl != null)
                fl();
        });
    }

    void MoveTo(Vector3 target, Action fl)
    {
        from = transform.position;
        to = target;
        elapsed = 0f;
        moveCB = fl;
        bMoving = true;
    }

    void LateUpdate()
    {
        if (bMoving)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / moveTime);
            transform.position = Vector3.Lerp(from, to, t);
            if (t >= 1f)
            {
                bMoving = false;
                Action cb = moveCB;
                moveCB = null;
                if (cb != null)
                    cb();
            }
        }
        else if (bFollow && PlayerControl.Instance != null)
        {
            transform.position = PlayerControl.Instance.transform.position + offset;
        }
    }
}
