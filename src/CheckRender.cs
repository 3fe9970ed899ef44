/*
 * Plays the sibling MapAnimBase only while the object is rendered: OnWillRenderObject stamps the
 * time whenever a camera draws it, and Update compares stamps between frames.
 */
using UnityEngine;

public class CheckRender : MonoBehaviour
{
    float lastTime = 0;
    float currTime = 0;
    MapAnimBase mapAnim;
    public bool bRendering { get; private set; }
    void Start()
    {
        mapAnim = GetComponent<MapAnimBase>();
    }

    void Update()
    {
        bRendering = lastTime != currTime;
        lastTime = currTime;
        if(bRendering != mapAnim.isPlaying)
        {
            if(bRendering) mapAnim.Play();
            else mapAnim.Stop();
        }
    }

    void OnWillRenderObject()
    {
        currTime = Time.time;
    }
}
