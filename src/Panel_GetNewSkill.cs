/*
 * Walks a list of pokemon through their newly learned skills, indexed by currentPokeIndex and
 * currentSkillIndex. For each skill, ShowInfo replays the intro tweens, ShowSkillInfo fills in the
 * new skill, and LoadEquipSkill builds one row per listed equipped skill. Those rows decide
 * between OK mode and replace mode, which offers Confirm and Cancel. Every button ends in
 * NextSkill, which moves to the next skill, then to the next pokemon, and finally closes the panel
 * and invokes the callback.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_GetNewSkill : MonoBehaviour {
	public static Panel_GetNewSkill  Instance { get; private set; }

	public GameObject root;
	public GameObject btn_Confirm;
	public UILabel lab_btnConfirm; 
	public GameObject btn_Cancel;
	public GameObject prefab;
	public UILabel lab_Name;
	public UILabel lab_tipsContent;
	public UILabel lab_tipsContent2;
	public UILabel lab_skillDes;
	public MyUITable item_table;
	public GameObject btn_OK;
	private PokemonData pokemon_data;
	public ItemSkillInDB newSkillData;
	private int currentPokeIndex;
	private int currentSkillIndex;
	/// <summary>
	/// Number of skills LoadEquipSkill listed for the current pokemon, and one of the two inputs to
	/// ShowInfo's mode choice.
	/// </summary>
	private int currentPokeEquipCount;
	private List<ItemSkillInDB> itemSkillList;
	private GameObject currentSelectSkill;
	/// <summary>
	/// Holds the result for only the last row LoadEquipSkill processed: true when that row's skill
	/// differed from the new one.
	/// </summary>
	private bool isFullEquipSkill;
	//新學技能
	public TweenScale ts;
	//背景
	public TweenScale ts_Starty1_left,ts_Starty1_right,ts_Startg2_left,ts_Startg2_right;

	public TweenRotation tr_Starty1_left,tr_Startg2_left,tr_Starty1_right,tr_Startg2_right;
	private List<SkillData> skillDataList;
	
	private List<GetNewSkillUIInfo> skillListInfo;
	private Action callBack;
	private AudioManager am;
	[SerializeField]
	private UILabel lab_tips;
	private bool isTipShow;
	/// <summary>
	/// Equipped skills from outside the current batch, plus those ShowNextSkill appends; it is null
	/// until LoadEquipSkill or ShowSkill builds it.
	/// </summary>
	private List<SkillData> oldSkillList;


	void Awake() {
		Instance = this;
		am=ResourceMgr<AudioClip,AudioManager>.Instance;
		root.SetActive (false);
		itemSkillList = null;
	}
	void Start () {
		UIEventListener.Get (btn_Confirm).onClick = ClickConfirm;
		UIEventListener.Get (btn_Cancel).onClick = ClickCancel;
		UIEventListener.Get (btn_OK).onClick = ClickOK;
	}
	void ClickOK(GameObject go){
		am.ClickPlay (SoundType.Click);
		// When ElvesSkillBook.NotFoundObj is set, the backpack selection panel is found by name
		// and hidden, the same step ClickConfirm and ClickCancel take.
		if(ElvesSkillBook.NotFoundObj)
		{
			GameObject selectPanel=GameObject.Find("Backpack_SelectPanel");
			selectPanel.SetActive(false);
			ElvesSkillBook.NotFoundObj=false;
		}
		NextSkill ();
	}

	void NextSkill(){
		ResetItemSelect ();//设置默认不选
		currentSkillIndex++;
		// Example with two pokemon, the first learning two skills: indices run (0,0) then (0,1),
		// then 2 reaches the count so pokemon 1 starts at skill 0; after its last skill the
		// pokemon index reaches 2 and the panel closes.
		if (currentSkillIndex >= skillDataList.Count) {//currentSkillIndex==skillDataList.Count学完这一批技能了~判断精灵是否有技能数组的下一批
			currentPokeIndex++;//可以开始学下一个精灵的技能了~
			if (currentPokeIndex < skillListInfo.Count) {
				// Cleared so that LoadEquipSkill rebuilds it for the next pokemon.
				oldSkillList=null;
				currentSkillIndex=0;
				StartCoroutine(ShowNextSkill());
			} else {
				ClosePanel ();
			}
		} else {
			StartCoroutine(ShowNextSkill());
		}
	}
	
	void ClickConfirm(GameObject go){
		am.ClickPlay (SoundType.Click);
		// Swaps by hash id the selected row's skill for the new one; currentSelectSkill comes from
		// ShowInfo's default pick of row 0 or from ClickItem.
		pokemon_data.SwapSkill (currentSelectSkill.GetComponent<ItemSkillInDB> ().GetSkill.hashId,newSkillData.GetSkill.hashId);
		if(ElvesSkillBook.NotFoundObj)
		{
			GameObject selectPanel=GameObject.Find("Backpack_SelectPanel");
			selectPanel.SetActive(false);
			ElvesSkillBook.NotFoundObj=false;
		}
		NextSkill (); 
	}

	IEnumerator ShowNextSkill(){
		// Adds the skill just handled, while there is room, so later skills of the same batch list
		// it among the current ones.
		if(oldSkillList!=null){
			if(oldSkillList.Count<PokemonData.MaxSkills){
				oldSkillList.Add(newSkillData.GetSkill);
			}
		}
		root.SetActive (false);
		ResetItem ();
		// The root stays hidden for 0.2 seconds before ShowInfo reactivates it and replays the
		// tweens.
		yield return new WaitForSeconds (0.2f);
		ShowInfo (skillListInfo [currentPokeIndex]);
		yield return null;
	}
	void AgainShow(){
		gameObject.SetActive (false);
		ResetItem ();
		ShowInfo (skillListInfo [currentPokeIndex]);
	}
	void ResetItemSelect(){
		for (int i=0; i<itemSkillList.Count; i++) {
			// Puts every row back to sprite g5 with its selection marker hidden, the reverse of
			// what ClickItem applies.
			itemSkillList[i].item_Panel.GetComponent<UISprite> ().spriteName="g5";
			itemSkillList[i].item_Panel.GetComponent<UISprite>().GetComponent<ItemSkillInDB>().selectSprite.gameObject.SetActive(false);
		}
	}
	void ClickCancel(GameObject go){
		am.ClickPlay (SoundType.Click);
		if(ElvesSkillBook.NotFoundObj)
		{
			GameObject selectPanel=GameObject.Find("Backpack_SelectPanel");
			selectPanel.SetActive(false);
			ElvesSkillBook.NotFoundObj=false;
		}
		NextSkill ();
	}
	void ClosePanel(){
		// The callback fires at most once because it is nulled afterwards, and the panel is then
		// removed through GameUIControl.
		itemSkillList.Clear ();
		gameObject.SetActive (false);
		if (callBack != null) {
			callBack();
		}
		callBack = null;
		GameUIControl.Instance.DeletePanel(gameObject);
	}

	void ClickItem(GameObject go){
		am.ClickPlay (SoundType.Click);
		if (itemSkillList.Count == 0) {
			return;
		}
		ResetItemSelect ();
		currentSelectSkill = go;
		go.GetComponent<UISprite> ().spriteName = "g2";
		go.GetComponent<ItemSkillInDB>().selectSprite.gameObject.SetActive(true);
		SkillDataInDB s = go.GetComponent<ItemSkillInDB> ().GetSkill.GetDatabase();
		lab_tips.gameObject.SetActive (true);
		// The description tip sits 230 units above the clicked row's local y and keeps its own x
		// and z.
		lab_tips.transform.localPosition=new Vector3(lab_tips.transform.localPosition.x,230+go.transform.localPosition.y,lab_tips.transform.localPosition.z);
		lab_tips.text = string.Format(Localization.Get("k6003"), s.GetDesc());
	}

	public void Show(List<GetNewSkillUIInfo> dataSkill, Action callBack){
		skillListInfo = dataSkill;
		this.callBack = callBack;
		// Both indices start at 0, so the first call shows the first pokemon's first skill.
		ShowInfo (skillListInfo [currentPokeIndex]);
	}
	void ShowInfo(GetNewSkillUIInfo data){
		ts.ResetToBeginning ();
		ts_Startg2_left.ResetToBeginning();
		ts_Startg2_right.ResetToBeginning();
		ts_Starty1_left.ResetToBeginning();
		ts_Starty1_right.ResetToBeginning();
		tr_Startg2_left.ResetToBeginning ();
		tr_Startg2_right.ResetToBeginning ();
		tr_Starty1_left.ResetToBeginning ();
		tr_Starty1_right.ResetToBeginning ();

		pokemon_data = data.target;
		skillDataList = data.skillLearned;
		am.PlaySound(SoundType.GetNewSkills);
		root.SetActive (true);
		ts_Startg2_left.PlayForward();
		ts_Startg2_right.PlayForward();
		ts_Starty1_left.PlayForward();
		ts_Starty1_right.PlayForward();
		tr_Startg2_left.PlayForward ();
		tr_Startg2_right.PlayForward ();
		tr_Starty1_left.PlayForward ();
		tr_Starty1_right.PlayForward ();
		ts.PlayForward ();

		ShowSkillInfo (skillDataList [currentSkillIndex]);
		lab_Name.text = pokemon_data.GetDatabase ().GetName ();
		// Replace mode needs a full listed set and a true isFullEquipSkill. It preselects row 0,
		// so Confirm has a target without a click, and places the tip at the fixed height 175.
		if (currentPokeEquipCount >= PokemonData.MaxSkills&&isFullEquipSkill) {
			//是否满技能
			currentSelectSkill=itemSkillList[0].gameObject;//默认选中第一个技能
			currentSelectSkill.GetComponent<UISprite>().spriteName="g2";
			currentSelectSkill.GetComponent<ItemSkillInDB>().selectSprite.gameObject.SetActive(true);
			SkillDataInDB s=currentSelectSkill.GetComponent<ItemSkillInDB>().GetSkill.GetDatabase();

			lab_tips.gameObject.SetActive(true);
			lab_tips.transform.localPosition=new Vector3(lab_tips.transform.localPosition.x,175,lab_tips.transform.localPosition.z);
			lab_tips.text = string.Format(Localization.Get("k6003"), s.GetDesc());

			btn_Confirm.SetActive (true);
			btn_Cancel.SetActive (true);
			btn_OK.SetActive (false);
			lab_tipsContent2.gameObject.SetActive(false);
			lab_tipsContent.gameObject.SetActive(true);
		} else {
			btn_Confirm.SetActive (false);
			btn_Cancel.SetActive (false);
			btn_OK.SetActive (true);
			lab_tips.gameObject.SetActive(false);
			lab_tipsContent.gameObject.SetActive(false);
			lab_tipsContent2.gameObject.SetActive(true);
		}
	}
	void ShowSkillInfo(SkillData sData){
		am.PlaySound(SoundType.GetNewSkills);
		SkillDataInDB s = sData.GetDatabase();
		lab_skillDes.text = Localization.Get("k8227")+s.GetDesc ();
		// newSkillData is the panel's row for the incoming skill, and its hash id is the one
		// ClickConfirm swaps in.
		newSkillData.GetSkill = sData;
		newSkillData.SetSkill ();
		LoadEquipSkill (sData);
	}
	bool IsSaveSkill(int hashId){
		List<SkillData> sd = pokemon_data.CloneSkillEquiped ();
		for (int i = 0; i < sd.Count; i++) {
			if(sd[i].hashId==hashId){
				return true;
			}
		}
		return false;
	}
	void RemoveItem(){
		for (int i=0; i<itemSkillList.Count; i++) {
			if(itemSkillList[i].GetSkill==null){
				itemSkillList[i].gameObject.SetActive(false);
			}
		}
	}
	void ResetItem(){
		for (int i=0; i<itemSkillList.Count; i++) {
			// Rows left without a skill here, and not refilled by LoadEquipSkill, are hidden by
			// RemoveItem.
			itemSkillList[i].GetSkill=null;
		}
	}
	void OnDestroy() {
		if (Panel_Details.Instance != null) {
			Panel_Details.Instance.ChangeShow();
		}
		am = null;
		Instance = null;
		pokemon_data = null;
		
		callBack = null;
	}


	/// <summary>
	/// Returns false for any skill in the current batch, so GetOldSkillList keeps only equipped
	/// skills from outside it.
	/// </summary>
	bool IsOldSkill(int hashId){
		for(int i=0;i<skillDataList.Count;i++){
			if(skillDataList[i].hashId==hashId){
				return false;
			}
		}
		return true;
	}
	List<SkillData> GetOldSkillList(){
		List<SkillData> listOld = new List<SkillData> ();
		List<SkillData> skillData = pokemon_data.CloneSkillEquiped ();
		for (int i=0; i<skillData.Count; i++) {
			if(IsOldSkill(skillData[i].hashId)){
				listOld.Add(skillData[i]);
			}
		}
		return listOld;
	}
	
	void ShowSkill(){
		if(oldSkillList==null){
			oldSkillList = GetOldSkillList();
		}
	}

	/// <summary>
	/// oldSkillList holds the equipped skills that are not from this batch. With fewer than 4 of
	/// them it is shown instead of the equipped list, so this batch's skills count only once
	/// ShowNextSkill adds them back. Example: equipped A, B, E with E learned now gives rows A and B,
	/// a count of 2, so OK mode.
	/// </summary>
	void LoadEquipSkill(SkillData newSkill){
		//载入装备
		if (oldSkillList == null) {
			// Built once per pokemon, because NextSkill sets it back to null only when it moves to
			// the next pokemon.
			oldSkillList=GetOldSkillList();
		}
		List<SkillData> skillData = pokemon_data.CloneSkillEquiped ();
		// Once at least MaxSkills old skills exist, the real equipped list is shown instead.
		if (oldSkillList.Count < PokemonData.MaxSkills) {
			skillData=oldSkillList;
		}
		currentPokeEquipCount=skillData.Count;
		// Existing rows are reused and only the shortfall is cloned from prefab; when the table
		// has none, a fresh itemSkillList is created.
		int itemCount=item_table.GetComponentsInChildren<ItemSkillInDB> ().Length;
		if (itemCount == 0) {
			itemSkillList = new List<ItemSkillInDB> ();
			for(int i =0;i < skillData.Count;i ++)
			{
				itemSkillList.Add(NGUITools.AddChild(item_table.gameObject,prefab).GetComponent<ItemSkillInDB>());
			}
		} else if (itemCount < currentPokeEquipCount) {
			int needmake=skillData.Count-itemCount;
			for(int i =0;i < needmake;i ++)
			{
				itemSkillList.Add(NGUITools.AddChild(item_table.gameObject,prefab).GetComponent<ItemSkillInDB>());
			}
		}
		for (int i=0; i<skillData.Count; i++) {
			// The new skill gets no row, and any row still holding a null skill is hidden by
			// RemoveItem below.
			if(newSkill.hashId!=skillData[i].hashId)
			{
				itemSkillList[i].gameObject.SetActive(true);
				itemSkillList[i].GetSkill=skillData[i];
				itemSkillList[i].SetSkill();
				UIEventListener.Get(itemSkillList[i].item_Panel).onClick=ClickItem;
				// Overwritten on every pass, so only the last listed skill decides the flag.
				isFullEquipSkill=true;
			}else{
				isFullEquipSkill=false;
			}
		}

		// Asks the table to lay out the rows again after their contents changed.
		item_table.repositionNow=true;
		RemoveItem ();
	}
}
