using System.Collections.Generic;

/// <summary>
/// 格斗场兑换表 (its prefab's data in Resources/ExchangeFightDataMgr.json).
/// </summary>
public class ExchangeFightDataMgr : MonoSingleton<ExchangeFightDataMgr>
{
    public List<Exchangedata> database = new List<Exchangedata>();

    public List<Exchangedata> GetExchangeList()
    {
        return database;
    }
}
