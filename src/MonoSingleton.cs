using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the live component of type T, found in the scene or, when
/// none exists, created on demand as a GameObject named after T (kept across scene loads).
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // The stand-in engine builds the object as the game's prefab would be: the
                    // component on a GameObject of its name, with blank children for its fields.
                    _instance = (T)Serialization.Placeholder(typeof(T).Name, typeof(T));
                    DontDestroyOnLoad(_instance.gameObject);
                    _instance.gameObject.SetActive(true);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// True when the singleton exists already (without creating it).
    /// </summary>
    public static bool HasInstance
    {
        get { return _instance != null || FindObjectOfType<T>() != null; }
    }
}
