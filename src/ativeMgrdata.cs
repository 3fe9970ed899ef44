/*
 * Keeps gift rows taken from an ativeMgr asset and answers lookups by GiftID. Awake loads the
 * asset from Resources only when none is assigned, and InitList reloads the rows. Each lookup
 * scans the list and returns data from the first row with a matching GiftID.
 */
using UnityEngine;
using System.Collections.Generic;
public class ativeMgrdata : MonoSingleton<ativeMgrdata>
{
	[SerializeField]
	private ativeMgr mgr;
	[SerializeField]
	List<ativeIndata> list=new List<ativeIndata>();
	public void InitList()
	{
		list=mgr.GetData();

	}
	void Awake()
	{
		// When mgr is already assigned, list keeps its serialized contents until InitList runs.
		if(mgr==null)
		{
			mgr=Resources.Load("ativeMgr",typeof(ativeMgr)) as ativeMgr;
			list=mgr.GetData();
		}
	}
	public ativeIndata GetInData(int giftID)
	{
		// With no match, a new default object is returned rather than null.
		ativeIndata item=new ativeIndata();
        for (int i = 0; i < list.Count; i++)
		{
			if(list[i].GiftID==giftID)
			{
					item.ItemID1=list[i].ItemID1 ;
					item.ItemID2=list[i].ItemID2 ;
					item.ItemID3=list[i].ItemID3 ;
					item.ItemID4=list[i].ItemID4 ;
					item.ItemID5=list[i].ItemID5 ;
					item.ItemID6=list[i].ItemID6 ;
					item.ItemID7=list[i].ItemID7 ;
					item.ItemID8=list[i].ItemID8 ;
					item.itemAmount1=list[i].itemAmount1 ;
					item.itemAmount2=list[i].itemAmount2 ;
					item.itemAmount3=list[i].itemAmount3 ;
					item.itemAmount4=list[i].itemAmount4 ;
					item.itemAmount5=list[i].itemAmount5 ;
					item.itemAmount6=list[i].itemAmount6 ;
					item.itemAmount7=list[i].itemAmount7 ;
					item.itemAmount8=list[i].itemAmount8 ;
					item.PokemonID1=list[i].PokemonID1 ;
					item.PokemonID2=list[i].PokemonID2 ;
					item.PokemonID3=list[i].PokemonID3 ;
					item.PokemonID4=list[i].PokemonID4 ;
					return item;

			}
		}
		Debug.Log("没有符合的礼包");
		return item;
	}

	public int[] GetItemID(int giftID)
	{
		// Twelve slots: 0 to 3 hold pokemon ids and 4 to 11 item ids, the same layout
		// GetItemAmount uses.
		int[] ids=new int[4+8];
        for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GiftID == giftID)
			{
                ids[0] = list[i].PokemonID1;
                ids[1] = list[i].PokemonID2;
                ids[2] = list[i].PokemonID3;
                ids[3] = list[i].PokemonID4;
				ids[4] = list[i].ItemID1;
				ids[5] = list[i].ItemID2;
				ids[6] = list[i].ItemID3;
				ids[7] = list[i].ItemID4;
				ids[8] = list[i].ItemID5;
				ids[9] = list[i].ItemID6;
				ids[10] = list[i].ItemID7;
				ids[11] = list[i].ItemID8;
                return ids;

			}
		}

		// No match gives an array of all zeros.
		return ids;
	}
	public int[] GetItemAmount(int giftID)
	{
		// Same index layout as GetItemID; slots 0 to 3 stay 0 because the pokemon entries carry no
		// amounts.
		int[] amounts=new int[12];
        for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GiftID == giftID)
			{
                amounts[0] = 0;
                amounts[1] = 0;
                amounts[2] = 0;
                amounts[3] = 0;
                amounts[4] = list[i].itemAmount1;
				amounts[5] = list[i].itemAmount2;
				amounts[6] = list[i].itemAmount3;
				amounts[7] = list[i].itemAmount4;
				amounts[8] = list[i].itemAmount5;
				amounts[9] = list[i].itemAmount6;
				amounts[10] = list[i].itemAmount7;
				amounts[11] = list[i].itemAmount8;

                return amounts;

			}
		}

		return amounts;
	}
}
