/*
 * Reads the main panel's folded and hidden state from which of its objects are active. TryFolding
 * folds or unfolds it by simulating a click on its show button, only when the current state
 * differs.
 */
using UnityEngine;

public static class Panel_MainExtends
{
    public static bool IsFolding(this Panel_Main ui)
    {
        return !ui.panelBG.activeSelf;
    }

    public static bool IsHide(this Panel_Main ui)
    {
        return !ui.gameObject.activeSelf;
    }

    public static void TryFolding(this Panel_Main ui, bool folding)
    {
        if (ui.IsFolding() != folding)
        {
            UIEventListener.Get(ui.btnShow).TryOnClick();
        }
    }
}
