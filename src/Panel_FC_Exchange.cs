/*
 * Lists fight exchange offers as rows and marks each as affordable or not from two item balances.
 * Show2 destroys the previous showing's rows and builds one row per exchange entry with its icon
 * and amounts. It then calls ChangeShowAmount, which sets the two balance labels and each row's
 * colour. Close clears Instance, hides the money bar and deletes the panel, and OnDestroy forces a
 * garbage collection.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_FC_Exchange : MonoBehaviour {
	public const int ST_Item = 3101;
	[SerializeField]
	public GameObject root;
	[SerializeField]
	UILabel lab_Amount;
    [SerializeField]
    UILabel lab_Amount2;
	[SerializeField]
	GameObject prefabs;
	[SerializeField]
	GameObject btn_Return;
	[SerializeField]
	UITable table;

	/// <summary>
	/// Rows are kept in exchange-list order, so row i belongs to entry i; ChangeShowAmount depends
	/// on that order.
	/// </summary>
	List<FC_Exchange_Element> list_Exchange = new List<FC_Exchange_Element>();

	public static Panel_FC_Exchange Instance {
		get;
		private set;
	}

	void Awake()
	{
		Instance = this;
		UIEventListener.Get(btn_Return).onClick = (GameObject go)=>{
			Close();
		};
	}

	public void Show2()
	{
        List<Exchangedata> exdatalst = MonoSingleton<ExchangeFightDataMgr>.Instance.GetExchangeList();
        // Shown again, the panel lists the rows anew: the last showing's rows go.
        foreach (FC_Exchange_Element row in list_Exchange)
        {
            Destroy(row.gameObject);
        }
        list_Exchange.Clear();

        for (int i = 0; i < exdatalst.Count; i++)
        {
            FC_Exchange_Element row = NGUITools.AddChild(table.gameObject, prefabs).GetComponent<FC_Exchange_Element>();
            // The labels show the amounts of items 3166 and 3167 behind a bold tag.
            lab_Amount.text = "[b]" + DataManager.I.currData.GetItemAmount(3166, false);
            lab_Amount2.text = "[b]" + DataManager.I.currData.GetItemAmount(3167, false);
            row.SetTexture(MonoSingleton<MissionManager>.Instance.GetAward(exdatalst[i].exchangeItemId).icon);
            list_Exchange.Add(row);
            row.SetInfomation(exdatalst[i].exchangeItemId, exdatalst[i].exchangeItemNum, exdatalst[i].NeedItemNum);
        }
        table.Reposition();

        ChangeShowAmount();
		
	}

    public void ChangeShowAmount()
    {
        int amount1 = DataManager.I.currData.GetItemAmount(3166, false);
        int amount2 = DataManager.I.currData.GetItemAmount(3167, false);
        List<Exchangedata> exdatalst = MonoSingleton<ExchangeFightDataMgr>.Instance.GetExchangeList();
        lab_Amount.text = "[b]" + amount1;
        lab_Amount2.text = "[b]" + amount2;
        // The loop runs over rows and indexes exdatalst by the same i, so the exchange list must
        // have at least as many entries as there are rows.
        for (int i = 0, imax = list_Exchange.Count; i < imax; i++)
        {
            // Entries for item 4153 or 4113 are compared with item 3167's amount, all others with
            // item 3166's; for example NeedAmount 50 against 30 calls SetColor(false), and against
            // 50 calls SetColor(true).
            if (exdatalst[i].exchangeItemId == 4153||exdatalst[i].exchangeItemId==4113)
            {
                if (list_Exchange[i].NeedAmount > amount2)
                {
                    list_Exchange[i].SetColor(false);
                }
                else
                {
                    list_Exchange[i].SetColor(true);
                }
            }
            else
            {
                if (list_Exchange[i].NeedAmount > amount1)
                {
                    list_Exchange[i].SetColor(false);
                }
                else
                {
                    list_Exchange[i].SetColor(true);
                }
            }
        }
    }
    void Close()
    {
        // Instance is cleared before the object is deleted, so later lookups through it find no
        // panel.
        Instance = null;
        UISingleton<Panel_Money>.Instance.Show(false, 0);
        GameUIControl.Instance.DeletePanel(this.gameObject);
    }

    void OnDestroy()
    {
        System.GC.Collect();
    }
}
