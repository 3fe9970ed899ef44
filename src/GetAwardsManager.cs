using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows rewards and short tips through Panel_GetAwards, loading the panel first when it is not
/// open (requests made while it loads wait for it).
/// </summary>
public class GetAwardsManager : MonoSingleton<GetAwardsManager>
{
    private readonly List<Action<Panel_GetAwards>> waiting = new List<Action<Panel_GetAwards>>();

    /// <summary>
    /// One reward row: amount, icon and name; kind 0 is a plain item.
    /// </summary>
    public void SetAwardsItem(int count, string icon, string name, int kind = 0)
    {
        WithPanel(p => p.Show(count, icon, name, null));
    }

    public void SetMallTips(string text)
    {
        WithPanel(p => p.ShowUITipsPanel(text));
    }

    private void WithPanel(Action<Panel_GetAwards> act)
    {
        if (Panel_GetAwards.Instance != null)
        {
            act(Panel_GetAwards.Instance);
            return;
        }
        waiting.Add(act);
        if (waiting.Count > 1)
        {
            return;
        }
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, go =>
        {
            Panel_GetAwards panel = go.GetComponent<Panel_GetAwards>();
            List<Action<Panel_GetAwards>> todo = new List<Action<Panel_GetAwards>>(waiting);
            waiting.Clear();
            foreach (Action<Panel_GetAwards> a in todo)
            {
                a(panel);
            }
        });
    }
}
