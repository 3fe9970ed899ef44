using DG.Tweening;
using UnityEngine;

public static class TransformExtends
{
    /// <summary>Moves to position over time seconds, facing lookAt.</summary>
    public static Tweener MoveAndLookAt(this Transform tr, Vector3 position, Vector3 lookAt, float time)
    {
        tr.LookAt(lookAt);
        return tr.DOMove(position, time);
    }
}
