using UnityEngine;

/// <summary>
/// One reward row of Panel_GetAwards: icon, amount and name; it slides and fades in once.
/// </summary>
[RequireComponent(typeof(TweenPosition), typeof(TweenAlpha))]
public class AwardsItem : MonoBehaviour
{
    [SerializeField] private UITexture texIcon;
    [SerializeField] private UILabel labCount;
    [SerializeField] private UILabel labName;

    public bool isSet;
    public bool isPlay;

    public void SetInformation(int count, Texture tex, string name)
    {
        texIcon.mainTexture = tex;
        labCount.text = "x" + count;
        labName.text = name;
        isPlay = false;
    }
}
