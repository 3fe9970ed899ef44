using System;
using System.Collections.Generic;

/// <summary>
/// 事件管理器: events raised and listened to by name. Raise on the main thread.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, EventHandler<InfoEventArgs>> m_Events = new Dictionary<string, EventHandler<InfoEventArgs>>();

    public static void AddEventListener(string key, EventHandler<InfoEventArgs> handler)
    {
        EventHandler<InfoEventArgs> old;
        m_Events.TryGetValue(key, out old);
        m_Events[key] = old + handler;
    }

    public static void RemoveEventListener(string key, EventHandler<InfoEventArgs> handler)
    {
        EventHandler<InfoEventArgs> old;
        if (m_Events.TryGetValue(key, out old))
        {
            old -= handler;
            if (old == null)
            {
                m_Events.Remove(key);
            }
            else
            {
                m_Events[key] = old;
            }
        }
    }

    /// <summary>
    /// Calls every listener of key; returns false when nobody listens.
    /// </summary>
    public static bool DispatchEvent(string key, object sender, InfoEventArgs info)
    {
        EventHandler<InfoEventArgs> handler;
        if (!m_Events.TryGetValue(key, out handler))
        {
            return false;
        }
        handler(sender, info);
        return true;
    }
}
