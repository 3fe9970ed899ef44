using UnityEngine;

/// <summary>
/// Panel singleton: Instance is the live panel of type T, or null when no such panel is open.
/// Panels clear _instance in their OnDestroy.
/// </summary>
public class UISingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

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
}
