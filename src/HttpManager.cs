/*
 * Posts byte arrays over HTTP on worker threads and hands each result back on Unity's main thread.
 * SendRequest runs the post inside Task.Run and always enqueues one callback into m_Finished,
 * whether the request succeeded or not. Update drains that queue every frame, so callbacks run
 * only while the manager's object is active. Instance creates a persistent object on first use,
 * and Awake and OnDestroy keep the static reference pointing at a live instance.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// HTTP管理器: POSTs raw bytes and hands the answer back on the main thread (in Update).
/// </summary>
public class HttpManager : MonoBehaviour
{
    private static HttpManager m_Instance;
    /// <summary>
    /// One client serves every request. Its own timeout is turned off because each request gets its
    /// time limit from a CancellationTokenSource instead.
    /// </summary>
    private static readonly HttpClient m_Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    //已完成的请求, 等待主线程回调
    private readonly ConcurrentQueue<Action> m_Finished = new ConcurrentQueue<Action>();

    public static HttpManager Instance
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed instance, so a new object
            // is made after the old one is gone.
            if (m_Instance == null)
            {
                GameObject go = new GameObject("HttpManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<HttpManager>();
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        // A copy placed in a scene takes the singleton only when none exists yet; a later copy
        // keeps running but is not Instance.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
    }

    void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    void Update()
    {
        Action fin;
        // The loop drains everything, including items that worker threads enqueue while it runs.
        while (m_Finished.TryDequeue(out fin))
        {
            fin();
        }
    }

    /// <summary>
    /// POST data to url; cb gets the response body, or null on an error status, a failure or
    /// when timeOut milliseconds pass.
    /// </summary>
    public void SendRequest(byte[] data, string url, int timeOut, Action<byte[]> cb)
    {
        Task.Run(async () =>
        {
            byte[] rst = null;
            try
            {
                // The timeOut limit in milliseconds covers both the post and reading the body.
                // When it runs out the call throws into the catch, which leaves rst null.
                using (CancellationTokenSource cts = new CancellationTokenSource(timeOut))
                using (ByteArrayContent body = new ByteArrayContent(data ?? new byte[0]))
                using (HttpResponseMessage resp = await m_Http.PostAsync(url, body, cts.Token))
                {
                    if (resp.IsSuccessStatusCode)
                    {
                        rst = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                    }
                    else
                    {
                        // On an error status the body is never read, so the callback receives
                        // null.
                        Debug.LogWarning("[HttpManager] " + url + " -> " + (int)resp.StatusCode);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("[HttpManager] " + url + " : " + e.Message);
            }
            // This runs on every path, so each request produces exactly one callback, and that
            // callback runs on the main thread in Update.
            m_Finished.Enqueue(() =>
            {
                if (cb != null)
                {
                    cb(rst);
                }
            });
        });
    }
}
