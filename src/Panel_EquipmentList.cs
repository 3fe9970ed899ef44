/*
 * Shows a creature's exclusive-equipment slot and lists the exclusive items it can take.
 * ShowEquipIcon stores the creature and shows either its item icon or the add button. The add
 * button fills the table through ShowEquipmenList. Tapping the icon opens Panel_ExclusiveEquipment
 * for the held item and hides this panel. ClosePanel destroys the rows, and OnEnable asks the
 * details page to refresh once a creature has been set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_EquipmentList : MonoBehaviour {

	[SerializeField]
	GameObject root;
	[SerializeField] 
	GameObject closeBtn;
	[SerializeField] 
	GameObject equipItem;
	[SerializeField] 
	UIScrollView sv;
	[SerializeField] 
	UITable tb;

	public GameObject addEquipBtn;
	public UITexture equipIcon;

	PokemonData pkmData ;

	AudioManager audioMgr;
	/// <summary>
	/// Set in Awake; the icon click uses it to hide this panel.
	/// </summary>
	public static Panel_EquipmentList Instance { get; private set; }
	bool isHasEquip;

	void Awake()
	{
		Instance = this;
		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
	}

	// Shown again after the gear panel equipped, took off or closed: the details page shows the
	// creature's gear as it is now.
	void OnEnable()
	{
		// pkmData stays null until ShowEquipIcon runs, so an enable before that skips the refresh.
		if (pkmData != null && Panel_Details.Instance != null)
		{
			Panel_Details.Instance.ChangeShow();
		}
	}

	// Use this for initialization
	void Start () {
		UIEventListener.Get(closeBtn).onClick = (GameObject go) => {
			audioMgr.PlaySound(SoundType.Click);
			ClosePanel();
		};

		UIEventListener.Get(addEquipBtn).onClick = (GameObject go) => {
			audioMgr.ClickPlay(SoundType.Click);
			ShowEquipmenList(pkmData);
		};

		UIEventListener.Get(equipIcon.gameObject).onClick = (GameObject go) => {

			GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ExclusiveEquipment,
				(GameObject gg) => {
					Panel_ExclusiveEquipment.Instance.pkmData = pkmData;
					Panel_ExclusiveEquipment.Instance.UpdateInfomation(pkmData.GetEquipItemData_equip(), true ,true);
					Instance.gameObject.SetActive(false);
				}
			);
		};
	}

    public void ShowEquipIcon(PokemonData _pmdata, int _itemicongroup)
    {
        // Both click handlers read pkmData, so this call must come before either button is used.
        pkmData = _pmdata;
        if (_pmdata.HasEquipItem_equip())
        {
            addEquipBtn.SetActive(false);
            equipIcon.gameObject.SetActive(true);
            string icon = _pmdata.GetEquipItem_equip().database.icon;
            
            ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(icon, _itemicongroup, (Texture tex) =>
            {
                equipIcon.mainTexture = tex;
                ResourceMgr<Texture, TextureManager>.Instance.UnLoad(_itemicongroup);
            });
        }
        else
        {
            equipIcon.gameObject.SetActive(false);
            addEquipBtn.SetActive(true);
        }
    }

	public void ShowEquipmenList(PokemonData pkmData)
	{
		// Records whether this call added any row.
		isHasEquip = false;
		//从专属道具数据库里面取出数据
		//遍历出当前宝可梦的 关系数据  --- 找出绑定宝可梦需要的专属道具
		List<ExclusiveEquipmentCompositingData> dataBase = ExclusiveEquipmentCompositingDataMgr.Instance.GetDataBase();
		for(int i = 0 ; i < dataBase.Count ; i ++)
		{
			for(int j = 0 ; j < dataBase[i].pkmIdList.Count ; j++)
			{
				//如果该宝可梦可以绑定该专属道具  ，现在游戏里面是否有这个专属道具，有那么加进列表
				if(pkmData.hashId == dataBase[i].pkmIdList[j])
				{
					for(int k = 0 ; k < DataManager.I.currData.equipItems.Count ; k++)
					{
						// Each owned equip item whose hashId equals the record's itemId gets its
						// own row, so two owned copies give two rows.
						if(dataBase[i].itemId == DataManager.I.currData.equipItems[k].hashId)
						{
							isHasEquip = true;
							NGUITools.AddChild(tb.gameObject, equipItem).GetComponent<UIEquipListItem>().SetEquip(DataManager.I.currData.equipItems[k], pkmData);
						}

					}
				}
			}
		}
        // Rows are appended without clearing the table; only ClosePanel empties it. When nothing
        // matched, a message box appears and root keeps its state.
        if (isHasEquip)
        {
            root.SetActive(true);
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k1885"), null);
        }

		sv.ResetPosition();
		tb.Reposition();
	}

	public void ClosePanel()
	{
	    root.SetActive(false);
		// Destroy is deferred to the frame end, so the child count stays fixed during the loop.
		for (int i = 0, imax = tb.transform.childCount; i < imax ;++i)
		{
			GameObject child= tb.transform.GetChild(i).gameObject;
			Destroy(child);
		}
		sv.ResetPosition();
		tb.Reposition();
	}
}
