using UnityEngine;

/// <summary>
/// Orders a panel's renderers (effects over NGUI): GameUIControl arranges panels by depth, and
/// each numbers its renderers' render queues on from startQueue.
/// </summary>
public class RenderQCtrl : MonoBehaviour
{
    public bool ignore;
    public int depth;

    public void Arrange(ref int startQueue)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.material.renderQueue = startQueue;
            startQueue++;
        }
    }
}
