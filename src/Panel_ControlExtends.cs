/*
 * Temporarily swaps in a new click handler for the A button and later puts the original back, and
 * sets which control buttons are visible. One static slot holds the saved handler, so
 * ForceSetupBtnAEvent and ResetBtnAEvent have to alternate.
 */
using System;
using UnityEngine;

public static class Panel_ControlExtends
{
    private static UIEventListener.VoidDelegate btnAEvent;

    public static void ForceSetupBtnAEvent(this Panel_Control ui, Action onClick)
    {
        // While a handler is saved, a second override is refused with a warning, so the saved
        // original is never overwritten.
        if (btnAEvent == null)
        {
            btnAEvent = UIEventListener.Get(ui.btnA).onClick;

            UIEventListener.Get(ui.btnA).onClick = delegate (GameObject go)
            {
                if (onClick != null)
                {
                    onClick();
                }
            };
        }
        else
        {
            Debug.LogWarning("please invoke 'ResetBtnAEvent' at first");
        }
    }

    public static void ResetBtnAEvent(this Panel_Control ui)
    {
        if (btnAEvent != null)
        {
            UIEventListener.Get(ui.btnA).onClick = btnAEvent;
            btnAEvent = null;
        }
    }

    /// <summary>
    /// 设置控制按钮是否显示
    /// </summary>
    public static void SetupBtnStates(this Panel_Control ui, bool btnB, bool btnY, bool btnA, bool reset = false)
    {
        ui.btnB.SetActive(btnB);
        ui.btnY.SetActive(btnY);
        ui.btnA.SetActive(btnA);

        // Only when reset is set does the panel run CheckButtonAction after the visibility change.
        if (reset)
        {
            ui.CheckButtonAction();
        }
    }
    
    public static void SetupBtnAState(this Panel_Control ui, bool btnA)
    {
        ui.btnA.SetActive(btnA);
    }
}
