using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a prefab out of an asset bundle file of the streaming assets and hands the new object to
/// the callback (the stand-in engine gives the bundle's placeholder object).
/// </summary>
public class ABundleLoad : MonoSingleton<ABundleLoad>
{
    public void LoadABundleByName(string bundleName, string assetName, Action<GameObject> callback)
    {
        StartCoroutine(LoadIn(bundleName, assetName, callback));
    }

    private IEnumerator LoadIn(string bundleName, string assetName, Action<GameObject> callback)
    {
        AssetBundle ab = AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.streamingAssetsPath, bundleName));
        yield return null;
        GameObject go = ab.LoadAsset<GameObject>(assetName);
        ab.Unload(false);
        if (go != null)
        {
            go.SetActive(true);
        }
        if (callback != null)
        {
            callback(go);
        }
    }
}
