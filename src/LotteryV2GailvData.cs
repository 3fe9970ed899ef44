using UnityEngine;
// GENERATED, DO NOT EDIT!
[System.Serializable]
public class LotteryV2GailvData{
	public int ver;
	public int itemKu;
	public int gailv;
	public int type;
	public int times;
}

public class LotteryV2GailvDataProperties {
	public const int ver = 0;
	public const int itemKu = 1;
	public const int gailv = 2;
	public const int type = 3;
	public const int times = 4;
}
