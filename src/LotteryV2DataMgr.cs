using UnityEngine;
using System.Collections.Generic;
// GENERATED, DO NOT EDIT!
public class LotteryV2DataMgr : ScriptableObject {
	private static LotteryV2DataMgr _instance;
	public static LotteryV2DataMgr Instance {
		get {
			if (_instance == null) {
				_instance = Resources.Load<LotteryV2DataMgr>("LotteryV2DataMgr");
			}
			return _instance;
		}
	}

	public List<LotteryV2Data> database;
	public List<LotteryV2Data> GetDataBase() {
		return database;
	}

	public List<LotteryV2Data> database_gold;
	public List<LotteryV2Data> GetDataBase_Gold() {
		return database_gold;
	}

	public List<LotteryV2Data> database_diamond;
	public List<LotteryV2Data> GetDataBase_Diamond() {
		return database_diamond;
	}
}
