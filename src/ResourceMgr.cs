using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads resources of type TRes by name into numbered groups, hands them out by name and group,
/// and unloads a whole group at once. onStart and onEnd run around each load. The game's art is
/// not here: what loads is the engine's blank asset of that name.
/// </summary>
public class ResourceMgr<TRes, TMgr> : MonoSingleton<TMgr> where TRes : UnityEngine.Object where TMgr : MonoBehaviour
{
    protected Action onStart;
    protected Action onEnd;
    protected string uncompressedURL = string.Empty;
    protected string compressedURL = string.Empty;
    private readonly Dictionary<int, Dictionary<string, TRes>> groups = new Dictionary<int, Dictionary<string, TRes>>();

    public void SetUncompressedURL(string url)
    {
        uncompressedURL = url;
    }

    public void SetCompressedURL(string url)
    {
        compressedURL = url;
    }

    public void LoadUncompressed(string name, int groupId, Action<TRes> callback)
    {
        StartCoroutine(LoadIn(new List<string> { name }, groupId, () =>
        {
            if (callback != null)
            {
                callback(Get2(name, groupId));
            }
        }));
    }

    public void LoadUncompressed(string name, int groupId, Action callback)
    {
        StartCoroutine(LoadIn(new List<string> { name }, groupId, callback));
    }

    public void LoadUncompressed(List<string> names, int groupId, Action callback)
    {
        StartCoroutine(LoadIn(names, groupId, callback));
    }

    /// <summary>
    /// The resource loaded under name into groupId, or null.
    /// </summary>
    public TRes Get2(string name, int groupId)
    {
        Dictionary<string, TRes> group;
        TRes res;
        if (!string.IsNullOrEmpty(name) && groups.TryGetValue(groupId, out group) && group.TryGetValue(name, out res))
        {
            return res;
        }
        return null;
    }

    public bool Has(string name, int groupId)
    {
        return Get2(name, groupId) != null;
    }

    /// <summary>
    /// The resource of name in groupId, loading it at once when it is not loaded yet.
    /// </summary>
    public TRes Get(string name, int groupId)
    {
        return LoadNow(name, groupId);
    }

    public void UnLoad(int groupId)
    {
        groups.Remove(groupId);
    }

    /// <summary>
    /// Loads synchronously into groupId and returns the resource (null for an empty name).
    /// </summary>
    protected TRes LoadNow(string name, int groupId)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        Dictionary<string, TRes> group;
        if (!groups.TryGetValue(groupId, out group))
        {
            group = new Dictionary<string, TRes>();
            groups[groupId] = group;
        }
        TRes res;
        if (!group.TryGetValue(name, out res) || res == null)
        {
            res = Resources.Load(name, typeof(TRes)) as TRes;
            group[name] = res;
        }
        return res;
    }

    // The load takes a frame, as a file read does in the game.
    private IEnumerator LoadIn(List<string> names, int groupId, Action callback)
    {
        if (onStart != null)
        {
            onStart();
        }
        yield return null;
        if (names != null)
        {
            foreach (string n in names)
            {
                LoadNow(n, groupId);
            }
        }
        if (onEnd != null)
        {
            onEnd();
        }
        if (callback != null)
        {
            callback();
        }
    }
}
