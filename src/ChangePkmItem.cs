using UnityEngine;

/// <summary>
/// 背包里的一个妖怪 on the swap screen: its icon, name and level, or an empty slot.
/// </summary>
public class ChangePkmItem : MonoBehaviour
{
    [SerializeField]
    private UITexture icon;
    [SerializeField]
    private UILabel lab_name;
    [SerializeField]
    private UILabel lab_lv;

    private int group = 10086;

    public void Reset()
    {
        icon.mainTexture = null;
        lab_name.text = string.Empty;
        lab_lv.text = string.Empty;
    }

    public void SetInfo(PokemonData pd)
    {
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(pd.GetDatabase().image, group, tex =>
        {
            icon.mainTexture = tex;
        });
        lab_name.text = pd.GetName();
        lab_lv.text = pd.lv.ToString();
    }
}
