/*
 * Plays a particle effect once at a given position, then reports back and removes itself. Awake
 * hides and stops the system. Play shows, moves and starts it, and a coroutine waits for it to
 * stop, calls the callback and destroys the whole object.
 */
using UnityEngine;
using System;
using System.Collections;

public class BuffFx : MonoBehaviour 
{
    [SerializeField] private ParticleSystem ps;

    // Use this for initialization
    void Awake () {
        this.transform.ResetShader();

        ps.gameObject.SetActive(false);
        ps.Stop();
	}

    void OnDestroy()
    {
        ps = null;
    }

    public void Play(Vector3 pos, Action callback)
    {
        ps.gameObject.SetActive(true);
        ps.transform.position = pos;
        ps.Play();
        
        StartCoroutine(WaitForStop(callback));
    }

    IEnumerator WaitForStop(Action callback)
    {
        // Yielding a non-null value waits one frame in Unity, so isPlaying is checked once per
        // frame until the system finishes.
        while (ps.isPlaying)
        {
            yield return 1;
        }

        if (callback != null)
        {
            callback();
        }

        yield return 1;

        Destroy(this.gameObject);
    }
}
