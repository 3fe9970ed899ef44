using UnityEngine;
using System.Collections.Generic;
// GENERATED, DO NOT EDIT!
public class LotteryV2GailvDataMgr : ScriptableObject {
	private static LotteryV2GailvDataMgr _instance;
	public static LotteryV2GailvDataMgr Instance {
		get {
			if (_instance == null) {
				_instance = Resources.Load<LotteryV2GailvDataMgr>("LotteryV2GailvDataMgr");
			}
			return _instance;
		}
	}

	public List<LotteryV2GailvData> database;
	public List<LotteryV2GailvData> GetDataBase() {
		return database;
	}
}
