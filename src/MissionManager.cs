/*
 * Builds and owns the game's registry of missions. Init loads the MissionDataMgr asset, creates a
 * Mission object or a specialised subclass for each known id, attaches the matching data record,
 * and then links parents and children from that data. After that, outside code drives the
 * registry: the map reports mission ids through HandleMissions, and other systems push payloads
 * through SendParam, CollectItem and DefeatedPkm. Panels query it through GetMissions and
 * GetCurrentMissionOnMainPanel. GetData and SetData carry one record per mission plus storyingId,
 * the id of the mission whose story is held for the next map event, while award and story-battle
 * lookups are passed to the data manager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single instance reached through MonoSingleton&lt;MissionManager&gt;.Instance, as
/// MissionPairTarget does. Every lookup goes through the missions dictionary filled by Init, so
/// before Init has run, queries return null, false or empty lists.
/// </summary>
public class MissionManager : MonoSingleton<MissionManager>
{
    /// <summary>
    /// Data asset loaded once in Init. AddMission reads records from it, and the award and
    /// story-battle methods return null or false while it is still unset.
    /// </summary>
    private MissionDataMgr dataMgr;

    /// <summary>
    /// Id of the mission held for the next map event; HandleMissions gives it priority and clears
    /// it once it plays. Neither 0 nor -1 matches an id registered in Init, so either value means
    /// no mission is waiting.
    /// </summary>
    private int storyingId = 0;

    /// <summary>
    /// Must run before any other member is used. Registration comes first and child linking last,
    /// so a parent's data may name child ids that are registered further down the list.
    /// </summary>
    public void Init()
    {
        // Keeps a data manager that is already assigned. Resources.Load reads the asset named
        // MissionDataMgr from a Resources folder, and AddMission dereferences the result, so that
        // asset has to exist.
        if(dataMgr == null)
        {
            dataMgr = Resources.Load<MissionDataMgr>("MissionDataMgr");
        }

        // Needs a MapManager in the loaded scene. Plain assignment replaces any callback set
        // before, so the map reports mission ids only to this manager's HandleMissions.
        FindObjectOfType<MapManager>().taskEventDataCB = HandleMissions;
        #region 自由练习任务
        // One hundred practice ids, 1001 through 1100 inclusive, all with the base Mission
        // behaviour. AddMission skips any id without a record in the data manager, and it logs no
        // warning for it.
        for(int i = 1001; i <= 1100; ++i)
        {
            AddMission(i, new Mission());
        }
        #endregion

        #region 主任务部分
        // 初识地域篇
        AddMission(2001, new Mission_M_1_1());
        // Main story ids run from 2001 upward, each paired with its own subclass. The id, not the
        // class name, selects the data record attached in AddMission.
        AddMission(2002, new Mission_M_1_2());

        AddMission(2003, new Mission_M_2_1());
        AddMission(2004, new Mission_M_2_2());

        AddMission(2005, new Mission_M_3_1());
        AddMission(2006, new Mission_M_3_2());

        AddMission(2007, new Mission_M_4_1());
        AddMission(2008, new Mission_M_4_2());

        AddMission(2009, new Mission_M_5_1());
        AddMission(2010, new Mission_M_5_2());

        // 五格镇
        AddMission(2011, new Mission_M_6_1());
        AddMission(2012, new Mission_M_6_2());
        AddMission(2013, new Mission_M_6_3());

        // 水面蜂物馆馆主
        AddMission(2014, new Mission_M_7_1());
        AddMission(2015, new Mission_M_7_2());

        // 水面5格船员
        AddMission(2016, new Mission_M_8_1());
        AddMission(2017, new Mission_M_8_2());

        // 寻找宝厄雷
        AddMission(2018, new Mission_M_9_1());
        AddMission(2019, new Mission_M_9_2());

        // 遇到波尔凯尼恩
        AddMission(2020, new Mission_M_10_1());
        AddMission(2021, new Mission_M_10_2());

        // 成为北校区航海星级
        AddMission(2022, new Mission_M_11_1());
        AddMission(2023, new Mission_M_11_2());

        // 查找杰格知识
        AddMission(2024, new Mission_M_12_1());
        AddMission(2025, new Mission_M_12_2());
        AddMission(2026, new Mission_M_12_3());

        // 遇见库林布鲁
        AddMission(2027, new Mission_M_13_1());
        AddMission(2028, new Mission_M_13_2());

        // 浮游大陆的讯息
        AddMission(2029, new Mission_M_14_1());
        AddMission(2030, new Mission_M_14_2());

        // 初识加缇欧
        AddMission(2031, new Mission_M_15_1());
        AddMission(2032, new Mission_M_15_2());
        AddMission(2033, new Mission_M_15_3());

        // 浮游大陆的仓库
        AddMission(2034, new Mission_M_16_1());
        AddMission(2035, new Mission_M_16_2());

        // 份量2倍体育竞技场
        AddMission(2036, new Mission_M_17_1());
        AddMission(2037, new Mission_M_17_2());

        // 献给米卡蒂依的赞美诗
        AddMission(2038, new Mission_M_18_1());
        AddMission(2039, new Mission_M_18_2());

        // 浮游大陆的体育竞技馆
        AddMission(2040, new Mission_M_19_1());
        AddMission(2041, new Mission_M_19_2());
        AddMission(2042, new Mission_M_19_3());

        // 冬之洞窟之战
        AddMission(2043, new Mission_M_20_1());
        AddMission(2044, new Mission_M_20_2());

        // 底力站
        AddMission(2045, new Mission_M_21_1());
        AddMission(2046, new Mission_M_21_2());
        AddMission(2047, new Mission_M_21_3());
        AddMission(2048, new Mission_M_21_4());
        AddMission(2049, new Mission_M_21_5());

        // 爸爸寄回的包裹
        AddMission(2050, new Mission_M_22_1());
        AddMission(2051, new Mission_M_22_2());

        // 初次见到穿正装的库
        AddMission(2052, new Mission_M_23_1());
        AddMission(2053, new Mission_M_23_2());

        // 菁菁宿舍
        AddMission(2054, new Mission_M_24_1());
        AddMission(2055, new Mission_M_24_2());
        AddMission(2056, new Mission_M_24_3());

        // 校长想见你
        AddMission(2057, new Mission_M_25_1());
        AddMission(2058, new Mission_M_25_2());

        // 教务处遇到库林布鲁
        AddMission(2059, new Mission_M_26_1());
        AddMission(2060, new Mission_M_26_2());

        // 负责人室探索
        AddMission(2061, new Mission_M_27_1());
        AddMission(2062, new Mission_M_27_2());
        AddMission(2063, new Mission_M_27_3());
        AddMission(2064, new Mission_M_28_1());  // 寻找加缇欧
        AddMission(2065, new Mission_M_28_2());
        AddMission(2066, new Mission_M_29_1());  // 重见梭莫曼达
        AddMission(2067, new Mission_M_29_2());  // 重见加缇欧

        // 采集材料
        AddMission(2068, new Mission_M_30_1());
        AddMission(2069, new Mission_M_30_2());

        // 成为教务处星级
        AddMission(2070, new Mission_M_31_1());
        AddMission(2071, new Mission_M_31_2());
        
        // 传送装置碎片
        AddMission(2072, new Mission_M_32_1());
        AddMission(2073, new Mission_M_32_2());

        // 库林亚击败
        AddMission(2074, new Mission_M_33_1());
        AddMission(2075, new Mission_M_33_2());
        AddMission(2076, new Mission_M_33_3());

        // 寻找杰格知识2
        AddMission(2077, new Mission_M_34_1());
        AddMission(2078, new Mission_M_34_2());

        // 图书馆的知识
        AddMission(2079, new Mission_M_35_1());
        AddMission(2080, new Mission_M_35_2());

        // 更加古老的遗迹
        AddMission(2081, new Mission_M_36_1());
        AddMission(2082, new Mission_M_36_2());

        // 遗迹之间深处
        AddMission(2083, new Mission_M_37_1());
        AddMission(2084, new Mission_M_37_2());
        AddMission(2085, new Mission_M_37_3());

        // 谁是蠢蛋
        AddMission(2086, new Mission_M_38_1());
        AddMission(2087, new Mission_M_38_2());

        // 渊之塔最深处
        AddMission(2088, new Mission_M_39_1());
        AddMission(2089, new Mission_M_39_2());

        // 新自然馆
        AddMission(2090, new Mission_M_40_1());
        AddMission(2091, new Mission_M_40_2());

        // 另一世界的窗口
        AddMission(2092, new Mission_M_41_1());
        // This step is configured with Init before it is registered, like the tutorial dialog and
        // battle steps below. As a result, every Init call in this method runs before the
        // SetUpDefaultData pass at the end.
        var npcTask = new Mission_M_41_2();
        npcTask.Init(10029);
        AddMission(2093, npcTask);
        AddMission(2094, new Mission_M_41_3());

        // 薇薇阿和希英
        AddMission(2095, new Mission_M_42_1());
        AddMission(2096, new Mission_M_42_2());
        AddMission(2097, new Mission_M_42_3());

        // 强敌再临
        AddMission(2098, new Mission_M_43_1());
        AddMission(2099, new Mission_M_43_2());

        // 正式1000进入
        AddMission(2100, new Mission_M_44_1());
        AddMission(2101, new Mission_M_44_2());

        // 0号区的维护机能
        AddMission(2102, new Mission_M_45_1());
        AddMission(2103, new Mission_M_45_2());
        AddMission(2104, new Mission_M_45_3());

        // 我是1002
        AddMission(2105, new Mission_M_46_1());
        AddMission(2106, new Mission_M_46_2());

        // 菁菁的信息
        AddMission(2107, new Mission_M_47_1());
        AddMission(2108, new Mission_M_47_2());
        AddMission(2109, new Mission_M_47_3());
        AddMission(2110, new Mission_M_47_4());

        // 想起来了
        AddMission(2111, new Mission_M_48_1());
        AddMission(2112, new Mission_M_48_2());

        // 1-1高级训练资格
        AddMission(2113, new Mission_M_49_1());
        AddMission(2114, new Mission_M_49_2());
        AddMission(2115, new Mission_M_49_3());
        AddMission(2116, new Mission_M_49_4());

        // 寻找盒子1
        AddMission(2117, new Mission_M_50_1());
        AddMission(2118, new Mission_M_50_2());

        // 寻找盒子2
        AddMission(2119, new Mission_M_51_1());
        AddMission(2120, new Mission_M_51_2());

        // 寻找盒子3
        AddMission(2121, new Mission_M_52_1());
        AddMission(2122, new Mission_M_52_2());

        // 阻止傀儡2
        AddMission(2123, new Mission_M_53_1());
        AddMission(2124, new Mission_M_53_2());

        // 阻止傀儡3
        AddMission(2125, new Mission_M_54_1());
        AddMission(2126, new Mission_M_54_2());

        // 阻止傀儡
        AddMission(2127, new Mission_M_55_1());
        AddMission(2128, new Mission_M_55_2());

        // 爬塔试炼1
        AddMission(2129, new Mission_M_56_1());
        AddMission(2130, new Mission_M_56_2());

        // 爬塔试炼2
        AddMission(2131, new Mission_M_57_1());

        // 骑空舰下的大地
        AddMission(2132, new Mission_M_58_1());
        AddMission(2133, new Mission_M_58_2());

        // 另一世界的大地
        AddMission(2134, new Mission_M_59_1());
        AddMission(2135, new Mission_M_59_2());

        // 0号区的大地
        AddMission(2136, new Mission_M_60_1());
        AddMission(2137, new Mission_M_60_2());

        // 遇到德哟坎奴
        AddMission(2138, new Mission_M_61_1());
        AddMission(2139, new Mission_M_61_2());

        // 德哟坎奴的考验
        AddMission(2140, new Mission_M_62_1());

        // 德哟坎奴的报酬
        AddMission(2141, new Mission_M_63_1());
        AddMission(2142, new Mission_M_63_2());

        // 遇到奎依知
        AddMission(2143, new Mission_M_64_1());

        // 遇到丹叶
        AddMission(2144, new Mission_M_65_1());

        // 遇到肯奥德
        AddMission(2145, new Mission_M_66_1());

        // 遇到弗鲁伊哈
        AddMission(2146, new Mission_M_67_1());

        // 遭遇埃伦
        AddMission(2147, new Mission_M_68_1());
        AddMission(2148, new Mission_M_68_2());
        AddMission(2149, new Mission_M_68_3());

        // 1000疑问
        AddMission(2150, new Mission_M_69_1());

        // 库林亚的提问
        AddMission(2151, new Mission_M_70_1());

        // 库林亚的提问2
        AddMission(2152, new Mission_M_71_1());

        // 九级大法师的入门任务
        AddMission(2153, new Mission_M_72_1());
        AddMission(2154, new Mission_M_72_2());
        AddMission(2155, new Mission_M_72_3());

        // 遇到莚默
        AddMission(2156, new Mission_M_73_1());

        // 丹叶之眼
        AddMission(2157, new Mission_M_74_1());
        AddMission(2158, new Mission_M_74_2());

        // 遇到路璐缇
        AddMission(2159, new Mission_M_75_1());
        AddMission(2160, new Mission_M_75_2());

        // 试炼套2
        AddMission(2161, new Mission_M_76_1());

        // 试炼套3
        AddMission(2162, new Mission_M_77_1());
        AddMission(2163, new Mission_M_77_2());

        // 进入六级魔法师的试炼
        AddMission(2164, new Mission_M_78_1());

        // 活动任务
        // 漫漫避暑路
        AddMission(2166, new Mission_M_79_1());
        // 太阳就该被吃
        AddMission(2167, new Mission_M_79_2());

        // 飞蠓找茬
        AddMission(2168, new Mission_M_80_1());

        // 抠门吝啬鬼
        AddMission(2169, new Mission_M_81_1());

        // 可我只是凡人啊
        AddMission(2170, new Mission_M_83_1());

        // 星晶核的监控月度报告
        AddMission(2171, new Mission_M_84_1());

        // 猜出欧加尼
        AddMission(2172, new Mission_M_85_1());

        // 冬游日的愉快泡泡
        AddMission(2173, new Mission_M_86_1());

        // 一步一个火热的大比拼
        AddMission(2174, new Mission_M_87_1());

        // 彩蛋
        // 远古による浮游大陆寄せ菓子
        AddMission(2175, new Mission_M_88_1());

        // 闪耀的梭莫曼达
        AddMission(2176, new Mission_M_89_1());

        // 好吃点买好吃的
        AddMission(2177, new Mission_M_90_1());
        AddMission(2178, new Mission_M_90_2());

        // 胜利的盾
        AddMission(2179, new Mission_M_91_1());
        AddMission(2180, new Mission_M_91_2());
        AddMission(2181, new Mission_M_91_3());

        // 深渊远征
        AddMission(2182, new Mission_M_92_1());
        AddMission(2183, new Mission_M_92_2());

        // 期待被填满的塔
        AddMission(2184, new Mission_M_93_1());

        // 迷路的追
        AddMission(2185, new Mission_M_94_1());
        AddMission(2186, new Mission_M_94_2());

        // TOEIC测验
        AddMission(2187, new Mission_M_95_1());
        AddMission(2188, new Mission_M_95_2());

        // 小黑星人泛滥
        AddMission(2189, new Mission_M_96_1());

        // 理想型
        AddMission(2190, new Mission_M_97_1());
        // Id 2191 gets the 97_2b variant and 2192 the plain 97_2, so the ids here do not follow
        // the order of the class names.
        AddMission(2191, new Mission_M_97_2b());
        AddMission(2192, new Mission_M_97_2());
        AddMission(2193, new Mission_M_97_3());

        // 星晶单机封闭区
        AddMission(2194, new Mission_M_98_1());

        // 宝炮坦克
        AddMission(2195, new Mission_M_99_1());

        // 奥义伯爵
        AddMission(2196, new Mission_M_100_1());
        AddMission(2197, new Mission_M_100_2());

        // 女武神的骰子
        AddMission(2198, new Mission_M_101_1());
        AddMission(2199, new Mission_M_102_1());
        AddMission(2200, new Mission_M_102_2());
        AddMission(2201, new Mission_M_102_3());
        AddMission(2202, new Mission_M_102_4());
        AddMission(2203, new Mission_M_102_5());

        // 吃吧猜吧
        AddMission(2204, new Mission_M_103_1());
        AddMission(2205, new Mission_M_103_2());
        AddMission(2206, new Mission_M_103_3());

        // 教学
        AddMission(3001, new Mission());
        AddMission(30001, new Mission());
        // The dialog variable is reused, but each block creates a new DialogMission before Init,
        // so no two ids share an instance.
        var dialog = new DialogMission();
        dialog.Init(10003, "k10034");
        AddMission(30002, dialog);
        AddMission(3002, new Mission());
        AddMission(30003, new Mission());
        dialog = new DialogMission();
        dialog.Init(10006, "k10012");
        AddMission(30004, dialog);
        AddMission(3003, new Mission());
        AddMission(30005, new Mission());
        AddMission(30006, new Mission());
        // The battle variable is reused the same way, with a fresh BattleMission for each
        // registered id.
        var battle = new BattleMission();
        battle.Init(10041);
        AddMission(30007, battle);
        AddMission(30008, new Mission());
        dialog = new DialogMission();
        dialog.Init(10013, "k10010");
        AddMission(30009, dialog);
        AddMission(3004, new Mission());
        AddMission(30010, new Mission());
        battle = new BattleMission();
        battle.Init(10044);
        AddMission(30011, battle);
        dialog = new DialogMission();
        dialog.Init(10016, "k10032");
        AddMission(30012, dialog);
        AddMission(3005, new Mission());
        // Steps 30013 to 30015 use dedicated classes under the 3005 entry; the generic entries
        // around them do not.
        AddMission(30013, new Mission_S_5_1());
        AddMission(30014, new Mission_S_5_2());
        AddMission(30015, new Mission_S_5_3());
        AddMission(3006, new Mission());
        AddMission(30016, new Mission());
        AddMission(30017, new Mission());
        AddMission(30018, new Mission());
        AddMission(30019, new Mission());
        dialog = new DialogMission();
        dialog.Init(10025, "k10036");
        // stepInfo is set after Init. Its missionId 30026 is the id registered further down as
        // Mission_S_8_1.
        dialog.stepInfo = new StepInfo
        {
            npcKey = "k10020",
            area = GameAreaType.WA_T1_H4_L1,
            loadState = LoadState.LoadAndActive,
            state = NPCBattleState.BattleAndSendMissionParam,
            missionId = 30026
        };
        AddMission(30020, dialog);
        AddMission(3007, new Mission());
        AddMission(30021, new Mission());
        AddMission(30022, new Mission());
        battle = new BattleMission();
        battle.Init(10011);
        AddMission(30023, battle);
        AddMission(30024, new Mission());
        dialog = new DialogMission();
        dialog.Init(10032, "k10015");
        AddMission(30025, dialog);
        AddMission(3008, new Mission());
        AddMission(30026, new Mission_S_8_1());
        AddMission(30027, new Mission_S_8_2());
        dialog = new DialogMission();
        dialog.Init(10035, "k10020");
        AddMission(30028, dialog);
        AddMission(3009, new Mission());
        AddMission(30029, new Mission());
        battle = new BattleMission();
        battle.Init(10013);
        AddMission(30030, battle);
        dialog = new DialogMission();
        dialog.Init(10038, "k10014");
        AddMission(30031, dialog);
        AddMission(3010, new Mission());
        AddMission(30032, new Mission());
        AddMission(30033, new Mission());
        battle = new BattleMission();
        battle.Init(10018);
        AddMission(30034, battle);
        AddMission(30035, new Mission());
        dialog = new DialogMission();
        dialog.Init(10045, "k10038");
        AddMission(30036, dialog);
        AddMission(3011, new Mission());
        AddMission(30037, new Mission_S_11_1());
        AddMission(30038, new Mission_S_11_2());
        dialog = new DialogMission();
        dialog.Init(10048, "k10040");
        AddMission(30039, dialog);
        AddMission(3012, new Mission());
        AddMission(30040, new Mission());
        battle = new BattleMission();
        battle.Init(10056);
        AddMission(30041, battle);
        dialog = new DialogMission();
        dialog.Init(10051, "k10041");
        AddMission(30042, dialog);
        AddMission(3013, new Mission());
        AddMission(30043, new Mission());
        AddMission(30044, new Mission());
        dialog = new DialogMission();
        dialog.Init(10056, "k10018");
        AddMission(30045, dialog);
        AddMission(3014, new Mission());
        AddMission(30046, new Mission());
        AddMission(30047, new Mission());
        battle = new BattleMission();
        battle.Init(10062);
        AddMission(30048, battle);
        AddMission(30049, new Mission());
        dialog = new DialogMission();
        dialog.Init(10063, "k10043");
        // Same pattern as the 30020 dialog: missionId 30051 is the Mission_S_15_1 step registered
        // just after the 3015 entry.
        dialog.stepInfo = new StepInfo
        {
            npcKey = "k10044",
            area = GameAreaType.WI_T2_H5_L1,
            loadState = LoadState.LoadAndActive,
            state = NPCBattleState.BattleAndSendMissionParam,
            missionId = 30051
        };
        AddMission(30050, dialog);
        AddMission(3015, new Mission());
        AddMission(30051, new Mission_S_15_1());
        AddMission(30052, new Mission_S_15_2());
        dialog = new DialogMission();
        dialog.Init(10066, "k10044");
        AddMission(30053, dialog);
        AddMission(3016, new Mission());
        AddMission(30054, new Mission());
        battle = new BattleMission();
        battle.Init(10060);
        AddMission(30055, battle);
        dialog = new DialogMission();
        dialog.Init(10069, "k10022");
        AddMission(30056, dialog);
        AddMission(3017, new Mission());
        AddMission(30057, new Mission());
        AddMission(30058, new Mission());
        AddMission(30059, new Mission());
        AddMission(30060, new Mission());
        dialog = new DialogMission();
        dialog.Init(10075, "k10029");
        // missionId 30067 refers to Mission_S_19_1, which is registered under the 3019 entry.
        dialog.stepInfo = new StepInfo
        {
            npcKey = "k10047",
            area = GameAreaType.FI_T1_H9_L1,
            loadState = LoadState.LoadAndActive,
            state = NPCBattleState.BattleAndSendMissionParam,
            missionId = 30067
        };
        AddMission(30061, dialog);
        AddMission(3018, new Mission());
        AddMission(30062, new Mission());
        AddMission(30063, new Mission());
        battle = new BattleMission();
        battle.Init(10028);
        AddMission(30064, battle);
        AddMission(30065, new Mission());
        dialog = new DialogMission();
        dialog.Init(10082, "k10045");
        AddMission(30066, dialog);
        AddMission(3019, new Mission());
        AddMission(30067, new Mission_S_19_1());
        AddMission(30068, new Mission_S_19_2());
        dialog = new DialogMission();
        dialog.Init(10085, "k10047");
        AddMission(30069, dialog);
        AddMission(3020, new Mission());
        AddMission(30070, new Mission());
        battle = new BattleMission();
        battle.Init(10026);
        AddMission(30071, battle);
        dialog = new DialogMission();
        dialog.Init(10088, "k10048");
        AddMission(30072, dialog);
        AddMission(3021, new Mission());
        AddMission(30073, new Mission());
        battle = new BattleMission();
        battle.Init(10033);
        AddMission(30074, battle);
        dialog = new DialogMission();
        dialog.Init(10091, "k12095");
        AddMission(30075, dialog);
        AddMission(3022, new Mission());
        AddMission(30076, new Mission_S_22_1());
        AddMission(30077, new Mission_S_22_2());
        dialog = new DialogMission();
        dialog.Init(10094, "k12029");
        AddMission(30078, dialog);
        AddMission(3023, new Mission());
        AddMission(30079, new Mission());
        AddMission(30080, new Mission());
        AddMission(30081, new Mission());
        AddMission(30082, new Mission());
        dialog = new DialogMission();
        dialog.Init(10100, "k12108");
        AddMission(30083, dialog);
        AddMission(3024, new Mission());
        // The collect step and the catch step receive the same two arguments, and the show step
        // receives one; what these numbers mean is defined in those classes.
        var collectMission = new Mission_S_24_1();
        collectMission.Init(10031, 3);
        AddMission(30084, collectMission);
        var catchMission = new CatchMission();
        catchMission.Init(10031, 3);
        AddMission(30085, catchMission);
        var showMission = new Mission_S_24_3();
        showMission.Init(10037);
        AddMission(30086, showMission);
        AddMission(3025, new Mission());
        AddMission(30087, new Mission());
        battle = new BattleMission();
        battle.Init(10082);
        AddMission(30088, battle);
        dialog = new DialogMission();
        dialog.Init(10106, "k10057");
        AddMission(30089, dialog);
        AddMission(3026, new Mission());
        AddMission(30090, new Mission());
        AddMission(30091, new Mission());
        AddMission(30092, new Mission());
        dialog = new DialogMission();
        dialog.Init(10111, "k10060");
        // missionId 30094 refers to Mission_S_27_1, which is registered right after this dialog
        // under the 3027 entry.
        dialog.stepInfo = new StepInfo
        {
            npcKey = "k10056",
            area = GameAreaType.MA_T1,
            loadState = LoadState.LoadAndActive,
            state = NPCBattleState.BattleAndSendMissionParam,
            missionId = 30094
        };
        AddMission(30093, dialog);
        AddMission(3027, new Mission());
        AddMission(30094, new Mission_S_27_1());
        AddMission(30095, new Mission_S_27_2());
        dialog = new DialogMission();
        dialog.Init(10114, "k10056");
        AddMission(30096, dialog);
        AddMission(3028, new Mission());
        // Only the first and third museum steps take Init arguments; 30098 is registered with no
        // extra setup.
        var museumMission1 = new Mission_S_28_1();
        museumMission1.Init(10085);
        AddMission(30097, museumMission1);
        AddMission(30098, new Mission_S_28_2());
        var museumMission3 = new Mission_S_28_3();
        museumMission3.Init(10086);
        AddMission(30099, museumMission3);
        AddMission(3029, new Mission());
        AddMission(30100, new Mission_S_29_1());
        AddMission(30101, new Mission_S_29_2());
        dialog = new DialogMission();
        dialog.Init(10120, "k10062");
        AddMission(30102, dialog);
        AddMission(3030, new Mission());
        AddMission(30103, new Mission_S_30_1());
        AddMission(30104, new Mission_S_30_2());
        AddMission(3031, new Mission()); // 旧引导任务不要删除，先给个空壳壳
        dialog = new DialogMission();
        dialog.Init(10128, "k14043");
        AddMission(30105, dialog);
        dialog = new DialogMission();
        dialog.Init(10129, "k14025");
        AddMission(30106, dialog);
        // 2165 belongs to the main-story range but is registered here as a plain Mission. The
        // story list above jumps from 2164 to 2166.
        AddMission(2165, new Mission());
        dialog = new DialogMission();
        dialog.Init(10130, "k12005");
        AddMission(30107, dialog);
        dialog = new DialogMission();
        dialog.Init(10131, "k11005");
        AddMission(30108, dialog);
        #endregion

        // Linking pass. It runs after every AddMission call, so each child id can be found
        // wherever it was registered. Every mission is first reset by SetUpDefaultData, including
        // those without children.
        foreach(var pair in missions)
        {
            var m = pair.Value;
            m.SetUpDefaultData();
            // Guards against a mission whose database is unset after SetUpDefaultData; AddMission
            // itself only stores missions that have a record.
            if (m.database == null)
                continue;
            // Missions with a null or empty child list keep whatever childs value they already
            // had; only missions with child ids get a fresh list.
            var childIds = m.database.childs;
            if(childIds == null || childIds.Count == 0)
            {
                continue;
            }
            // A new list per parent, so running this loop again replaces earlier child links
            // instead of appending to them.
            m.childs = new List<Mission>();
            int n = childIds.Count;
            for(int i = 0; i < n; ++i)
            {
                // Child ids that were never registered, or that AddMission skipped for lack of
                // data, come back null and are logged. The parent keeps the children that were
                // found, in the order of the data list.
                var child = GetMission(childIds[i]);
                if(child != null)
                {
                    m.childs.Add(child);
                    // Back-link from child to parent. A child listed under two parents ends up
                    // pointing to whichever parent is processed last in dictionary order.
                    child.parent = m;
                }
                else
                {
                    Debug.LogWarning("[Error] 查找不到子任务，任务Id = " + childIds[i]);
                }
            }
        }
    }

    /// <summary>
    /// Registers one mission under id after attaching its data record. A duplicate id keeps the
    /// first instance and logs a warning. An id the data manager does not know is dropped silently,
    /// so later lookups of it return null.
    /// </summary>
    private void AddMission(int id, Mission m)
    {
        if(missions.ContainsKey(id))
        {
            Debug.LogWarning("[Error] 重复的任务Id, id = " + id);
            return;
        }
        var mission = dataMgr.GetMission(id);
        if(mission == null)
        {
            return;
        }
        m.database = mission;
        missions.Add(id, m);
    }

    /// <summary>
    /// Returns null for unknown ids. Callers in this file either check for null or pass the result
    /// on.
    /// </summary>
    public Mission GetMission(int missionId)
    {
        if (missions.ContainsKey(missionId))
            return missions[missionId];
        else
            return null;
    }
    
    /// <summary>
    /// Map callback that picks at most one mission from missionIds to play now and returns whether
    /// it did. Example: ids [2001, 2002] are both Proccessing and no mission is held, so 2001 is
    /// chosen. If 2002 is held in storyingId, 2001 is passed over and 2002 is chosen. If the held
    /// mission is not Proccessing or is not in the list, nothing plays and the result is false.
    /// </summary>
    private bool HandleMissions(List<int> missionIds)
    {
        // Only one mission can be storying at a time. While one is set, every call returns false
        // without changing any state.
        if (Mission.storying != null)
            return false;

        Mission m = null;
        var storyingMission = GetStoryingMission();
        for (int i = 0, imax = missionIds.Count; i < imax; ++i)
        {
            m = GetMission(missionIds[i]);

            // 处理最优先任务
            if (m != null && m.state == Mission.State.Proccessing &&
                (storyingMission == null || m == storyingMission))
            {
                break;
            }
            // Reset so that a loop that ends without a match leaves m null.
            m = null;
        }
        if (m == null)
            return false;

        // The mission is marked as storying before HandleParam, so any HandleMissions call made
        // during its handling is refused by the check above.
        Mission.storying = m;
        // The held mission is used up once it plays, so the next map event is no longer limited to
        // it.
        if(m == storyingMission)
        {
            SetStoryingMission(null);
        }
        // The payload carries only the mission's own hashId.
        Mission.storying.HandleParam(new MissionParam() { hashId = Mission.storying.hashId });

        return true;
    }

    /// <summary>
    /// 获取在任务界面中正在进行中的任务
    /// </summary>
    /// <returns></returns>
    public Mission GetCurrentMissionOnMainPanel()
    {
        // Candidates are missions that have children and whose state lies from Ready up to, but
        // not including, Accomplished; this depends on the declaration order of Mission.State. The
        // method returns the first candidate after sorting with Comparisons.SortMission, or null
        // when there is none.
        var list = new List<Mission>();
        foreach (var pair in missions)
        {
            var m = pair.Value;
            if (!m.HasChildMissions()) continue;
            if (m.state >= Mission.State.Accomplished || m.state < Mission.State.Ready) continue;

            list.Add(m);
        }
        var n = list.Count;
        if(n > 1)
        {
            list.Sort(Comparisons.SortMission);
        }
        if (n > 0)
        {
            return list[0];
        }
        else
            return null;
    }

    /// <summary>
    /// Returns null when the data manager has not been loaded; otherwise the data manager performs
    /// the lookup.
    /// </summary>
    public StoryBattle GetStoryBattle(int missionId)
    {
        if (dataMgr == null)
            return null;

        return dataMgr.GetStoryBattle(missionId);
    }

    #region 剧情触发控制
    /// <summary>
    /// Resolves storyingId on every call. It returns null once the id has been cleared to -1, or
    /// when the id names an unregistered mission.
    /// </summary>
    public Mission GetStoryingMission()
    {
        return GetMission(storyingId);
    }

    /// <summary>
    /// Holds a mission for the next map event, stored by its hashId; passing null clears the hold.
    /// Because the value is an id, GetData carries the hold into save data.
    /// </summary>
    public void SetStoryingMission(Mission m)
    {
        if (m == null)
        {
            storyingId = -1;
            return;
        }
        storyingId = m.hashId;
    }
    #endregion
    
    #region 读存档、复制数据、解析数据
    /// <summary>
    /// Loads a save, and the order of steps matters. First storying is cleared and every mission
    /// reset, so missions absent from the save fall back to defaults. Next, saved records are
    /// applied by hashId and unknown ones skipped. Then the held id is restored and cached id-state
    /// pairs are applied. Finally, AdjustState runs on each mission once all of that is in place.
    /// </summary>
    public void SetData(List<MissionData> mdList, int targetId)
    {
        Mission.storying = null;
        foreach (var pair in missions)
        {
            pair.Value.SetUpDefaultData();
        }
        for(int i = 0, imax = mdList.Count; i < imax; ++i)
        {
            var md = mdList[i];
            var m = GetMission(md.hashId);
            if (m == null)
                continue;
            m.LoadData(md);
        }
        // Restored as saved, without checking that it names a registered mission; if it does not,
        // GetStoryingMission returns null.
        storyingId = targetId;

        // States queued through AddCacheState are applied only here, after the saved records. The
        // queue is then emptied so the next load starts clean.
        IdPairState.SetStates(cacheStates);
        cacheStates.Clear();

        foreach (var pair in missions)
        {
            pair.Value.AdjustState();
        }
    }

    /// <summary>
    /// Queue filled by AddCacheState and drained by SetData; entries added after a load wait until
    /// the next SetData call.
    /// </summary>
    private List<IdPairState> cacheStates = new List<IdPairState>();
    public void AddCacheState(IdPairState ips)
    {
        cacheStates.Add(ips);
    }

    /// <summary>
    /// Writes one MissionData per registered mission into a new list, in dictionary enumeration
    /// order, and returns the held story id. SetData takes the same two values back.
    /// </summary>
    public void GetData(out List<MissionData> mdList, out int targetId)
    {
        mdList = new List<MissionData>();
        foreach (var pair in missions)
        {
            mdList.Add(pair.Value.GetData());
        }
        targetId = storyingId;
    }
    #endregion

    /// <summary>
    /// All registered missions, keyed by the id passed to AddMission. Only AddMission adds to it,
    /// and only Init calls AddMission.
    /// </summary>
    private Dictionary<int, Mission> missions = new Dictionary<int, Mission>();

    /// <summary>
    /// Filters by runtime type with as, so subclasses of T are included and
    /// GetMissions&lt;Mission&gt;() returns every mission. The result is not sorted.
    /// </summary>
    public List<T> GetMissions<T>() where T : Mission
    {
        var targets = new List<T>();
        foreach (var pair in missions)
        {
            var m = pair.Value as T;
            if (m == null)
                continue;
            targets.Add(m);
        }
        return targets;
    }
    /// <summary>
    /// Returns the missions of one main type, optionally only those with showInPanel set. The list
    /// is sorted with Comparisons.SortMission when more than one is found.
    /// </summary>
    public List<Mission> GetMissions(MainType type, bool panelCheck = false)
    {
        var targets = new List<Mission>();
        foreach (var pair in missions)
        {
            var m = pair.Value;
            if (m.mainType == type)
            {
                if (panelCheck)
                {
                    if (m.showInPanel)
                        targets.Add(m);
                }
                else
                {
                    targets.Add(m);
                }
            }
        }
        if(targets.Count > 1)
        {
            targets.Sort(Comparisons.SortMission);
        }
        return targets;
    }

    /// <summary>
    /// Routes a payload to the mission named by its hashId; a null payload or an unknown id is
    /// ignored. If StartHideStoryBattle accepts the payload, HandleParam is not called for it.
    /// </summary>
    public void SendParam(MissionParam mp)
    {
        if (mp == null)
            return;
        var m = GetMission(mp.hashId);
        if (m == null)
            return;
        if(m.StartHideStoryBattle(mp))
        {
            return;
        }

        m.HandleParam(mp);
    }

    /// <summary>
    /// Offers an item to every Proccessing collect-item mission that ShowInDialogUI allows, and
    /// sets each one whose UpdateItemAmount returns true to Accomplished. The loop does not stop at
    /// the first match, so one item can complete several missions. The result is true if at least
    /// one mission was completed.
    /// </summary>
    public bool CollectItem(int itemId)
    {
        bool result = false;
        foreach(var pair in missions)
        {
            var m = pair.Value;
            if (m.state != Mission.State.Proccessing)
                continue;
            if (!m.ShowInDialogUI())
                continue;
            if (m.funcType != FuncType.CollectItems)
                continue;
            if (!m.UpdateItemAmount(itemId))
                continue;
            m.SetState(Mission.State.Accomplished);
            if(!result)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Same scan as CollectItem, but for DefeatPokemons missions and using UpdatePkmAmount. It
    /// returns true if this defeat completed at least one mission.
    /// </summary>
    public bool DefeatedPkm(int pkmId)
    {
        bool result = false;
        foreach (var pair in missions)
        {
            var m = pair.Value;
            if (m.state != Mission.State.Proccessing)
                continue;
            if (!m.ShowInDialogUI())
                continue;
            if (m.funcType != FuncType.DefeatPokemons)
                continue;
            if (!m.UpdatePkmAmount(pkmId))
                continue;
            m.SetState(Mission.State.Accomplished);
            if (!result)
            {
                result = true;
            }
        }
        return result;
    }
    
    #region 奖励管理
    /// <summary>
    /// GetAward returns null, and both ApplyAwards overloads return false, while the data manager
    /// is unset; otherwise the data manager produces every result.
    /// </summary>
    public MissionAward GetAward(int awardId)
    {
        if (dataMgr == null)
            return null;
        return dataMgr.GetAward(awardId);
    }

    public bool ApplyAwards(List<int> awardIds, List<int> amounts)
    {
        if (dataMgr == null)
            return false;

        return dataMgr.ApplyAwards(awardIds, amounts);
    }

    public bool ApplyAwards(int awardId, int amount)
    {
        if (dataMgr == null)
            return false;

        return dataMgr.ApplyAwards(awardId, amount);
    }
    #endregion
}

/// <summary>
/// Serializable record that sets a mission's panel target by mission id.
/// </summary>
[System.Serializable]
public class MissionPairTarget
{
    public int missionId;
    public int targetIdInPanel;

    /// <summary>
    /// Writes each entry's targetIdInPanel into the target of the mission with that id, skipping
    /// ids with no registered mission. The list must be non-null, and MissionManager must have run
    /// Init for the lookups to find anything.
    /// </summary>
    public static void SetTargetInPanel(List<MissionPairTarget> list)
    {
        for(int i = 0, imax = list.Count; i < imax; ++i)
        {
            var pair = list[i];
            var m = MonoSingleton<MissionManager>.Instance.GetMission(pair.missionId);
            if (m != null)
            {
                m.target = pair.targetIdInPanel;
            }
        }
    }
}
/// <summary>
/// Base payload delivered to missions. SendParam and HandleMissions address the receiving mission
/// by hashId, and the subclasses below add their own fields. The receiving mission gets the object
/// through HandleParam, typed as MissionParam.
/// </summary>
public class MissionParam
{
    public int hashId;
}

public class BattleMissionParam : MissionParam
{
    public NPCBase npc;
}

public class MonsterID : MissionParam
{
    public int monsterId;
}

public class FindNpcSetStep : MissionParam
{
    public int step;
    
}

public class PokemonTrans : MissionParam
{
    public PokemonData pokemon;
}

public class GetPokemonNum : MissionParam
{
    public int count;
    public bool isfinished;
}

public class MissionPass : MissionParam
{
    public bool pass;
}

public class STFloors : MissionParam
{
    public int currentfloor;
}

public class PickItem : MissionParam
{
    public int item_hashId;
}

/// <summary>
/// Serializable pairing of a mission state with an integer, so that it can be filled from
/// serialized data.
/// </summary>
[System.Serializable]
public class ModifyTargetInPanel
{
    public Mission.State trigger;
    public int other;
}
