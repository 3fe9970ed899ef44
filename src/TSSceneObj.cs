using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One object on a tower floor (the tssceneobj prefab): an opponent's image on a battle floor or
/// a chest on an award floor. Its textures load in the group that TSLayerDataMgr unloads.
/// </summary>
public class TSSceneObj : MonoBehaviour
{
    public const int TextureGroup = 11122;

    public UITexture image;

    public float openTime = 0.3f;

    public void UpdatePanel(string imageName)
    {
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(imageName, TextureGroup, delegate(Texture tex)
        {
            // The object may be gone (floor cleared) before the texture arrives.
            if (this != null && image != null)
            {
                image.mainTexture = tex;
            }
        });
    }

    /// <summary>
    /// Opens the chest (it swells), then runs onOpened.
    /// </summary>
    public void ClickBoxObj(Action onOpened)
    {
        transform.DOScale(transform.localScale * 1.2f, openTime).OnComplete(delegate
        {
            if (onOpened != null)
            {
                onOpened();
            }
        });
    }
}
