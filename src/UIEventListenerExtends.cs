/*
 * Invokes the listener's click handler with its own object when one is set, and does nothing
 * otherwise.
 */
using UnityEngine;

public static class UIEventListenerExtends
{
    public static void TryOnClick(this UIEventListener ui)
    {
        if (ui.onClick != null)
        {
            ui.onClick(ui.gameObject);
        }
    }
}
