using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel singleton: Instance is the live panel of type T, or null when no such panel is open.
/// Panels clear _instance in their OnDestroy.
/// </summary>
public class UISingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    /// <summary>
    /// The panel's content: hidden and shown while the panel object itself stays.
    /// </summary>
    public GameObject root;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shows or hides the panel.
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Grows or shrinks a panel's row list to size: new rows are prefab copies under parent (onAdd
    /// runs for each), surplus rows are taken from the end and destroyed (onRemove runs first).
    /// </summary>
    protected void ModifyListSize<TItem>(int size, List<TItem> list, GameObject parent, GameObject prefab, Action<TItem> onAdd, Action<TItem> onRemove) where TItem : Component
    {
        while (list.Count < size)
        {
            TItem item = NGUITools.AddChild(parent, prefab).GetComponent<TItem>();
            list.Add(item);
            if (onAdd != null)
            {
                onAdd(item);
            }
        }
        while (list.Count > size)
        {
            TItem item = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            if (onRemove != null)
            {
                onRemove(item);
            }
            Destroy(item.gameObject);
        }
    }
}
