using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's message line. Messages are kept in order (the screen shows the last one) and each
/// one's callback runs once it is shown.
/// </summary>
public static class BattleMsg
{
    public static readonly List<string> messages = new List<string>();

    public static string last
    {
        get { return messages.Count == 0 ? string.Empty : messages[messages.Count - 1]; }
    }

    public static void Log(string text, System.Action callback)
    {
        Log(false, text, callback);
    }

    /// <summary>
    /// clear drops the earlier messages first.
    /// </summary>
    public static void Log(bool clear, string text, System.Action callback)
    {
        if (clear)
            messages.Clear();
        messages.Add(text);
        Debug.Log("[Battle] " + text);
        if (Panel_Fighting.Instance != null)
            Panel_Fighting.Instance.ShowMessage(text);
        if (callback != null)
            callback();
    }
}
