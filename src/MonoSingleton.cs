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
                    // The manager's prefab, named after it, is loaded and instantiated.
                    GameObject go = (GameObject)Instantiate(Resources.Load(typeof(T).Name, typeof(GameObject)));
                    go.name = typeof(T).Name;
                    _instance = go.GetComponent<T>() ?? go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                    go.SetActive(true);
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
