/*
 * Lets the player move points between the six struggling stats of UIAbilityMenu.current, working
 * on two clones held in curStruggling and afterStruggling. Clicking a current entry takes one
 * point off both clones and adds one to the unplaced points and the item cost. Clicking an after
 * entry spends one unplaced point on that stat in the after clone only. The change button needs
 * every freed point placed, then charges items (or opens a diamond panel for a shortfall), and
 * FinishBuy hands the after clone to the menu. Label text carries color tags, so an edited stat
 * keeps its highlight through later plain redraws.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves points between six stats on clones of current.struggling. curStruggling is the "before" column and
/// afterStruggling the "after" column. Nothing reaches the creature until FinishBuy.
/// </summary>
public class UIAbilityChange : UISingleton<UIAbilityChange>
{
	[SerializeField]
	private UILabel lab_CanUseNumerial;
	/// <summary>
	/// Points taken off the current column but not yet placed in the after column; the change
	/// button refuses while this is above zero.
	/// </summary>
	private int canUseNumerial;
	[SerializeField]
	private UILabel lab_PayNumerial;
	/// <summary>
	/// Points removed this session; each one costs one item of id 3104 when the change is applied.
	/// </summary>
	private int payNumerial;
	[SerializeField]
	private UILabel[] CurNumerial_list=new UILabel[6];
	[SerializeField]
	List<GameObject> curObjs=new List<GameObject>();
	[SerializeField]
	private UILabel[] AfterNumerial_list=new UILabel[6];
	[SerializeField]
	List<GameObject> afterObjs=new List<GameObject>();

	[SerializeField] private GameObject btn_change;
	[SerializeField] private GameObject btn_return;
	[SerializeField] private GameObject btn_show;

	[SerializeField] private GameObject buytipsPan;
	[SerializeField] private UILabel lab_butips;
	[SerializeField] private UILabel lab_needBuyNum;
	[SerializeField] private UILabel lab_pay;
	[SerializeField] private GameObject btn_Confirm_tips;
	[SerializeField] private GameObject btn_cancel;

	PokemonAbility curStruggling;
	PokemonAbility afterStruggling;

	/// <summary>
	/// Diamond price set by the shortage branch of OnClick_btn_change and checked by
	/// OnClick_btn_Confirm_tips.
	/// </summary>
	int _payAmount;
	/// <summary>
	/// Item count owned when change was pressed; the confirm path removes this whole amount.
	/// </summary>
	int item_count;
	AudioManager am;
	void Awake()
	{
		am = ResourceMgr<AudioClip,AudioManager>.Instance;
	}
	// Use this for initialization
	void Start () {
		UIEventListener.Get(btn_return).onClick = OnClick_btn_return;
		UIEventListener.Get(btn_change).onClick=OnClick_btn_change;
		UIEventListener.Get(btn_show).onClick = OnClick_btn_show;
		UIEventListener.Get(btn_Confirm_tips).onClick=OnClick_btn_Confirm_tips;
		UIEventListener.Get(btn_cancel).onClick = OnClick_btn_cancel;

		// The loop length comes from CurNumerial_list, so curObjs and afterObjs need at least as
		// many entries.
		for (int i = 0, cnt = CurNumerial_list.Length; i < cnt; i++) {
			UIEventListener.Get(curObjs[i]).onClick = onClick_CurNumerial;
			UIEventListener.Get(afterObjs[i]).onClick = onClick_AfterNumerial;
		}
	}
	void OnClick_btn_Confirm_tips(GameObject go)
	{
		// Compares against the price computed by the last shortage in OnClick_btn_change, so the
		// panel must have been opened there first.
		bool isBuy=DataManager.I.currData.GetDiamond()>=_payAmount;
		if (isBuy) {
			MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4056"));
			DataManager.I.currData.ChangeDiamond(-_payAmount);
			// Removes the items counted at change time, not payNumerial: owning 3 with 5 needed
			// pays diamonds for 2 and removes the 3 owned.
			DataManager.I.currData.UpdateItemAmount(3104,-item_count);
			FinishBuy ();
		} else {
			MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4006"));
		}
	}
	void OnClick_btn_cancel(GameObject go)
	{
		am.ClickPlay (SoundType.Click);
		buytipsPan.SetActive (false);
	}
	void OnClick_btn_change(GameObject go)
	{
		am.ClickPlay (SoundType.Click);
		// Every freed point must be placed before the change can be applied.
		if (canUseNumerial > 0) {		
			MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4057"));
			return;
		}


		int amount = DataManager.I.currData.GetItemAmount( 3104, false); //个数

		item_count = amount;
	
		// With 7 owned and 5 points removed, dValue is 2, so 5 items are spent at once; with 3
		// owned it is -2 and the purchase panel shows 2 missing.
		int dValue = amount - payNumerial;
	
		if (dValue >= 0) {
			MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4056"));
			DataManager.I.currData.UpdateItemAmount (3104, -payNumerial);
			FinishBuy ();
		} else {
			buytipsPan.SetActive (true);
			lab_butips.text = string.Format(Localization.Get("k4058"), Mathf.Abs(dValue));
			lab_needBuyNum.text = Mathf.Abs (dValue).ToString ();
			// Unit mall price times the shortfall; dValue is negative here, so Abs gives the
			// positive total, e.g. price 5 and dValue -2 give 10.
			int price =Mathf.Abs(MonoSingleton<MallManager>.Instance.GetMallByItemId(3104).payAmount * dValue);
			lab_pay.text = "x" + price;
			_payAmount = price;
		}
	}

	void OnClick_btn_return(GameObject go)
	{
		// Leaves without writing back, discarding both clones; the labels are zeroed before the
		// menu is shown again.
		root.SetActive (false);
		UISingleton<UIAbilityMenu>.Instance.root.SetActive (true);
		for (int i = 0, cnt = CurNumerial_list.Length; i < cnt; i++) {
			SetAfterNumerial (i, 0);
			SetCurentNumerial (i, 0);
		}
		am.ClickPlay (SoundType.Click);
	}

	void OnClick_btn_show(GameObject go)
	{
		UISingleton<UIAbilityMenu>.Instance.root.SetActive (false);
		root.SetActive (true);
		Show ();
		am.ClickPlay (SoundType.Click);
	}


	void onClick_CurNumerial(GameObject go)
	{
		am.ClickPlay (SoundType.Click);
		int index = curObjs.IndexOf (go);

		switch (index) {
		case 0:
			// The zero check keeps the stat from going negative; both clones drop together so the
			// after column stays in step with the current one.
			if (curStruggling.health == 0)
				return;
			afterStruggling.health--;
			curStruggling.health--;
			SetCurentNumerial (index, curStruggling.health, true);
			SetAfterNumerial (index, afterStruggling.health);
			break;
		case 1:
			if (curStruggling.attack == 0)
				return;
			curStruggling.attack --;
			afterStruggling.attack--;
			SetCurentNumerial(index,curStruggling.attack,true);
			SetAfterNumerial (index, afterStruggling.attack);
			break;
		case 2:
			if (curStruggling.defence == 0)
				return;
			curStruggling.defence --;
			afterStruggling.defence--;
			SetCurentNumerial (index, curStruggling.defence, true);
			SetAfterNumerial (index, afterStruggling.defence);
			break;
		case 3:
			if (curStruggling.specificAttack == 0)
				return;
			curStruggling.specificAttack --;
			afterStruggling.specificAttack--;
			SetCurentNumerial (index, curStruggling.specificAttack, true);
			SetAfterNumerial (index, afterStruggling.specificAttack);
			break;
		case 4:
			if (curStruggling.specificDefence == 0)
				return;
			curStruggling.specificDefence --;
			afterStruggling.specificDefence--;
			SetCurentNumerial (index, curStruggling.specificDefence, true);
			SetAfterNumerial(index,afterStruggling.specificDefence);
			break;
		case 5:
			if (curStruggling.speed == 0)
				return;
			curStruggling.speed --;
			afterStruggling.speed--;
			SetCurentNumerial (index, curStruggling.speed, true);
			SetAfterNumerial (index, afterStruggling.speed);
			break;

		default:
			break;
		}

		// Each removed point adds one placeable point and one to the cost: removing 2 attack and 1
		// speed gives 3 and 3.
		canUseNumerial++;
		lab_CanUseNumerial.text ="[b]"+ canUseNumerial.ToString();
		payNumerial++;
		lab_PayNumerial.text = "[b]"+ payNumerial.ToString ();
		ShowAfterObj ();
		ShowCurObj ();
	}

	void onClick_AfterNumerial(GameObject go)
	{
		am.ClickPlay (SoundType.Click);
		int index = afterObjs.IndexOf (go);
		// With no unplaced points left, a click only plays the sound.
		if (canUseNumerial == 0)
			return;
		switch (index) {
		case 0:
			// Only the after clone rises; ShowAfterObj then hides the entry once the stat reaches
			// StrugglingMax.
			afterStruggling.health++;
			SetAfterNumerial (index, afterStruggling.health,true);
			break;
		case 1:
			afterStruggling.attack++;
			SetAfterNumerial (index, afterStruggling.attack,true);
			break;
		case 2:
			afterStruggling.defence++;
			SetAfterNumerial (index, afterStruggling.defence,true);
			break;
		case 3:
			afterStruggling.specificAttack++;
			SetAfterNumerial (index, afterStruggling.specificAttack,true);
			break;
		case 4:
			afterStruggling.specificDefence++;
			SetAfterNumerial (index, afterStruggling.specificDefence,true);
			break;
		case 5:
			afterStruggling.speed++;
			SetAfterNumerial (index, afterStruggling.speed,true);
			break;

		default:
			break;
		}

		// payNumerial is not lowered here, so the cost counts points removed, not points placed.
		canUseNumerial--;
		lab_CanUseNumerial.text ="[b]"+ canUseNumerial.ToString();
		ShowAfterObj ();
		ShowCurObj ();
	}
		
	/// <summary>
	/// 展示界面
	/// </summary>
	public void Show()
	{
		// Clearing first means the color check in SetCurentNumerial and SetAfterNumerial finds no
		// old tag, so a fresh show starts uncolored.
		ClearAll();
		root.SetActive(true);
		// Two separate clones, so edits stay off the creature until FinishBuy assigns
		// afterStruggling.
		curStruggling = UIAbilityMenu.current.struggling.Clone();
		afterStruggling = UIAbilityMenu.current.struggling.Clone();

		SetCurentNumerial (0, curStruggling.health);
		SetCurentNumerial (1, curStruggling.attack);
		SetCurentNumerial (2, curStruggling.defence);
		SetCurentNumerial (3, curStruggling.specificAttack);
		SetCurentNumerial (4, curStruggling.specificDefence);
		SetCurentNumerial (5, curStruggling.speed);

		SetAfterNumerial (0, curStruggling.health);
		SetAfterNumerial (1, curStruggling.attack);
		SetAfterNumerial (2, curStruggling.defence);
		SetAfterNumerial (3, curStruggling.specificAttack);
		SetAfterNumerial (4, curStruggling.specificDefence);
		SetAfterNumerial (5, curStruggling.speed);
		lab_CanUseNumerial.text =  "[b]"+0.ToString();
		lab_PayNumerial.text =  "[b]"+0.ToString();
		Init ();
	}
	/// <summary>
	/// Redraws both columns from the clones without the color flag, so any existing tag is kept.
	/// </summary>
	void UpdatePan()
	{
		SetCurentNumerial (0, curStruggling.health);
		SetCurentNumerial (1, curStruggling.attack);
		SetCurentNumerial (2, curStruggling.defence);
		SetCurentNumerial (3, curStruggling.specificAttack);
		SetCurentNumerial (4, curStruggling.specificDefence);
		SetCurentNumerial (5, curStruggling.speed);

		SetAfterNumerial (0, afterStruggling.health);
		SetAfterNumerial (1, afterStruggling.attack);
		SetAfterNumerial (2, afterStruggling.defence);
		SetAfterNumerial (3, afterStruggling.specificAttack);
		SetAfterNumerial (4, afterStruggling.specificDefence);
		SetAfterNumerial (5, afterStruggling.speed);
	}
	void Init()
	{
		// Must run after the clones are assigned, since ShowAfterObj and ShowCurObj read them.
		canUseNumerial = 0;
		payNumerial = 0;
		lab_CanUseNumerial.text = "[b]"+canUseNumerial.ToString();
		lab_PayNumerial.text = "[b]"+ canUseNumerial.ToString();
		buytipsPan.SetActive (false);
		ShowAfterObj ();
		ShowCurObj ();
	}
	void ClearAll()
	{
		for (int i = 0; i < CurNumerial_list.Length; i++) {
			CurNumerial_list [i].text = "";
			AfterNumerial_list [i].text = "";
		}
	}

	void FinishBuy()
	{
		root.SetActive(false);
		UISingleton<UIAbilityMenu>.Instance.root.SetActive(true);
		// Replaces the creature's struggling reference with the after clone, then UpdatePanel
		// redraws the menu from it.
		UIAbilityMenu.current.struggling = afterStruggling;
		UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
	}

	void ShowAfterObj()
	{
		// An after entry stays clickable only below StrugglingMax, which is what stops raising
		// past the cap.
		afterObjs [0].gameObject.SetActive ((afterStruggling.health < PokemonAbility.StrugglingMax));
		afterObjs [1].gameObject.SetActive ((afterStruggling.attack < PokemonAbility.StrugglingMax));
		afterObjs [2].gameObject.SetActive ((afterStruggling.defence < PokemonAbility.StrugglingMax));
		afterObjs [3].gameObject.SetActive ((afterStruggling.specificAttack < PokemonAbility.StrugglingMax));
		afterObjs [4].gameObject.SetActive ((afterStruggling.specificDefence < PokemonAbility.StrugglingMax));
		afterObjs [5].gameObject.SetActive ((afterStruggling.speed < PokemonAbility.StrugglingMax));
	}
	void ShowCurObj()
	{
		// A current entry hides at zero, matching the zero guard in onClick_CurNumerial.
		curObjs [0].gameObject .SetActive ((curStruggling.health > 0));
		curObjs [1].gameObject .SetActive ((curStruggling.attack > 0));
		curObjs [2].gameObject .SetActive ((curStruggling.defence > 0));
		curObjs [3].gameObject .SetActive ((curStruggling.specificAttack > 0));
		curObjs [4].gameObject .SetActive ((curStruggling.specificDefence > 0));
		curObjs [5].gameObject .SetActive ((curStruggling.speed > 0));
	}

	/// <summary>
	/// 设置个体值
	/// </summary>
	/// <param name="index">查看一下index对应PokemonAbility的哪个参数.</param>
	/// <param name="num">Number.</param>
	void SetCurentNumerial(int index,int num,bool ChangeColor=false)
	{
		// Without ChangeColor an existing color tag is kept: after one removal the label reads
		// "[ff0202]4", and a plain call with 4 keeps that prefix.
		if (!ChangeColor) {
			if (CurNumerial_list [index].text.Contains ("[ff0202]")) {
				CurNumerial_list [index].text = "[ff0202]" + num.ToString ();
			} else {
				CurNumerial_list [index].text = num.ToString ();
			}
			return;
		}
		CurNumerial_list[index].text ="[ff0202]"+ num.ToString();
	}
	/// <summary>
	/// 设置
	/// </summary>
	/// <param name="index">查看一下index对应PokemonAbility的哪个参数.</param>
	/// <param name="num">Number.</param>
	void SetAfterNumerial(int index,int num,bool ChangeColor= false)
	{
		// Same rule as SetCurentNumerial with the other tag: once highlighted, later plain calls
		// keep the highlight until ClearAll empties the label.
		if (ChangeColor) {
			AfterNumerial_list[index].text ="[087d2f]"+ num.ToString();
		}else {
			if (AfterNumerial_list [index].text.Contains ("[087d2f]")) {
				AfterNumerial_list [index].text = "[087d2f]" + num.ToString ();
			} else {
				AfterNumerial_list [index].text = num.ToString ();
			}
		}
	}

}
