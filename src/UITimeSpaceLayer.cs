using UnityEngine;

/// <summary>
/// The tower's floor panel (pnl_timespace_layer): the floor stood on and the revives left, which
/// follow the count as revives are spent.
/// </summary>
public class UITimeSpaceLayer : UISingleton<UITimeSpaceLayer>
{
    public UILabel lab_layer;

    public UILabel lab_revive;

    public void UpdatePanel(int layer)
    {
        lab_layer.text = layer.ToString();
        Update();
    }

    void Update()
    {
        TSLayerData data = DataManager.I.currData.tsLayerData;
        int used = data != null ? data.reviveTimes : 0;
        lab_revive.text = (TSLayerDataMgr.MaxReviveTimes - used).ToString();
    }
}
