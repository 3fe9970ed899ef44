using System;
using UnityEngine;

/// <summary>
/// Turns save data into text and back: JSON of the serialized fields (public and
/// [SerializeField]), through the engine's JsonUtility.
/// </summary>
public static class JCUtils
{
    public static string Serialize<T>(T obj)
    {
        return JsonUtility.ToJson(obj);
    }

    /// <summary>
    /// Returns default(T) for text that does not parse.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        try
        {
            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return default(T);
        }
    }
}
