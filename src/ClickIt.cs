/*
 * Set adds a ClickIt to a UI object, or reuses the one already there, and replaces any earlier
 * callback. The OnClick message then calls that callback if one is set.
 */
using UnityEngine;

public class ClickIt : MonoBehaviour
{
    System.Action _onclick;

    public static ClickIt Set(GameObject ui, System.Action callback)
    {
        ClickIt c = ui.GetComponent<ClickIt>();
        if (c == null)
        {
            c = ui.AddComponent<ClickIt>();
        }
        c._onclick = callback;
        return c;
    }

    void OnClick()
    {
        if (_onclick != null)
        {
            _onclick();
        }
    }

    void OnDestroy()
    {
        _onclick = null;
    }
}
