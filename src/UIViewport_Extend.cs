/*
 * Extension method that sets a UIViewport's source camera and corner transforms in one call.
 */
using UnityEngine;

public static class UIViewport_Extend
{
    public static void Init_Viewport(this UIViewport vp, Camera sourceCam, Transform topLeft,Transform bottomRight)
    {
        vp.sourceCamera = sourceCam;
        vp.topLeft = topLeft;
        vp.bottomRight = bottomRight;
    }
}
