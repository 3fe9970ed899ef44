/*
 * Queues award popups and plays them one by one under root. Show loads an icon, SetItem adds a
 * hidden row for it, and TryShowItems starts ShowItem unless it is already running. ShowItem
 * reveals rows from the front of itemList, and Listen keeps polling so that rows added later are
 * still shown. A separate queue of tip panels is activated by ShowTipsPanel. The flags
 * isBeginCoroutine, flag_listenTime and flag_StartShowTips stop a second copy of their coroutine
 * from starting.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Collections;
//开出物品
public class Panel_GetAwards : MonoBehaviour {
	public class ItemInfo{
		public int count;
		public string icon;
	}

	/// <summary>
	/// Every award icon loads into this texture group, so OnDestroy and SetFinish can unload them
	/// all together.
	/// </summary>
	private const int iconGroupId = 3233;
	private Vector3 originVec = new Vector3 (10f, -38f, 0f);

	public static Panel_GetAwards Instance{ get; private set;}
	public GameObject root;

	[SerializeField]GameObject CloneUi;
	private TextureManager tmgr;
	private int needShowCount;

	private TweenPosition  tp;
	private TweenAlpha ta;

	private Action callBack;
	private int currentUseCount;

	private bool isBeginCoroutine;
	private int Num_show;
	private List<AwardsItem> itemList = new List<AwardsItem>();
	private List<AwardsItem> listAi=new List<AwardsItem>();

	private bool flag_StartShowTips=false;
	private bool flag_listenTime=false;

	public GameObject prefTipsPanel;
	private List<UITips_panel> listTipsPanel=new List<UITips_panel>();
	private void Awake(){
		Instance=this;
		tmgr=ResourceMgr<Texture, TextureManager>.Instance;
	}

	public void Show(int count, string icon, string name,Action callBack)
    {
		// Only the first pending callback is kept, and later ones are dropped until SetFinish
		// invokes and clears it.
		if (this.callBack == null) {
			this.callBack = callBack;
		}
		// The load is asynchronous, so a row is added only when its texture arrives, and a null
		// texture adds nothing.
		tmgr.LoadUncompressed (icon, iconGroupId, delegate(Texture tex) {
			if(tex!=null)
				{
					SetItem(count, tex, name);
					TryShowItems ();
				}
		});
	}

 	public void ShowUITipsPanel(string text)
    {
		UITips_panel tipsPanel=NGUITools.AddChild (root, prefTipsPanel).GetComponent<UITips_panel>();
		tipsPanel.SetContent (text,new EventDelegate(delegate {
			ShowCoroutine();
		}));
		listTipsPanel.Add (tipsPanel);
		ShowCoroutine ();
	}

	public void ShowCoroutine(){
		if (!flag_StartShowTips) {
			flag_StartShowTips = true;
			StartCoroutine(ShowTipsPanel ());
		}
	}
	IEnumerator ShowTipsPanel()
    {
		while (true) {
			// The loop has no increment and always takes index 0, so it drains the queue one panel
			// every 0.5 seconds, then idles in 0.2-second waits.
			for(int i=0;i<listTipsPanel.Count;){
				listTipsPanel[0].gameObject.SetActive(true);
				listTipsPanel.RemoveAt(0);
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
	private void TryShowItems(){
		if (!isBeginCoroutine) {
			StartCoroutine(ShowItem ());
		}
	}
	private void SetFinish(TweenPosition _tp)
    {
		ListenTime ();
		_tp.SetOnFinished (new EventDelegate (delegate {
			tmgr.UnLoad (iconGroupId);
			// There is no increment, so a positive Num_show destroys rows from the front until
			// itemList is empty, while zero destroys none.
			for(int i=0;i<Num_show;){
				if(itemList.Count==0){
					break;
				}
				AwardsItem ai=itemList[0];
				itemList.RemoveAt(0);
				Destroy(ai.gameObject);
			}
			if(callBack!=null){
				callBack();
				callBack=null;
			}
			isBeginCoroutine=false;
		}));
	}
	private void ListenTime(){
		if (!flag_listenTime) {
			flag_listenTime=true;
			StartCoroutine(Listen());
		}
	}

	IEnumerator Listen()
    {
		// Ten empty polls in a row, about 3 seconds, end the listener and clear its flag so
		// ListenTime can start it again.
		int emptyPolls = 0;		
		while(true){	
			if(itemList.Count>0){
				emptyPolls=0;
				TryShowItems ();
			}
			else{
				emptyPolls+=1;
				if(emptyPolls>=10){
					flag_listenTime=false;
					break;
				}
			}
			yield return new WaitForSeconds (0.3f);
		}
	}
	
	IEnumerator ShowItem()
    {
		isBeginCoroutine=true;		
		while(MonoSingleton<BattleMgr>.Instance.battling){
			yield return new WaitForSeconds(1f);
		}
		currentUseCount++;
		root.SetActive (true);
		// Each row is removed as it is shown, so the loop runs until itemList is empty, including
		// rows SetItem adds during the 1.5-second waits.
		for (int i=0; i<itemList.Count;) {
			if(itemList.Count==0){
				break;
			}
			AwardsItem ai=itemList[0];
			if(!ai.isPlay){
				ai.gameObject.SetActive(true);
				tp=ai.GetComponent<TweenPosition>();
				ta=ai.GetComponent<TweenAlpha>();
				tp.ResetToBeginning();
				ta.ResetToBeginning();
				tp.PlayForward();
				ta.PlayForward();
				ai.isPlay=true;
			}
			itemList.RemoveAt(0);
			ResourceMgr<AudioClip,AudioManager>.Instance.PlaySound(SoundType.GetReward);
			yield return new WaitForSeconds(1.5f);
		}
		// The flag clears only when the last played row's position tween finishes.
		tp.AddOnFinished (new EventDelegate (delegate {
			isBeginCoroutine=false;
		}));
		needShowCount=0;
		ListenTime();
	}
	private void ClearAiList(){
		for(int i=listAi.Count;i>0;i--){
			AwardsItem ai=listAi[0];
			Destroy(ai.gameObject);
			listAi.RemoveAt(0);
		}
	}
	private void SetItem(int count, Texture tex, string name){
		AwardsItem ai = null;
		needShowCount++;
		// needShowCount is incremented before the check. Example: at 0 with three rows queued, 1 <
		// 3 reuses itemList[1]; otherwise a new row is cloned at originVec.
		if (needShowCount < itemList.Count) {		
			ai = itemList[needShowCount];
		}else{
			ai = NGUITools.AddChild(root, CloneUi).GetComponent<AwardsItem>();
			ai.gameObject.transform.localPosition = originVec;
			itemList.Add(ai);
		}
		ai.isSet = true;
		ai.SetInformation(count, tex, name);
		ai.gameObject.SetActive (false);
	}

	void OnDestroy() {
		if (ResourceMgr<Texture, TextureManager>.Instance != null) {
			ResourceMgr<Texture, TextureManager>.Instance.UnLoad(iconGroupId); }
		Instance = null;
		GC.Collect();
	}
}
