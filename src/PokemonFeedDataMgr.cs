/*
 * Serialized asset holding per-Pokémon fruit tables and fruit costs, looked up by ID. CanFeed also
 * asks the super-evolution manager singleton, and FruitAddExp reads parallel lists by shared
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

//宝可梦喂果子数据类
public class PokemonFeedDataMgr : ScriptableObject
{
    [SerializeField]
    private List<PokemonFeedData> pkfeeddata = new List<PokemonFeedData>();
    [SerializeField]
    private List<FruitData> fruitdata = new List<FruitData>();
    //判断宝可梦是否能喂果子
    public bool CanFeed(int id)
    {
        // A null result or an isOpen other than 1 makes every iteration fail, so the answer is
        // false.
        SuperEvolution superEvolution = MonoSingleton<SuperEvolutionDataManager>.Instance.GetSuperEvolution(id);
        for (int i = 0, count = pkfeeddata.Count; i < count; i++)
        {
            if (superEvolution != null && superEvolution.isOpen == 1 && id == pkfeeddata[i].pkid)
            {
                return true;
            }
        }
        return false;
    }
    //果子有费用消耗
    public int FruitCost(int id)
    {
        for (int i = 0, count = fruitdata.Count; i < count; i++)
        {
            if (id == fruitdata[i].fid)
            {
                return fruitdata[i].cost;
            }
        }
        // Fruit IDs not in the list cost 0.
        return 0;
    }
    //吃果子给宝可梦增加经验
    public FeedExpData FruitAddExp(int id, int pkid)
    {
        FeedExpData feedexp = new FeedExpData();
        for (int i = 0, count = pkfeeddata.Count; i < count; i++)
        {
            if (pkfeeddata[i].pkid == pkid)
            {
                for (int j = 0, subcount = pkfeeddata[i].fruitid.Count; j < subcount; j++)
                {
                    if (pkfeeddata[i].fruitid[j] == id)
                    {
                        // fruitid, feedexp and fruitkey are parallel; with fruitid [5,7], fruit 7
                        // gives j=1 and reads feedexp[1] and fruitkey[1].
                        feedexp.addExp = pkfeeddata[i].feedexp[j];
                        feedexp.fruitKey = pkfeeddata[i].fruitkey[j];
                        return feedexp;
                    }
                }
            }
        }
        // No match returns the default FeedExpData, not null.
        return feedexp;
    }
}
