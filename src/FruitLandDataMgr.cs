/*
 * A ScriptableObject asset that holds serialized tables of fruit lands, seeds, exchanges and auto
 * pick-ups, and answers lookups on them. Each lookup scans its list in order and returns the first
 * match, or null or -1 when nothing matches, so among duplicate keys the earlier entry wins. The
 * bulk getters return new lists, so callers can add or remove entries without changing the asset's
 * own lists. The elements in those lists are still the stored objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class FruitLandDataMgr : ScriptableObject
{
    /// <summary>
    /// These lists are private but serialized, so their contents come from the asset's saved data
    /// rather than from code.
    /// </summary>
    [SerializeField]
    private List<FruitLandDataInDB> lands =new List<FruitLandDataInDB>();
    [SerializeField]
    private List<SeedDataInDB> seeds=new List<SeedDataInDB>();
    [SerializeField]
    private List<Exchange> exchanges = new List<Exchange>();
    [SerializeField]
    private List<AutoPickUpInDB> autoPickUps = new List<AutoPickUpInDB>();

    /// <summary>
    /// A land matches only when x, y, map and area all agree, and the enums are compared by their
    /// int values. The method returns that land's hashId.
    /// </summary>
    public int GetFruitLandId(int x,int y ,MapAreaType map,GameAreaType area){

        for( int i=0, len=lands.Count;i<len;i++){
            FruitLandDataInDB data=lands[i];
            if(data.x==x && data.y==y && data.mapType==(int) map && data.areaType==(int)area){
                return data.hashId;
            }
        }      

        return -1;
    }

    /// <summary>
    /// This uses the same four-way match as GetFruitLandId but returns the whole record.
    /// </summary>
    public FruitLandDataInDB GetFruitLandDataInDB(int x,int y,MapAreaType map,GameAreaType area){
        
        for( int i=0, len=lands.Count;i<len;i++){
            FruitLandDataInDB data=lands[i];
            if(data.x==x && data.y==y && data.mapType==(int) map && data.areaType==(int)area){
                return data;
            }
        }
        
        return null;
    }

    /// <summary>
    /// The lookup is by hashId instead of by position.
    /// </summary>
    public FruitLandDataInDB GetFruitLandDataInDB(int landId){
        
        for( int i=0, len=lands.Count;i<len;i++){
            FruitLandDataInDB data=lands[i];
            if(data.hashId==landId){
                return data;
            }
        }
        
        return null;
    }

    /// <summary>
    /// The result holds one FruitLandData per stored land, in list order, so an empty land list
    /// yields an empty result.
    /// </summary>
    public List<FruitLandData> MakeFruitLandDatas(){
        List<FruitLandData> result= new List<FruitLandData>();
        for(int i=0, length=lands.Count;i<length;i++){
            result.Add(lands[i].MakeFruitLandData());
        }
        return result;
    }

    public SeedDataInDB GetSeedDataInDB(int seedId){
        for( int i=0, len=seeds.Count;i<len;i++){
            SeedDataInDB data=seeds[i];
            if(data.hashId==seedId){
                return data;
            }
        }
        return null;
    }

    public Exchange GetExchange(int exchangeId){
        for( int i=0, len=exchanges.Count;i<len;i++){
            Exchange data=exchanges[i];
            if(data.hashId==exchangeId){
                return data;
            }
        }
        return null;
    }

    public List<Exchange> GetAllExchages(){
        List<Exchange> list= new List<Exchange>();
        // This is a shallow copy: removing entries from the returned list leaves the asset intact,
        // but editing an Exchange changes the stored entry.
        list.AddRange(this.exchanges);
        return list;
    }

    public AutoPickUpInDB GetAutoPickUpInDB(int id){
        for( int i=0, len=autoPickUps.Count;i<len;i++){
            AutoPickUpInDB data=autoPickUps[i];
            if(data.hashId==id){
                return data;
            }
        }
        return null;
    }

    public List<AutoPickUpInDB> GetAllAutoPickUpInDBs(){
        List<AutoPickUpInDB> list= new List<AutoPickUpInDB>();
        // This is a shallow copy, in the same way as GetAllExchages.
        list.AddRange(this.autoPickUps);
        return list;
    }

}
