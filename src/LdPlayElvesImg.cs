/*
 * Drives the loading screen's slideshow. While in use it shows a monster head texture and a
 * localized tip, moving to the next pair every 2.5 seconds. Play starts the cycle; Stop ends it,
 * clears the texture and unloads texture group 3001. The bUse flag makes load callbacks that
 * arrive after Stop leave the image blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class LdPlayElvesImg : MonoBehaviour 
{
    public bool bUse { get;private set; }
    public UILabel showText;
    private UITexture showImage;
    private List<string> imageNames;
    private List<string> tipKeys;
    private float timeRecord = 0;
    private int playCount = 0;
    /// <summary>
    /// Every texture here is loaded and unloaded under this one group ID.
    /// </summary>
    private int groupId = 3001;
    void Awake()
    {
        showImage = GetComponent<UITexture>();
        imageNames = new List<string>
        {
            "moster_head295" , "moster_head106",
            "moster_head109" ,"moster_head170",
            "moster_head171", "moster_head124",
			"moster_head173"
        };
        // Version 2 swaps in its own set of eleven image names.
        if (InstanceHolder.IsVersion2())
        {
            imageNames = new List<string>
            {
                "moster_head277", "moster_head278",
                "moster_head279", "moster_head280",
                "moster_head281", "moster_head282",
                "moster_head283", "moster_head284",
                "moster_head109", "moster_head106" , "moster_head244"
            };
        }
        // Tip keys are filled here in Awake: the loading panel hides itself in its Start, so this
        // object's Start would not run before the first Play.
        ProjFileManager.Instance.fixedDataMar.GetLoadingTextData(ref tipKeys);
    }

    public void Play()
    {
        bUse = true;
        // Restarting at 0 makes each Play begin at the front of the freshly shuffled lists.
        playCount = 0;
        StartCoroutine(PlayElvesImage());
    }
    public void Stop()
    {
        bUse = false;
        // The slideshow coroutine is stopped before clearing, so no further loads are requested.
        StopAllCoroutines();
        Clear();
    }

    public IEnumerator PlayElvesImage()
    {
        // Shuffles in place on every Play, so the order carries over from one play to the next.
        PartialShuffle(imageNames);
        PartialShuffle(tipKeys);
        int imageCount = imageNames.Count;
        int tipCount = tipKeys.Count;

        // Set far in the past so the first pass of the loop loads an image at once.
        timeRecord = -10;
        while (true)
        {
            // Checked every 0.1 seconds, so image k (counting from 0) is requested about 2.5·k
            // seconds after Play.
            if (Time.time - timeRecord > 2.5f)
            {
                timeRecord = Time.time;
                ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(imageNames[playCount % imageCount], groupId
                    , tex =>
                    {
                        if (bUse)
                        {
                            if (tex != null)
                            {
                                showImage.mainTexture = tex;
                                showImage.MakePixelPerfect();
                            }
                            else
                            {
                                showImage.mainTexture = null;
                            }
                            // playCount is read when the callback runs. If the load finishes after
                            // playCount++, the tip uses the next index.
                            showText.text = Localization.Get(tipKeys[playCount % tipCount]);
                        }
                        else
                        {
                            showImage.mainTexture = null;
                        }
                        if (ResourceMgr<Texture, TextureManager>.Instance != null)
                        {
                            // The whole texture group is released after each load finishes.
                            ResourceMgr<Texture, TextureManager>.Instance.UnLoad(groupId);
                        }
                    });
                playCount++;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    void PartialShuffle(List<string> arr)
    {
        int len = arr.Count;
        // Moves half the entries, rounded down, to the end at random: with 7 names, 3 picks each
        // remove an entry and append it; a single entry gets no moves.
        int moves = (int)(0.5f * len);
        for (int i = 0; i < moves; i++)
        {
            int rIndex = UnityEngine.Random.Range(0, len);
            string str = arr[rIndex];
            arr.RemoveAt(rIndex);
            arr.Add(str);
        }
    }
    void Clear()
    {
        showImage.mainTexture = null;
        if (ResourceMgr<Texture, TextureManager>.Instance != null)
        {
            ResourceMgr<Texture, TextureManager>.Instance.UnLoad(groupId);
        }
    }
}
