/*
 * Sets up the texture loader on Awake: the uncompressed URL is persistentDataPath plus "/Data/",
 * and the compressed URL is Paths.loadPath. The loading mask is shown on onStart and hidden on
 * onEnd.
 */
using UnityEngine;

public class TextureManager : ResourceMgr<Texture, TextureManager>
{
    void Awake()
    {
        this.SetUncompressedURL(Application.persistentDataPath + "/Data/");
        this.SetCompressedURL(Paths.loadPath);
        this.onStart = delegate ()
        {
            GameUIControl.Instance.ShowLoadMask(true);
        };
        this.onEnd = delegate ()
        {
            GameUIControl.Instance.ShowLoadMask(false);
        };
    }
}
