using System;

/// <summary>
/// 格斗场兑换的一项: the award given (a MissionAward id) and how many, and the price in medals.
/// </summary>
[Serializable]
public class Exchangedata
{
    public int exchangeItemId;
    public int exchangeItemNum;
    public int NeedItemNum;
}
