using UnityEngine;

/// <summary>
/// The tower's floor menu (pnl_timespace), opened from the lobby: a button per floor reached
/// (named layer1, layer2, ...) enters that floor, and close gives control back.
/// </summary>
public class UITimeSpace : UISingleton<UITimeSpace>
{
    [SerializeField]
    private GameObject grid;
    [SerializeField]
    private GameObject btnClose;

    void Start()
    {
        UIEventListener.Get(btnClose).onClick = go =>
        {
            GameUIControl.Instance.DeletePanel(gameObject);
            GameUIControl.Instance.AllowControl();
        };
        for (int i = 1; i <= DataManager.I.currData.tsLayerData.maxLayer; i++)
        {
            int layer = i;
            UILabel row = NGUITools.AddChild<UILabel>(grid);
            row.gameObject.name = "layer" + layer;
            row.text = layer.ToString();
            // EnterLayer gives control back once the floor is loaded.
            UIEventListener.Get(row.gameObject).onClick = go =>
            {
                if (TSLayerDataMgr.Instance.EnterLayer(layer))
                {
                    GameUIControl.Instance.DeletePanel(gameObject);
                }
            };
        }
    }
}
