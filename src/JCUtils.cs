using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Turns save data into text and back: JSON of the serialized fields (public and
/// [SerializeField]), as the engine serializes them.
/// </summary>
public static class JCUtils
{
    public static string Serialize<T>(T obj)
    {
        return JsonConvert.SerializeObject(obj, Serialization.Settings);
    }

    /// <summary>
    /// Returns default(T) for text that does not parse.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(json, Serialization.Settings);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return default(T);
        }
    }
}
