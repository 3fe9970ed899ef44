using UnityEngine;

/// <summary>
/// A looping map animation placed on a tile (a fruit tree, a waterfall): it runs its frames while
/// playing; the map shows it only near the player and CheckRender plays it only while seen.
/// </summary>
public class MapAnimBase : MonoBehaviour
{
    public int tX;
    public int tY;
    public int frameCount = 4;
    public float frameTime = 0.2f;

    public int frame { get; private set; }
    public bool isPlaying { get; private set; }

    float elapsed;

    public virtual void Play()
    {
        isPlaying = true;
    }

    public virtual void Stop()
    {
        isPlaying = false;
    }

    void Update()
    {
        if (!isPlaying || frameCount <= 0)
            return;
        elapsed += Time.deltaTime;
        while (elapsed >= frameTime)
        {
            elapsed -= frameTime;
            frame = (frame + 1) % frameCount;
        }
    }
}
