using UnityEngine;
// GENERATED, DO NOT EDIT!
[System.Serializable]
public class LotteryV2Data{
	public int ver;
	public int hashId;
	public int itemId;
	public string itemName = string.Empty;
	public int awardType = 4;
	public int itemCount;
	public int itemQuanzhong;
	public int itemKu;
}

public class LotteryV2DataProperties {
	public const int ver = 0;
	public const int hashId = 1;
	public const int itemId = 2;
	public const int itemName = 3;
	public const int awardType = 4;
	public const int itemCount = 5;
	public const int itemQuanzhong = 6;
	public const int itemKu = 7;
}
