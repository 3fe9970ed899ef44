/*
 * Lists monsters that friends or the system lend for a challenge battle, six per page, and starts
 * the battle with the one the player borrows. Server replies arrive as strings through
 * GetFriendInfoFromServer and GetSystemInfoFromServer, and each fills its own set of parallel
 * lists. UpdatePanel rebuilds PokemonData records from the lists for one page and hands each
 * record to a pooled PokemonRentOtherPlayerItem row. The tab buttons set isClickFriendBtn and
 * request fresh data from PokemonRentMgr, and the arrow buttons move curPage within the page
 * range. PokemonRentFighting stores the chosen bag slot in the shared game data, closes this panel
 * and starts the battle on the challenge panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Panel_PokemonRentOtherPlayer : MonoBehaviour {
	public static Panel_PokemonRentOtherPlayer Instance {get; private set;}

	/// <summary>
	/// An item hides this while the replace-monster panel is open; UpdatePanel shows it again.
	/// </summary>
	public GameObject root;

	[SerializeField]
	private GameObject closeBtn;

	[SerializeField]
	private UISprite friendBtn;
	[SerializeField]
	private UISprite systemBtn;

	[SerializeField]
	private GameObject leftBtn;
	[SerializeField]
	private GameObject rightBtn;
	[SerializeField]
	private UILabel lab_page;
	[SerializeField]
	private UITable tb;
	/// <summary>
	/// One-based page number: page p shows list entries (p-1)*6 through (p-1)*6+5.
	/// </summary>
	[HideInInspector]
	public int curPage;
	private int pageCount;

	[HideInInspector]
	public int lv;

	[SerializeField]
	private List<PokemonRentOtherPlayerItem> pkmRentItemList = new List<PokemonRentOtherPlayerItem>();

	private AudioManager audioMgr;

	/// <summary>
	/// Chooses which set of lists UpdatePanel and the right arrow read; the panel starts on the
	/// friend set.
	/// </summary>
	public bool isClickFriendBtn = true;

	/// <summary>
	/// Parallel lists: entry k of each list belongs to the same record, so the lists are always
	/// cleared and appended together.
	/// </summary>
	private List<int> playerIdList_friend = new List<int>();
	private List<int> pkmIdList_friend = new List<int>();
	private List<int> pkmLvList_friend = new List<int>();
	private List<int> pkmExpList_friend = new List<int>();
	private List<int> pkmIntimacyList_friend = new List<int>();
	private List<int> pkmPersonalityList_friend = new List<int>();
	private List<string> pkmSkillList_friend = new List<string>();
	private List<string> pkmPowerPointList_friend = new List<string>();
	private List<string> pkmEvList_friend = new List<string>();
	private List<string> pkmIvList_friend = new List<string>();
	
	private List<int> playerIdList_system = new List<int>();
	private List<int> pkmIdList_system = new List<int>();
	private List<int> pkmLvList_system = new List<int>();
	private List<int> pkmExpList_system = new List<int>();
	private List<int> pkmIntimacyList_system = new List<int>();
	private List<int> pkmPersonalityList_system = new List<int>();
	private List<string> pkmSkillList_system = new List<string>();
	private List<string> pkmPowerPointList_system = new List<string>();
	private List<string> pkmEvList_system = new List<string>();
	private List<string> pkmIvList_system = new List<string>();

	void Awake () {
		Instance = this;

		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;

		// Computed before the bag reset on the next line.
		lv = GetBagPkmLevel();

		DataManager.I.currData.ResetPokemonBag(false);
	}

	void Start () {
		// No records have been parsed yet at this point, so PageCount(0) gives 1 and the label
		// reads "1/1".
		lab_page.text = "1/" +  PageCount(pkmIdList_friend.Count);

		UIEventListener.Get(closeBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			UISingleton<Panel_Money>.Instance.Show(false, 0f);
			GameUIControl.Instance.DeletePanel(this.gameObject);
			// Closing this panel hides the money bar and brings the challenge panel back.
			Panel_CelestialMonstersChallange.Instance.gameObject.SetActive(true);
		};

		UIEventListener.Get(friendBtn.gameObject).onClick = ClickFriendBtn;

		UIEventListener.Get(systemBtn.gameObject).onClick = ClickSystemBtn;

		UIEventListener.Get(leftBtn).onClick = ClickLeftBtn;
		UIEventListener.Get(rightBtn).onClick = ClickRightBtn;
	}

	void OnDestroy () {
		Instance = null;
	}

	private void ClickFriendBtn (GameObject go) {
		audioMgr.PlaySound(SoundType.Click);
		isClickFriendBtn = true;
		// The list is not redrawn here; the flag only decides which lists the next UpdatePanel
		// call reads.
		PokemonRentMgr.Instance.GetPushAssistPkmInfoForFriends(false,null);
	}

	private void ClickSystemBtn (GameObject go) {
		audioMgr.PlaySound(SoundType.Click);
		isClickFriendBtn = false;
		PokemonRentMgr.Instance.GetSystemsAssistPkmInfo(null);
	}

	private void ClickLeftBtn (GameObject go) {
		audioMgr.PlaySound(SoundType.Click);
		// On page 1 the value drops to 0 and is set back to 1 with no redraw; otherwise the
		// previous page is drawn.
		curPage--;
		if (curPage < 1) {
			curPage = 1;
		} else {
			UpdatePanel(curPage);
		}
	}

	private void ClickRightBtn (GameObject go) {
		audioMgr.PlaySound(SoundType.Click);
		// Past the last page, curPage is clamped back with no redraw. With 13 records there are 3
		// pages, so a press on page 3 leaves curPage at 3.
		curPage++;
		if (isClickFriendBtn) {
			if (curPage > PageCount(pkmIdList_friend.Count)) {
				curPage = PageCount(pkmIdList_friend.Count);
			} else {
				UpdatePanel(curPage);
			}
		} else {
			if (curPage > PageCount(pkmIdList_system.Count)) {
				curPage = PageCount(pkmIdList_system.Count);
			} else {
				UpdatePanel(curPage);
			}
		}
	}

	/// <summary>
	/// Hides every row, then fills up to six rows from the active set. It returns at the first
	/// index past the end, so on a partial page the rest stay hidden. For example, page 2 with 8
	/// records fills rows 0 and 1 (indexes 6 and 7) and returns at row 2.
	/// </summary>
	public void UpdatePanel (int page) {
		root.SetActive(true);

		curPage = page;
		DeletePkm();

		if (isClickFriendBtn) {		//点击了好友按钮1
			friendBtn.spriteName = "op- chooseBg";
			systemBtn.spriteName = "op- unchooseBg";
			lab_page.text = (page) + "/" +  PageCount(pkmIdList_friend.Count);
			for (int i=0; i<6; i++) {
				int index = i + ((page-1)*6);
				if (index > pkmIdList_friend.Count - 1) {
					return;
				}
				int playerId = playerIdList_friend[index];
				PokemonData pkmData = new PokemonData();
				pkmData.hashId = pkmIdList_friend[index];
				pkmData.lv = pkmLvList_friend[index];
				pkmData.exp = pkmExpList_friend[index];
				pkmData.fExp = pkmIntimacyList_friend[index];
				pkmData.temper = pkmPersonalityList_friend[index];
				// Skill ids are '#'-separated, and each skill starts with its full use count from
				// MaxTimes.
				string[] str = pkmSkillList_friend[index].Split(new char[]{'#'});
				pkmData.skillEquiped = new List<SkillData>();
				for (int j=0; j<str.Length; j++) {
					SkillData sd = new SkillData();
					sd.hashId = System.Convert.ToInt32(str[j]);
					sd.times = sd.MaxTimes();
					pkmData.skillEquiped.Add(sd);
				}

				// Each of these strings needs at least six '#'-separated integers, in the order
				// health, attack, defence, specific attack, specific defence, speed.
				str = pkmEvList_friend[index].Split(new char[]{'#'});
				pkmData.struggling = new PokemonAbility();
				pkmData.struggling.health 			= System.Convert.ToInt32(str[0]);
				pkmData.struggling.attack 			= System.Convert.ToInt32(str[1]);
				pkmData.struggling.defence 			= System.Convert.ToInt32(str[2]);
				pkmData.struggling.specificAttack 	= System.Convert.ToInt32(str[3]);
				pkmData.struggling.specificDefence 	= System.Convert.ToInt32(str[4]);
				pkmData.struggling.speed 			= System.Convert.ToInt32(str[5]);

				str = pkmIvList_friend[index].Split(new char[]{'#'});
				pkmData.individual = new PokemonAbility();
				pkmData.individual.health 			= System.Convert.ToInt32(str[0]);
				pkmData.individual.attack 			= System.Convert.ToInt32(str[1]);
				pkmData.individual.defence 			= System.Convert.ToInt32(str[2]);
				pkmData.individual.specificAttack 	= System.Convert.ToInt32(str[3]);
				pkmData.individual.specificDefence 	= System.Convert.ToInt32(str[4]);
				pkmData.individual.speed 			= System.Convert.ToInt32(str[5]);

				// Set only after both ability sets are filled, so the monster starts at full
				// health.
				pkmData.hp = pkmData.GetMaxHealth();

				InstancePkm(pkmIdList_friend[index], playerId, pkmData, i);
			}
		} else {		//点击了系统按钮2
			friendBtn.spriteName = "op- unchooseBg";
			systemBtn.spriteName = "op- chooseBg";
			lab_page.text = (page) + "/" +  PageCount(pkmIdList_system.Count);
			for (int i=0; i<6; i++) {
				int index = i + ((page-1)*6);
				if (index > pkmIdList_system.Count - 1) {
					return;
				}
				int playerId = playerIdList_system[index];
				PokemonData pkmData = new PokemonData();
				pkmData.hashId = pkmIdList_system[index];
				pkmData.lv = pkmLvList_system[index];
				pkmData.exp = pkmExpList_system[index];
				pkmData.fExp = pkmIntimacyList_system[index];
				pkmData.temper = pkmPersonalityList_system[index];
				string[] str = pkmSkillList_system[index].Split(new char[]{'#'});
				pkmData.skillEquiped = new List<SkillData>();
				for (int j=0; j<str.Length; j++) {
					SkillData sd = new SkillData();
					sd.hashId = System.Convert.ToInt32(str[j]);
					sd.times = sd.MaxTimes();
					pkmData.skillEquiped.Add(sd);
				}

				str = pkmEvList_system[index].Split(new char[]{'#'});
				pkmData.struggling = new PokemonAbility();
				pkmData.struggling.health 			= System.Convert.ToInt32(str[0]);
				pkmData.struggling.attack 			= System.Convert.ToInt32(str[1]);
				pkmData.struggling.defence 			= System.Convert.ToInt32(str[2]);
				pkmData.struggling.specificAttack 	= System.Convert.ToInt32(str[3]);
				pkmData.struggling.specificDefence 	= System.Convert.ToInt32(str[4]);
				pkmData.struggling.speed 			= System.Convert.ToInt32(str[5]);

				str = pkmIvList_system[index].Split(new char[]{'#'});
				pkmData.individual = new PokemonAbility();
				pkmData.individual.health 			= System.Convert.ToInt32(str[0]);
				pkmData.individual.attack 			= System.Convert.ToInt32(str[1]);
				pkmData.individual.defence 			= System.Convert.ToInt32(str[2]);
				pkmData.individual.specificAttack 	= System.Convert.ToInt32(str[3]);
				pkmData.individual.specificDefence 	= System.Convert.ToInt32(str[4]);
				pkmData.individual.speed 			= System.Convert.ToInt32(str[5]);

				pkmData.hp = pkmData.GetMaxHealth();

				InstancePkm(pkmIdList_system[index], playerId, pkmData, i);
			}
		}
	}

	/// <summary>
	/// The slot is the row position 0 to 5 on the page, so pkmRentItemList needs at least six
	/// entries.
	/// </summary>
	private void InstancePkm (int id, int playerId, PokemonData pkmData, int index) {
		pkmRentItemList[index].gameObject.SetActive(true);
		pkmRentItemList[index].SetPkmInfo(id, playerId, pkmData);
	}

	private void DeletePkm () {
		// Hides every child of the table, which includes the rent rows.
		for (int i = 0; i < tb.transform.childCount; i++) {
			GameObject go = tb.transform.GetChild(i).gameObject;
			go.SetActive(false);
		}
	}

	
	/// <summary>
	/// Ceiling division by six with a minimum of one page: 13 gives 3, 12 gives 2 and 0 gives 1.
	/// The result is also stored in pageCount.
	/// </summary>
	private int PageCount (int num) {
		if (num % 6 > 0) {
			pageCount = (num / 6) + 1;
		} else {
			pageCount = num / 6;
		}
		if (num == 0) {
			pageCount = 1;
		}
		return pageCount;
	}

	/// <summary>
	/// Returns 0 for an empty bag.
	/// </summary>
	private int GetBagPkmLevel () {
		List<PokemonData> pkmList = DataManager.I.currData.pokemons;
		int pkmLv = 0;
		for (int i=0; i<pkmList.Count; i++) {
			if (pkmLv < pkmList[i].lv) {
				pkmLv = pkmList[i].lv;
			}
		}
		return pkmLv;
	}

	/// <summary>
	/// The index is the bag slot that holds the borrowed monster.
	/// </summary>
	public void PokemonRentFighting (int index) {
		Debug.Log("index = " + index);
		DataManager.I.currData.pkmRentIndex = index;
		DataManager.I.currData.isUsePkmRentToFighting = true;
		UISingleton<Panel_Money>.Instance.Show(false, 0f);
		GameUIControl.Instance.DeletePanel(this.gameObject);
		Panel_CelestialMonstersChallange.Instance.BattleStart();
	}

	/// <summary>
	/// Gets the friend info from server.
	/// </summary>
	/// <param name="str">String.</param>
	public void GetFriendInfoFromServer (string str) {
		// The lists are cleared first, so a reply of "0" leaves no records. Any other reply holds
		// records separated by '$'. Each record has at least ten ',' fields: player id, monster
		// id, level, exp, intimacy, personality, then the skill, power point, EV and IV strings.
		playerIdList_friend.Clear();
		pkmIdList_friend.Clear();
		pkmLvList_friend.Clear();
		pkmExpList_friend.Clear();
		pkmIntimacyList_friend.Clear();
		pkmPersonalityList_friend.Clear();
		pkmSkillList_friend.Clear();
		pkmPowerPointList_friend.Clear();
		pkmEvList_friend.Clear();
		pkmIvList_friend.Clear();

		Debug.Log("这是啥  ==" + str);
		if (str != "0") {
			string[] records = str.Split(new char[]{'$'});
			Debug.Log("sss ==" + records[0]);
			for (int i=0; i<records.Length; i++) {
				string[] fields = records[i].Split(new char[]{','});
				playerIdList_friend.Add(System.Convert.ToInt32(fields[0]));
				pkmIdList_friend.Add(System.Convert.ToInt32(fields[1]));
				pkmLvList_friend.Add(System.Convert.ToInt32(fields[2]));
				pkmExpList_friend.Add(System.Convert.ToInt32(fields[3]));
				pkmIntimacyList_friend.Add(System.Convert.ToInt32(fields[4]));
				pkmPersonalityList_friend.Add(System.Convert.ToInt32(fields[5]));

				pkmSkillList_friend.Add(fields[6]);
				pkmPowerPointList_friend.Add(fields[7]);
				pkmEvList_friend.Add(fields[8]);
				pkmIvList_friend.Add(fields[9]);
			}
		}
	}

	/// <summary>
	/// Gets the system info from server.
	/// </summary>
	/// <param name="str">String.</param>
	public void GetSystemInfoFromServer (string str) {
		// Same reply format and clearing rule as the friend parser, but it fills the system set.
		playerIdList_system.Clear();
		pkmIdList_system.Clear();
		pkmLvList_system.Clear();
		pkmExpList_system.Clear();
		pkmIntimacyList_system.Clear();
		pkmPersonalityList_system.Clear();
		pkmSkillList_system.Clear();
		pkmPowerPointList_system.Clear();
		pkmEvList_system.Clear();
		pkmIvList_system.Clear();

		if (str != "0") {
			string[] records = str.Split(new char[]{'$'});
			for (int i=0; i<records.Length; i++) {
				string[] fields = records[i].Split(new char[]{','});
				playerIdList_system.Add(System.Convert.ToInt32(fields[0]));
				pkmIdList_system.Add(System.Convert.ToInt32(fields[1]));
				pkmLvList_system.Add(System.Convert.ToInt32(fields[2]));
				pkmExpList_system.Add(System.Convert.ToInt32(fields[3]));
				pkmIntimacyList_system.Add(System.Convert.ToInt32(fields[4]));
				pkmPersonalityList_system.Add(System.Convert.ToInt32(fields[5]));

				pkmSkillList_system.Add(fields[6]);
				pkmPowerPointList_system.Add(fields[7]);
				pkmEvList_system.Add(fields[8]);
				pkmIvList_system.Add(fields[9]);
			}
		}
	}

}
