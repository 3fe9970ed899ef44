/*
 * Builds a registry of battle buff objects keyed by integer id, and manages effect prefabs that
 * live as named children of this singleton's GameObject. Init loads the buff data table from
 * Resources, configures one buff object per id in code, and AddBuff stamps each with its id and
 * table row before storing it, so GetRawBuff only works after Init. Load starts the LoadPrefabs
 * coroutine, which downloads an asset bundle per name and mounts its prefab as a child named after
 * it; the loading flag makes overlapping loads run one after another. GetSkillFxAnim reuses a
 * child in place and DeleteSkillFxAnim resets it, while GetAbnormalStateFxAnim hands out detached
 * copies. The UnLoadPrefabs overloads destroy those children again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中Buff的管理工具
/// 用于初始化buff，存储，释放buff，管理数据库
/// </summary>
public class BattleBuffMgr : MonoSingleton<BattleBuffMgr> {

	/// <summary>
	/// Filled lazily by Init through Resources.Load. Every table lookup in AddBuff goes through it,
	/// so it must be set before the first AddBuff.
	/// </summary>
	private BattleBuffDataMgr dataMgr;                          //Buff信息数据库
	//初始化buff表数据存储key=id,value是指向database的引用值,一个buff可以被多个database表数据共用不需要使用表数据copy回避存储占用内存
	private Dictionary<int, BattleBuff> rawBuffs = new Dictionary<int, BattleBuff>();				

	/// <summary>
	/// Coroutines run on the main thread, so this is a plain flag. It is held from the start of a
	/// LoadPrefabs run until its callback has returned.
	/// </summary>
	private bool loading;                                       //异步加载特效资源同步锁

	//获取buff数值数据表内容
	private BattleBuffDataInDB GetBattleBuffDataInDB(int id)
    {
        // AddBuff treats a null result as "no row for this id" and skips registering that buff.
        return dataMgr.GetBattleBuffDataInDB(id);
    }

    //初始化方法
	public void Init()
    {
        
        // The table must be loaded before the first AddBuff below, because AddBuff reads it. If
        // the asset is missing, dataMgr stays null and the first AddBuff throws a
        // NullReferenceException. The null check means a second Init call does not reload the
        // asset. In that case every id is already in rawBuffs, so each AddBuff only logs a duplicate
        // warning.
        if (dataMgr == null) dataMgr = Resources.Load<BattleBuffDataMgr>("BattleBuffDataMgr");
        
		// ATK -1
		Buff_RanksModifier rm = new Buff_RanksModifier();
	 	// The object initializer sets only the named rank fields. Any field it does not name keeps
	 	// what the ModifyRanks constructor leaves.
	 	rm.Init(new ModifyRanks() { ATK = -1 });
	 	// rm is pointed at a fresh object before every Init/AddBuff pair. AddBuff writes hashId
	 	// and database onto the instance it receives, so one object registered under two ids would
	 	// end up carrying only the second id and row.
	 	AddBuff(1001, rm);
	 
	 	// DEX -1
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -1 });
	 	// Every AddBuff in Init can silently fail. A repeated id or an id absent from the data
	 	// table is only logged, and GetRawBuff later returns null for it.
	 	AddBuff(1002, rm);
	 
	 	// DEF +1 SDEF +1
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = 1, SDEF = 1 });
	 	AddBuff(1003, rm);
	 
	 	// SLEEP
	 	Buff_ToAbnormalState tas = new Buff_ToAbnormalState();
        
		// The skill enum member carries the same number as the id it is registered under (1004
		// here, likewise 1326, 1327, 1026, 1076, 1342, 1090, 1164, 1207, 1281). Keep both in step
		// when copying an entry.
		tas.Init(AbnormalState.Sleep, SetAbnormaStateSkill.skill_1004);
        AddBuff(1004, tas);
	 
        //CHAOS
        tas = new Buff_ToAbnormalState();
        tas.Init(AbnormalState.Chaos, SetAbnormaStateSkill.skill_1326);
        AddBuff(1326, tas);

        //SLEEP
        tas = new Buff_ToAbnormalState();
        tas.Init(AbnormalState.Sleep, SetAbnormaStateSkill.skill_1327);
        AddBuff(1327, tas);
        
        
		// ATK +2, SATK +2
		rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 2, SATK = 2 });
	 	AddBuff(1005, rm);
	 
	 	// ATK +2
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK =2 });
	 	AddBuff(1006, rm);
	 
	 	// SATK +2
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK = 2 });
	 	AddBuff(1007, rm);
	 
	 	// SATK -2
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK = -2 });
	 	AddBuff(1008, rm);
 
	 	// ATK -2
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = -2 });
	 	AddBuff(1009, rm);
	 
	 	// DEF -2
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -2 });
	 	AddBuff(1010, rm);
	 
	 	// 中毒
	 	Buff_ForCountHp fch = new Buff_ForCountHp();
	 	// Buff_ForCountHp is configured by a BuffWay mode plus one float. The same class is reused
	 	// for many ids, and only these two arguments distinguish them.
	 	fch.Init(BuffWay.Same, 1f);
	 	AddBuff(1011, fch);
	 
	 	// 恢复
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.ReduceToSame, 1f);
	 	AddBuff(1012, fch);
	 
		// 粘住
	 	AddBuff(1024, new Buff_DontMove());
	 
	 	// 寄生种子
	 	Buff_GetHpForEveryTurn ghfet = new Buff_GetHpForEveryTurn();
        // Ids 1025 and 1332 share the mode and differ only in the float passed (8f against 10f).
        // Each still gets its own instance and table row.
        ghfet.Init(Buff_GetHpForEveryTurn.UseWay.Absorption, 8f);
	 	AddBuff(1025, ghfet);

        //寄生种子
        ghfet = new Buff_GetHpForEveryTurn();
        ghfet.Init(Buff_GetHpForEveryTurn.UseWay.Absorption, 10f);
        AddBuff(1332, ghfet);

        Buff_ShacklesAtk shsAtk = new Buff_ShacklesAtk();
        shsAtk.Init(6);
        AddBuff(1279, shsAtk);

         // 睡眠
	 	tas = new Buff_ToAbnormalState();
	 	tas.Init(AbnormalState.Sleep, SetAbnormaStateSkill.skill_1026);
	 	AddBuff(1026, tas);
	 
	 	// SPE -2
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -2 });
	 	AddBuff(1027, rm);
	 
	 	// Remove Abnormal
	 	AddBuff(1028, new Buff_RemoveAllAbs());
	 
	 	// SPE +1 CRI +1
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 1, CRI = 1 });
	 	AddBuff(1029, rm);
	 
	 	// ATK -1 SATK-1
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = -1, SATK = -1 });
	 	AddBuff(1323, rm);
	 
	 	// ATK 1, SPE 1
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1, SPE = 1 });
	 	AddBuff(1324, rm);
 
	 	// sleep change hp
	 	Buff_sleepChangeHp schp = new Buff_sleepChangeHp();
	 	schp.Init(0.25f);
	 	AddBuff(1328, schp);
	 
	 	// 寄生种子
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.GetSelfHalfHp, 0.5f);
	 	// Ids 1030, 1294 and 1051 pass identical arguments. They are still separate objects,
	 	// because each id needs its own hashId and database.
	 	AddBuff(1030, fch);
	 
	 	// 寄生种子
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.GetSelfHalfHp, 0.25f);
	 	AddBuff(1292, fch);
	 
	 	// 寄生种子
	 	Buff_SelfHpDie shd = new Buff_SelfHpDie();
	 	shd.Init(1f);
	 	AddBuff(1302, shd);
	 
	 	// 寄生种子
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.GetSelfHalfHp, 0.5f);
	 	AddBuff(1294, fch);
	 
	 	// 寄生种子   1305
	 	fch = new Buff_ForCountHp();
        fch.Init(BuffWay.GetSelfHalfHp, 0.1f);
	 	AddBuff(1305, fch);
	 
	 	// 寄生种子   1322
	 	fch = new Buff_ForCountHp();
	 	// A float of 0f is passed here. Whether it is used depends on the GetRandomHp mode inside
	 	// Buff_ForCountHp.
	 	fch.Init(BuffWay.GetRandomHp, 0f);
	 	AddBuff(1322, fch);
	 
	 	// 魔法堡垒
	 	fch = new Buff_ForCountHp();
        fch.Init(BuffWay.GetSelfHpForTenTurn, 0.125f);
	 	AddBuff(1031, fch);
 
	 	// 魔法堡垒  1297
	 	fch = new Buff_ForCountHp();
        fch.Init(BuffWay.GetSelfHpForTenTurn, 0.1f);
	 	AddBuff(1297, fch);
	 
	 	// 魔法堡垒  1313
	 	Buff_reduceSelfHp reshp = new Buff_reduceSelfHp();
	 	reshp.Init(0.2f);
	 	AddBuff(1313, reshp);
 
	 	// 魔法堡垒
	 	fch = new Buff_ForCountHp();
        fch.Init(BuffWay.GetSelfHpForTenTurn, 0.0625f);
	 	AddBuff(1319, fch);
	 
	 	// 神圣鸟之加护
	 	Buff_UpHpReplyLevle uphp = new Buff_UpHpReplyLevle();
	 	uphp.Init(0.5f);
	 	AddBuff(1296, uphp);
	 
	 	// Buffs registered without an Init call, like this one, get only the id and table row that
	 	// AddBuff attaches.
	 	AddBuff(1301, new Buff_UpHpReplyLevleAndDmg());
	 
	 	// KillRecli
	 	AddBuff(1333, new Buff_DarkHpReplyLevleAndDmg());
 
	 	// kill skill change hp
	 	Buff_skillChageHp schlhp = new Buff_skillChageHp();
	 	// The DarkSkill member repeats the registered id (1334 here, 1335 below), following the
	 	// same pairing rule as the abnormal-state skills.
	 	schlhp.Init(0.1f, 0.2f, DarkSkill.skill1334);
	 	AddBuff(1334, schlhp);

        // false skill change hp
        schlhp = new Buff_skillChageHp();
        schlhp.Init(0.1f, 0.2f, DarkSkill.skill1335);
        AddBuff(1335, schlhp);
	 
	 	// 神经寄生虫
	 	fch = new Buff_ForCountHp();
        fch.Init(BuffWay.GetSelfHpForTenTurn, 0.125f);
	 	AddBuff(1298, fch);
 
	 	// 神圣鸟之诅咒
	 	AddBuff(1290, new Buff_blockSkill());

 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.AttackAndGetHp, 0.5f);
	 	AddBuff(1036, fch);
	 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.GetSelfHalfHp, 0.15f);
	 	AddBuff(1217, fch);
	 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.GetSelfHalfHp, 0.1f);
	 	AddBuff(1234, fch);
	 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.AttackAndGetHp, 0.5f);
	 	AddBuff(1037, fch);
	 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.AttackAndGetHp, 0.5f);
	 	AddBuff(1038, fch);
	 
	 	// DEX -1
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -1 });
	 	AddBuff(1039, rm);
	 
	 	Buff_KeeponBuff kinb = new Buff_KeeponBuff();
	 	
		// Ids 1041 and 1216 use separate Buff_KeeponBuff objects with the same state, for the
		// per-instance hashId and database reason given above.
		kinb.Init(AbnormalState.Chaos);
	 	AddBuff(1041, kinb);
	 	
	 	Buff_KeeponBuff kinb2 = new Buff_KeeponBuff();
        kinb2.Init(AbnormalState.Chaos);
	 	AddBuff(1216, kinb2);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -2 });
	 	AddBuff(1043, rm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 1 });
	 	AddBuff(1044, rm);
	 
	 	AddBuff(1046, new Buff_DontMove());
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = 1 });
	 	AddBuff(1047, rm);
	 
	 	Buff_AddPower addpow = new Buff_AddPower();
        addpow.Init(BattleProp.Water, 1.5f);
	 	AddBuff(1048, addpow);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, SATK = -1, SPE = -1 });
	 	AddBuff(1049, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 1 });
	 	AddBuff(1050, rm);
 
	 	Buff_ClearModifyRanks cmr = new Buff_ClearModifyRanks();
	 	// Ids 1295 and 1125 both use Buff_ClearModifyRanks but differ in the two flags passed
	 	// (false,true against false,false).
	 	cmr.Init(false, true);
	 	AddBuff(1295, cmr);
	 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.GetSelfHalfHp, 0.5f);
	 	AddBuff(1051, fch);
	 
	 	ghfet = new Buff_GetHpForEveryTurn();
        ghfet.Init(Buff_GetHpForEveryTurn.UseWay.ReduceOther, 16f);
	 	AddBuff(1055, ghfet);
	 	
	 	ghfet = new Buff_GetHpForEveryTurn();
        ghfet.Init(Buff_GetHpForEveryTurn.UseWay.ReduceOther, 10f);
	 	AddBuff(1325, ghfet);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE =-1});
	 	AddBuff(1057, rm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1 });
	 	AddBuff(1060, rm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX =-1 });
	 	AddBuff(1061, rm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -1 });
	 	AddBuff(1064, rm);
	 
	 	fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.AttackAndGetHp, 0.2f);
	 	AddBuff(1065, fch);
	 	AddBuff(1066, new Buff_SkillNotUse());
	 	AddBuff(1068, new Buff_DontMove());
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 1 });
	 	AddBuff(1069, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { CRI = 3 });
	 	AddBuff(1070, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1072, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, SDEF = -1 });
	 	AddBuff(1075, rm);
	 	#region 使用的技能
    	tas = new Buff_ToAbnormalState();
    	tas.Init(AbnormalState.Chaos, SetAbnormaStateSkill.skill_1076);
    	AddBuff(1076, tas);
        // CHAOS
        tas = new Buff_ToAbnormalState();
        tas.Init(AbnormalState.Chaos, SetAbnormaStateSkill.skill_1342);
        AddBuff(1342, tas);

    	// These three buffs are added with no Init. Their behaviour comes from their class and
    	// from the table row attached by AddBuff.
    	AddBuff(1330, new Buff_ToAbnormalState2());
    	AddBuff(1331, new Buff_ToAbrnomalChangeHp());
    	AddBuff(1329, new Buff_downHpAnddownRank());
    	#endregion
 
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { ATK = 1, SATK = 1 });
    	AddBuff(1077, rm);
    	Buff_RanksAndHPreduce hprk = new Buff_RanksAndHPreduce();
    	// The first ModifyRanks raises ATK by 4 and the two floats are passed through unchanged.
    	// Their meaning lives in Buff_RanksAndHPreduce.
    	hprk.Init(new ModifyRanks { ATK = 4 }, 0.5f, 0.5f);
    	AddBuff(1303, hprk);
    	AddBuff(1304, new Buff_HpSaveOneScript());
    
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { ATK = 1 });
    	AddBuff(1307, rm);
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { DEF = -1 });
    	AddBuff(1308, rm);
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { SPE = 1 });
    	AddBuff(1309, rm);
    
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { ATK = 1, SATK = 1 });
    	AddBuff(1081, rm);
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { ATK =1, SATK =1});
    	AddBuff(1300, rm);
    	rm = new Buff_RanksModifier();
    	rm.Init(new ModifyRanks() { SATK = 1 });
    	AddBuff(1082, rm);
	  
	 	fch = new Buff_ForCountHp();
		fch.Init(BuffWay.AttackAndGetHp, 0.75f);
	 	AddBuff(1088, fch);
 
	 	addpow = new Buff_AddPower();
	 	addpow.Init(BattleProp.Fire, 1.5f);
	 	AddBuff(1089, addpow);
 
	 	tas = new Buff_ToAbnormalState();
	 	tas.Init(AbnormalState.Burn, SetAbnormaStateSkill.skill_1090);
	 	AddBuff(1090, tas);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 1 });
	 	AddBuff(1095, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, SDEF = -1, SPE = -1});
	 	AddBuff(1098, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK = 1 });
	 	AddBuff(1102, rm);
	 
	 	AddBuff(1104, new Buff_DontMove());
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK = -2 });
	 	AddBuff(1105, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 2 });
	 	AddBuff(1106, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1 });
	 	AddBuff(1108, rm);
	 
	 	AddBuff(1112, new Buff_DontMove());
	 	rm = new Buff_RanksModifier();
        // All seven rank fields are named here, so this entry touches every rank by +1. Id 1291
        // below leaves out CRI and DEX.
        rm.Init(new ModifyRanks { ATK = 1, DEF = 1, SATK = 1, SDEF = 1, SPE = 1, CRI = 1, DEX = 1 });
	 	AddBuff(1113, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1, DEF = 1, SATK = 1, SDEF = 1, SPE = 1 });
	 	AddBuff(1291, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { CRI = 1 });
	 	AddBuff(1289, rm);

	 	Buff_Shackles shs = new Buff_Shackles();
	 	// Ids 1116 and 1231 use separate Buff_Shackles instances configured with 16 and 5.
	 	shs.Init(16);
	 	AddBuff(1116, shs);
	 
	 	shs = new Buff_Shackles();
        shs.Init(5);
	 	AddBuff(1231, shs);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -1 });
	 	AddBuff(1117, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -2 });
	 	AddBuff(1118, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = 2 });
	 	AddBuff(1119, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 2 });
	 	AddBuff(1120, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -2 });
	 	AddBuff(1121, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -2 });
	 	AddBuff(1122, rm);
	 
	 	cmr = new Buff_ClearModifyRanks();
	 	cmr.Init(false, false);
	 	AddBuff(1125, cmr);
 
	 	AddBuff(1126, new Buff_SaveState());
	 	AddBuff(1127, new Buff_SaveState());
	 
	 	Buff_ReturnDam retD = new Buff_ReturnDam();
	 	retD.Init(1.5f);
	 	AddBuff(1128, retD);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = 2 });
	 	AddBuff(1129, rm);
 
	 	AddBuff(1299, new Buff_SaveAbnormal());
	 	 
	 	Buff_BuffAndAbnormal baae = new Buff_BuffAndAbnormal();
        // The trailing bool is true here and false for id 1214 below. Both ids go through the same
        // Buff_BuffAndAbnormal.Init signature.
        baae.Init(AbnormalState.Chaos, 0.5f, new ModifyRanks { DEX = -1 }, 0.5f, true);
	 	AddBuff(1130, baae);
 
	 	Buff_ClearModifyRanksAndAddHp crmanah = new Buff_ClearModifyRanksAndAddHp();
	 	crmanah.Init(3);
	 	AddBuff(1131, crmanah);
 
	 	Buff_ClearAbnormalAndAddHp1 caah = new Buff_ClearAbnormalAndAddHp1();
	 	caah.Init(5);
	 	AddBuff(1293, caah);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = 1 });
	 	AddBuff(1135, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1 });
	 	AddBuff(1137, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1138, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -1 });
	 	AddBuff(1139, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -1 });
	 	AddBuff(1140, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK =-1, SATK =-1});
	 	AddBuff(1141, rm);
 
	 	Buff_UpMFAndDontMove umfdm = new Buff_UpMFAndDontMove();
	 	umfdm.Init(new ModifyRanks() { CRI = 2 });
	 	AddBuff(1143, umfdm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, CRI = 2 });
	 	AddBuff(1144, rm);
 
	 	AddBuff(1147, new Buff_DontMove());
	 	AddBuff(1148, new Buff_DontMove());
	 	retD = new Buff_ReturnDam();
	 	retD.Init(0.25f);
	 	AddBuff(1149, retD);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -1 });
	 	AddBuff(1153, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK=-1, ATK=-1});
	 	AddBuff(1155, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -1, DEF = -1 });
	 	AddBuff(1157, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -1, DEF =-1 });
	 	AddBuff(1159, rm);
	 
	 	Buff_UpDMGAndModify udm = new Buff_UpDMGAndModify();
        // The argument order of Buff_UpDMGAndModify.Init is ranks, element, float, int, float,
        // bool. Id 1259 reuses it with an empty ModifyRanks and BattleProp.All.
        udm.Init(new ModifyRanks() { SDEF = 1 }, BattleProp.Thunder, 1.25f, 1, 0f, true);
	 	AddBuff(1161, udm);
 
	 	Buff_ModifyFilterAttr Mfa = new Buff_ModifyFilterAttr();
		Mfa.Init(BattleProp.Thunder, new ModifyRanks() { DEF = 1, SDEF = 1 }, 1f);
	 	AddBuff(1162, Mfa);
 
	 	Buff_ChangeSkillAttr chsa = new Buff_ChangeSkillAttr();
	 	chsa.Init(BattleProp.None, BattleProp.Thunder);
	 	AddBuff(1163, chsa);
 
	 	tas = new Buff_ToAbnormalState();
	 	tas.Init(AbnormalState.Palsy, SetAbnormaStateSkill.skill_1164);
	 	AddBuff(1164, tas);
 
	 	Buff_ChangeGround chg = new Buff_ChangeGround();
	 	chg.Init(AbnormalState.Sleep, 5);
	 	AddBuff(1165, chg);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK =-2});
	 	AddBuff(1166, rm);
	 
	 	Buff_ChangeSkillAttrLimitRound cskilr = new Buff_ChangeSkillAttrLimitRound();
	 	cskilr.Init(BattleProp.Thunder);
	 	AddBuff(1167, cskilr);
	 
	 	retD = new Buff_ReturnDam();
	 	retD.Init(0.05f);
	 	AddBuff(1172, retD);
	 
	 	Buff_BothDamAndabnormal baa = new Buff_BothDamAndabnormal();
	 	baa.Init(AbnormalState.Palsy);
	 	AddBuff(1174, baa);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK = 1 });
	 	AddBuff(1178, rm);
	 
	 	fch = new Buff_ForCountHp();
		fch.Init(BuffWay.AttackAndGetHp, 0.5f);
	 	AddBuff(1179, fch);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1 });
	 	AddBuff(1180, rm);
 
	 	Buff_RanksModifierLimit amlimit = new Buff_RanksModifierLimit();
        // DEF and SDEF are set in opposite directions on one Buff_RanksModifierLimit. Id 1188 and
        // id 1200 reuse the class with single fields.
        amlimit.Init(new ModifyRanks() { DEF = 2, SDEF = -2 });
	 	AddBuff(1187, amlimit);
	 
	 	amlimit = new Buff_RanksModifierLimit();
	 	amlimit.Init(new ModifyRanks() { SPE = -1 });
	 	AddBuff(1188, amlimit);
	 
	 	Buff_HPShield Hps = new Buff_HPShield();
	 	Hps.Init(0.3f, 1);
	 	AddBuff(1189, Hps);
	 	
    	Buff_Block bck = new Buff_Block();
	 	// 10f/3 is float division, about 3.333. Writing 10/3 would give the integer 3 before
	 	// conversion.
	 	bck.Init(new ModifyRanks { ATK = 1, SATK = 1 }, 1, 10f/3);
	 	AddBuff(1235, bck);
    
    	Buff_AtkUp aup = new Buff_AtkUp();
        aup.Init(new ModifyRanks { ATK = 1, DEF = 1 }, 1, 1.5f);
    	AddBuff(1239, aup);
 
	 	Buff_ReturnDamLimit rDamlmt = new Buff_ReturnDamLimit();
	 	// Ids 1190 and 1257 share Buff_ReturnDamLimit with physical damage. They differ only in
	 	// the two floats (0.3,0.3 against 0.5,1).
	 	rDamlmt.Init(0.3f, 0.3f, DamageType.Physical);
	 	AddBuff(1190, rDamlmt);
 
	 	Buff_ReturnDamBlock rDamBlock = new Buff_ReturnDamBlock();
	 	rDamBlock.Init(0.6f);
	 	AddBuff(1228, rDamBlock);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX=-2});
	 	AddBuff(1192, rm);
	 
	 	Mfa = new Buff_ModifyFilterAttr();
	 	Mfa.Init(BattleProp.Fire, new ModifyRanks() { SATK = -2 }, 1f);
	 	AddBuff(1193, Mfa);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -2 });
	 	AddBuff(1194, rm);
	 	Buff_DontMoveReturnDam dmRdam = new Buff_DontMoveReturnDam();
	 	dmRdam.Init(1f);
	 	AddBuff(1195, dmRdam);
	 	Buff_ContinueAddPowerDonMove capdm = new Buff_ContinueAddPowerDonMove();
	 	capdm.Init(20);
	 	AddBuff(1196, capdm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1 });
	 	AddBuff(1198, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1199, rm);
 
	 	amlimit = new Buff_RanksModifierLimit();
	 	amlimit.Init(new ModifyRanks() { DEF = -1});
	 	AddBuff(1200, amlimit);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -2 });
	 	AddBuff(1236, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1 });
	 	AddBuff(1237, rm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1202, rm);
	 
        Buff_CantLeaveBattle clb = new Buff_CantLeaveBattle();
        // The second argument repeats the id being registered. The same holds for 1245 below and
        // for 1209 in Buff_AbnormalAndCantLeaveBattle, so a copied entry must change both numbers.
        clb.Init(3, 1203);
	 	AddBuff(1203, clb);
	 
	 	AddBuff(1204, new Buff_DontMove());
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -1 });
	 	AddBuff(1205, rm);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1, DEF = 1 });
	 	AddBuff(1206, rm);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1, DEF = 1 });
	 	AddBuff(1280, rm);

		#region 使用的技能
    	tas = new Buff_ToAbnormalState();
    		tas.Init(AbnormalState.Frozen, SetAbnormaStateSkill.skill_1207);
    	AddBuff(1207, tas);
    	// FROZEN
    	tas = new Buff_ToAbnormalState();
        tas.Init(AbnormalState.Frozen, SetAbnormaStateSkill.skill_1281);
    	AddBuff(1281, tas);
	
	 	Buff_AbnormalAndCantLeaveBattle abcl = new Buff_AbnormalAndCantLeaveBattle();
	 	abcl.Init(AbnormalState.Burn, 5, 1f, 1209);
	 	AddBuff(1209, abcl);
		#endregion
 
	 	fch = new Buff_ForCountHp();
		fch.Init(BuffWay.AttackAndGetHp, 0.6f);
	 	AddBuff(1210, fch);

	 	
	 	fch = new Buff_ForCountHp();
		fch.Init(BuffWay.AttackAndGetHp, 0.6f);
	 	AddBuff(1278, fch);
	 

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -2 });
	 	AddBuff(1211, rm);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -2 });
	 	AddBuff(1213, rm);
 
        baae = new Buff_BuffAndAbnormal();
        baae.Init(AbnormalState.Afraid, 0.5f, new ModifyRanks { ATK = 1, SATK = 1, DEF = 2, SDEF = 2 }, 1f, false);
        AddBuff(1214, baae);
 
	 	Buff_CatchGod cg = new Buff_CatchGod();
	 	cg.Init(0.8f);
	 	AddBuff(1215, cg);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, ATK = -1 });
	 	AddBuff(1218, rm);
 
	 	AddBuff(1219, new Buff_DontMove());

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, SDEF = -1 });
	 	AddBuff(1220, rm);
	 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 2 });
	 	AddBuff(1221, rm);
	 
	 	Buff_SpeedChange speedchange = new Buff_SpeedChange();
	 	// Buff_SpeedChange takes the rank change plus an int (6). Id 1221 above applies the same
	 	// SPE +2 through the plain rank modifier.
	 	speedchange.Init(new ModifyRanks { SPE = 2 }, 6);
	 	AddBuff(1222, speedchange);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = 1, DEF = 1 });
	 	AddBuff(1225, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SATK = 1, SPE = 1 });
	 	AddBuff(1226, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = -1 });
	 	AddBuff(1284, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 2 });
	 	AddBuff(1224, rm);
 
	 	Buff_RanksModifierSS rmss = new Buff_RanksModifierSS();
        // Buff_RanksModifierSS takes two rank sets: raises to DEF and SDEF in the first and a SPE
        // drop in the second.
        rmss.Init(new ModifyRanks { DEF = 1, SDEF = 1 }, new ModifyRanks { SPE = -1 });
	 	AddBuff(1223, rmss);
	 	
	 	AddBuff(1288, new Buff_Killbuff());
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1230, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = -1 });
	 	AddBuff(1240, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1243, rm);
	 	Buff_ContinueToAttack Ctat = new Buff_ContinueToAttack();
	 	Ctat.Init(1);
	 	AddBuff(1244, Ctat);
 
	 	clb = new Buff_CantLeaveBattle();
	 	clb.Init(3, 1245);
	 	AddBuff(1245, clb);
 
	 	addpow = new Buff_AddPower();
	 	addpow.Init(BattleProp.Thunder, 1.5f);
	 	AddBuff(1247, addpow);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SDEF = 1 });
	 	AddBuff(1248, rm);
 
	 	Buff_DmgFailureAndRises dfar = new Buff_DmgFailureAndRises();
	 	dfar.Init(0.25f);
	 	AddBuff(1249, dfar);
 
	 	Ctat = new Buff_ContinueToAttack();
	 	Ctat.Init(1);
	 	AddBuff(1250, Ctat);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1, SPE = -1 });
	 	AddBuff(1251, rm);
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF = -1 });
	 	AddBuff(1252, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1, DEF = 1 });
	 	AddBuff(1254, rm);
	 
	 	AddBuff(1255, new Buff_ForceSwitchPkm());
 
	 	Buff_FailureToUse ftu = new Buff_FailureToUse();
	 	ftu.Init(1);
	 	AddBuff(1256, ftu);
 
	 	Buff_ReturnDamLimit rdamlimit = new Buff_ReturnDamLimit();
	 	rdamlimit.Init(0.5f, 1f, DamageType.Physical);
	 	AddBuff(1257, rdamlimit);
	 
	 	udm = new Buff_UpDMGAndModify();
        // An empty ModifyRanks is passed, so this entry changes no rank fields through it. Only
        // the element, multipliers and flag apply.
        udm.Init(new ModifyRanks(), BattleProp.All, 2f, 1, 0.3f, false);
	 	AddBuff(1259, udm);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1, DEF = -1 });
	 	AddBuff(1267, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	AddBuff(1260, rm);

	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1, DEF = -1 });
	 	AddBuff(1258, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEF =-1 });
	 	AddBuff(1268, rm);
 
	 	AddBuff(1271, new Buff_RecoveryInHurt());
 
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { DEX = -1 });
	 	AddBuff(1272, rm);
 
	 	fch = new Buff_ForCountHp();
		fch.Init(BuffWay.AttackAndGetHp, 0.5f);
	 	AddBuff(1273, fch);
 
		// 殉葬之羽 1276
		fch = new Buff_ForCountHp();
	 	fch.Init(BuffWay.PerishTogether,1f);
	 	AddBuff(1276, fch);
 
		// 天空纠缠
		fch = new Buff_ForCountHp();
	 	// Ids 1346 and 1306 share the LevelChageUPSkill mode with 0f. Separate instances keep
	 	// their table rows apart.
	 	fch.Init(BuffWay.LevelChageUPSkill,0f);
	 	AddBuff(1346, fch);
	 	// 1306  奇迹水滴
		fch = new Buff_ForCountHp();
		fch.Init(BuffWay.LevelChageUPSkill, 0f);
		AddBuff(1306, fch);
	 	Buff_lapse blps = new Buff_lapse();
	 	blps.Init(1);
	 	AddBuff(1232, blps);
	 
	 	Buff_Groupreply Gply = new Buff_Groupreply();
	 	Gply.Init(0.08f);
	 	AddBuff(1233, Gply);
		rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE =-1});
	 	AddBuff(1282, rm);

	 	// 节能
	 	rm = new Buff_RanksModifier();
		rm.Init(new ModifyRanks { SDEF = -1, SPE = -1 });
	 	AddBuff(1285, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { SPE = -1 });
	 	AddBuff(1348, rm);
	 	rm = new Buff_RanksModifier();
	 	rm.Init(new ModifyRanks() { ATK = 1 });
	 	// This is the last registration. After Init returns, rawBuffs holds every id that passed
	 	// the duplicate and table checks.
	 	AddBuff(1286, rm);
	}

    /// <summary>
    /// 添加buff
    /// </summary>
    private void AddBuff(int id, BattleBuff rawBuff)
    {
        // The duplicate check runs before the table lookup, so the first registration of an id
        // wins and later ones leave the stored object untouched.
        if (rawBuffs.ContainsKey(id))
        {
            Debug.LogWarning("[Error] buff的Id重复，id = " + id);
            return;
        }

        // Each id must have a row in the data table. Without one, the buff is dropped rather than
        // stored without data.
        BattleBuffDataInDB db = GetBattleBuffDataInDB(id);
        if (db == null)
        {
            Debug.LogWarning("[Error] 配置表没有该buff，Id = " + id);
            return;
        }

        // 指定数据表，代表这是一个独立的战斗buff,绑定id和 数据表引用后 存储在字典里 
        rawBuff.hashId = id;
        // The object keeps a reference to the table row, not a copy. Several registered objects
        // can point at the data manager's rows without extra storage.
        rawBuff.database = db;

        // Dictionary.Add cannot throw for a duplicate here, because the ContainsKey check above
        // already returned for that case.
        rawBuffs.Add(id, rawBuff);
    }

    /// <summary>
    /// 获得buff对象
    /// </summary>
    public BattleBuff GetRawBuff(int buffId)
    {
        // The lookup walks every entry and compares keys, returning the stored object for the
        // first match. It returns null for an id that was never registered or was rejected by
        // AddBuff.
        foreach (var item in rawBuffs)
        {
            if (item.Key == buffId)
            {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// 根据名称查找显示对象
    /// </summary>
    /// <param name="fxName"></param>
    /// <returns></returns>
    public SkillFxAnim GetSkillFxAnim(string fxName)
    {
        // Children are named after the asset name in LoadPrefabs, so fxName must match the name
        // passed to Load.
        Transform tf = transform.FindChild(fxName);
 
        if (tf != null)
        {
            // Only direct children are activated; deeper descendants keep their own active state.
            // The found object itself is reused in place, not copied.
            for (int i = 0, imax = tf.childCount; i < imax; i++)
            {
                Transform child = tf.GetChild(i);
                child.gameObject.SetActive(true);
            }

            // The method returns null if the named child carries no SkillFxAnim, even though its
            // children were activated above.
            SkillFxAnim ani = tf.GetComponent<SkillFxAnim>();
            if (ani != null)
            {
                // The callback lets the animation hand the object back to DeleteSkillFxAnim, which
                // prepares it for the next GetSkillFxAnim on the same name.
                ani.SetOnDelete(DeleteSkillFxAnim);
            }

            return ani;
        }
 
        return null;
    }

    /// <summary>
    /// 回收特效已经完成的SkillFx对象，方便下次调用
    /// </summary>
    /// <param name="anim"></param>
    void DeleteSkillFxAnim(SkillFxAnim anim)
    {
        // This undoes GetSkillFxAnim. The object stays a child of the manager, so the same name
        // can be fetched again without reloading.
        Transform tf = anim.transform;
        for (int i = 0, imax = tf.childCount; i < imax; i++)
        {
            Transform child = tf.GetChild(i);
            // Resetting localPosition means the next reuse starts each child at its parent's
            // origin instead of where the last effect left it.
            child.transform.localPosition = Vector3.zero;
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 根据名称查找异常状态显示对象
    /// </summary>
    /// <param name="fxName"></param>
    /// <returns></returns>
    public AbnormalStateFx GetAbnormalStateFxAnim(string fxName)
    {
        // Unlike GetSkillFxAnim, this hands out a detached copy each call, so several
        // abnormal-state effects with the same name can be shown at once.
        return GetPrefab<AbnormalStateFx>(fxName);
    }

    /// <summary>
    /// 获取子对象挂载的脚本并设置显示后返回
    /// </summary>
    T GetPrefab<T>(string fxName) where T : MonoBehaviour
    {
        Transform tf = transform.FindChild(fxName);

        if (tf != null)
        {
            // Copying leaves the template child under the manager, so later calls and FindChild
            // still find it.
            GameObject go = Instantiate(tf.gameObject);     //实例化一个复制方便回收
            // Unity appends "(Clone)" to instantiated names. Restoring the template name lets the
            // copy be found by the same name.
            go.name = tf.name;
            tf = go.transform;
            // Setting parent to null moves the copy to the scene root. UnLoadPrefabs, which walks
            // this manager's children, does not destroy it, so the caller must.
            tf.parent = null;
            for (int i = 0, imax = tf.childCount; i < imax; i++)
            {
                Transform child = tf.GetChild(i);
                child.gameObject.SetActive(true);
            }

            // GetComponent returns null if the prefab carries no T, and the detached copy still
            // exists in that case.
            return go.GetComponent<T>();
        }

        return null; 
    }

    /// <summary>
    /// 通过名字查找挂载的预制按对象
    /// </summary>
    public GameObject GetPrefab(string prefabName)
    {
        // This returns the mounted template itself, not a copy. Changes made through it affect
        // later GetSkillFxAnim and GetPrefab<T> calls on that name.
        Transform tf = transform.FindChild(prefabName);          //根据名字查找
        return tf == null ? null : tf.gameObject;               //查找失败返回null
    }

    /// <summary>
    /// 加载单个预制资源
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="callback"></param>
    public void Load(string prefabName, Action callback)
    {
        // The single name is wrapped in a one-element list so both overloads share the same
        // coroutine.
        StartCoroutine(LoadPrefabs(new List<string> { prefabName }, callback));
    }

    /// <summary>
    /// 加载一组预制资源
    /// </summary>
    /// <param name="prefabNames"></param>
    /// <param name="callback"></param>
    public void Load(List<string> prefabNames, Action callback)
    {
        StartCoroutine(LoadPrefabs(prefabNames, callback));
    }

    /// <summary>
    /// 加载一组预制资源
    /// </summary>
    IEnumerator LoadPrefabs(List<string> prefabNames, Action callback)
    {
        while (loading) yield return 1;     //等待上一次加载完成
        
        // The flag is set before any yield so a second LoadPrefabs started meanwhile waits in the
        // loop above.
        loading = true;
        // The load mask stays up for the whole batch, including bundles that are skipped or fail.
        GameUIControl.Instance.ShowLoadMask(true);

        for (int i = 0, len = prefabNames.Count; i < len; i++)
        {
            string n = prefabNames[i];
            // Null or empty names are skipped, so a list of only blanks still reaches the
            // callback.
            if (string.IsNullOrEmpty(n)) continue;

            // A name already mounted as a child is not downloaded again, so repeated Load calls
            // for the same name cost only this lookup.
            if (transform.FindChild(n) == null)         //没有就添加挂载,不重复挂载
            {
                AssetBundle ab = null;
                // For a name "Fx" the bundle is read from Paths.loadPath + "Fx.unity3d". The asset
                // inside must also be named "Fx", because LoadAsync below looks it up by the same
                // string.
                string url = Paths.loadPath + n + ".unity3d";
                WWW www = new WWW(url);

                // Yielding the WWW suspends the coroutine until the download finishes or fails.
                yield return www;

                // On a download error the request is disposed and the name is skipped. No child is
                // mounted, and the batch continues with the next name.
                if (!string.IsNullOrEmpty(www.error)) { www.Dispose(); continue; }        //出错跳过此次循环
               
                ab = www.assetBundle;

                if (ab == null)
                {
                    Debug.LogError("[Error] is not a assetbundle, url = " + url);
                }
                else
                {
                    // The asset is requested as a GameObject by the same name as the bundle file.
                    AssetBundleRequest rq = ab.LoadAsync(n, typeof(GameObject));
                    yield return rq;

                    if (rq.asset == null)
                    {
                        Debug.LogError("[Error] not find asset in assetbundle, url = " + url);
                        // Unload(false) releases the bundle. The bundle is unloaded on every path
                        // that opened it.
                        ab.Unload(false);
                    }
                    else
                    {
                        GameObject prefab = rq.asset as GameObject;

                        if (prefab != null)
                        {
                            // NGUITools.AddChild instantiates the prefab under this manager's
                            // GameObject, which is what makes it findable by FindChild later.
                            GameObject go = NGUITools.AddChild(gameObject, prefab);             //实例化添加
                            // The instance is renamed to the bare asset name, dropping the clone
                            // suffix. GetPrefab, GetSkillFxAnim and the skip check above all rely
                            // on that name.
                            go.name = n;                                                        //修改名字
                            // The effect's materials have their shader reset right after mounting,
                            // before any caller can fetch it.
                            UnifiedChange.ResetShader(go.transform);                            //重置技能材质渲染队列
                        }
                        else
                        {
                            Debug.LogError("[Error] is not a game object, url = " + url);
                        }

                        // Passing false frees the bundle's own data but keeps objects already
                        // instantiated from it alive.
                        ab.Unload(false);//释放assetbunle包卸载
                    }
                }
                www.Dispose();
            }
        }

        // One extra frame passes before the callback, so newly mounted children have gone through
        // a frame before callers use them.
        yield return 1;
        // The callback runs even if some names failed to load. Callers should expect GetPrefab and
        // the other lookups to return null for those names.
        if (callback != null) callback.Invoke();

        GameUIControl.Instance.ShowLoadMask(false);
        // Clearing the flag lets the next waiting LoadPrefabs leave its wait loop on its next
        // frame.
        loading = false;                    //加载完成就解锁
    }


    /// <summary>
    /// 卸载一组预制资源
    /// </summary>
    public void UnLoadPrefabs(List<string> prefabNames)
    {
        for (int i = 0, imax = prefabNames.Count; i < imax; i++)
        {
            string n = prefabNames[i];

            if (string.IsNullOrEmpty(n)) continue;

            // Names that are not mounted are skipped without error, so unloading twice is
            // harmless.
            Transform tf = transform.FindChild(n);

            if (tf != null)
            {
                Destroy(tf.gameObject);
            }
        }

        // Runs once after the loop so assets only the destroyed children referenced can be
        // released. Detached copies from GetPrefab<T> keep their assets referenced.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 卸载指定组件的对象
    /// </summary>
    void UnLoadPrefabs<T>() where T : MonoBehaviour
    {
        // GetComponentsInChildren also searches the manager itself and nested children, so every
        // GameObject carrying a T is destroyed.
        T[] components = GetComponentsInChildren<T>();  

        for (int i = components.Length - 1; i >= 0; i--)
        {
            Destroy(components[i].gameObject);
        }
    }

    /// <summary>
    /// 卸载所有预制资源
    /// </summary>
    public void UnLoadPrefabs()
    {
        // Every direct child is destroyed, including all mounted templates. Until they are loaded
        // again, the Get methods return null for those names.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        // Unused assets are released after all the children have been queued for destruction.
        Resources.UnloadUnusedAssets();
    }
}
