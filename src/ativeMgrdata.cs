using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Gift-pack lookup table loaded from the "ativeMgr" resource. Every lookup returns the first row
/// whose GiftID matches.
/// </summary>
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
		// Loads from Resources only when no manager was assigned in the inspector. An assigned
		// manager is read only when InitList is called.
		if(mgr==null)
		{
			mgr=Resources.Load("ativeMgr",typeof(ativeMgr)) as ativeMgr;
			list=mgr.GetData();
		}
	}
	/// <summary>
	/// Never returns null. An unknown gift ID yields a freshly constructed, unfilled ativeIndata
	/// after logging.
	/// </summary>
	public ativeIndata GetInData(int itemID)
	{
		ativeIndata item=new ativeIndata();
        for (int i = 0; i < list.Count; i++)
		{
			if(list[i].GiftID==itemID)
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

	/// <summary>
	/// Layout: slots 0-3 are PokemonID1-4 and slots 4-11 are ItemID1-8. An unknown gift ID gives
	/// all zeros.
	/// </summary>
	public int[] GetItemID(int itemID)
	{
		int[] getPoke=new int[4+8];
        for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GiftID == itemID)
			{
                getPoke[0] = list[i].PokemonID1;
                getPoke[1] = list[i].PokemonID2;
                getPoke[2] = list[i].PokemonID3;
                getPoke[3] = list[i].PokemonID4;
				getPoke[4] = list[i].ItemID1;
				getPoke[5] = list[i].ItemID2;
				getPoke[6] = list[i].ItemID3;
				getPoke[7] = list[i].ItemID4;
				getPoke[8] = list[i].ItemID5;
				getPoke[9] = list[i].ItemID6;
				getPoke[10] = list[i].ItemID7;
				getPoke[11] = list[i].ItemID8;
                return getPoke;

			}
		}

		return getPoke;
	}
	/// <summary>
	/// Parallel to GetItemID index by index. Creature slots 0-3 always get amount 0, so slot 4
	/// pairs ItemID1 with itemAmount1. An unknown gift ID gives all zeros.
	/// </summary>
	public int[] GetItemAmount(int itemID)
	{
		int[] getPoke=new int[12];
        for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GiftID == itemID)
			{
                getPoke[0] = 0;
                getPoke[1] = 0;
                getPoke[2] = 0;
                getPoke[3] = 0;
                getPoke[4] = list[i].itemAmount1;
				getPoke[5] = list[i].itemAmount2;
				getPoke[6] = list[i].itemAmount3;
				getPoke[7] = list[i].itemAmount4;
				getPoke[8] = list[i].itemAmount5;
				getPoke[9] = list[i].itemAmount6;
				getPoke[10] = list[i].itemAmount7;
				getPoke[11] = list[i].itemAmount8;

                return getPoke;

			}
		}

		return getPoke;
	}
}
