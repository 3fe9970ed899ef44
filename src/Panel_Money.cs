using UnityEngine;

/// <summary>
/// The currency bar of the UI root: the player's gold and diamonds, shown over the mall and the
/// panels that spend them.
/// </summary>
public class Panel_Money : UISingleton<Panel_Money>
{
    [SerializeField] private UILabel labGold;
    [SerializeField] private UILabel labDiamond;

    void Awake()
    {
        _instance = this;
        root.SetActive(false);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Shows the bar (at height y) with the current amounts, or hides it.
    /// </summary>
    public void Show(bool show, float y = 0f)
    {
        GameData data = DataManager.I.currData;
        labGold.text = data.GetGold().ToString();
        labDiamond.text = data.GetDiamond().ToString();
        root.transform.localPosition = new Vector3(0f, y, 0f);
        root.SetActive(show);
    }
}
