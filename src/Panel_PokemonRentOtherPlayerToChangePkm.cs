/*
 * Lets the player pick a bag slot, either to view details of it or to hold a borrowed monster when
 * the bag is full. The slot buttons set index and light the matching frame. LoadPokemon resets
 * every item and fills them from the bag. OpenPanelDetails and ChangePkm each reassign the cancel
 * and OK handlers, so the latest call decides what those buttons do. In ChangePkm, OK writes the
 * borrowed record into the chosen slot and keeps the previous one in changePkmDictionary. It then
 * records the slot and lender and starts the rented battle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Panel_PokemonRentOtherPlayerToChangePkm : MonoBehaviour {
	public static Panel_PokemonRentOtherPlayerToChangePkm Instance {get; private set;}
	[SerializeField]
	private GameObject selectPanel;
	[SerializeField]
	private List<GameObject> btns = new List<GameObject>();
	[SerializeField]
	private ChangePkmItem[] pkmItem = new ChangePkmItem[GameData.MaxPokemonInBag];
	[SerializeField]
	private List<UISprite> selectedFrame = new List<UISprite>();

	[SerializeField]
	private GameObject cancelBtn;
	[SerializeField]
	private GameObject okBtn;
	[SerializeField]
	private Transform itemParent;

	private List<PokemonData> pkmList = new List<PokemonData>();

	/// <summary>
	/// -1 means no slot is chosen; otherwise it is the position of the clicked button in btns.
	/// </summary>
	private int index = -1;

	private AudioManager audioMgr;

	private Dictionary<int, PokemonData> changePkmDictionary = new Dictionary<int, PokemonData>();

	void Awake () {
		Instance = this;

		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;

	}

	void Start () {

		for (int i=0; i<btns.Count; i++) {
			UIEventListener.Get(btns[i]).onClick = ClickBtn;
		}
		for (int i=0; i<selectedFrame.Count; i++) {
			selectedFrame[i].gameObject.SetActive(false);
		}
	}

	void OnDestroy () {
		Instance = null;
	}

	private void ClickBtn (GameObject go) {
		audioMgr.PlaySound(SoundType.Click);
		// selectedFrame is indexed by button position, so it needs at least as many entries as
		// btns.
		index = btns.IndexOf(go);
		for (int i=0; i<btns.Count; i++) {
			if (i == index) {
				selectedFrame[i].gameObject.SetActive(true);
			} else {
				selectedFrame[i].gameObject.SetActive(false);
			}
		}
	}

	private void LoadPokemon () {
		pkmList = DataManager.I.currData.GetPokemons();
		for (int i=0; i<pkmItem.Length; i++) {
			pkmItem[i].Reset();
		}
		// The bag count must not exceed the number of items, which is sized to
		// GameData.MaxPokemonInBag.
		for (int i=0; i<pkmList.Count; i++) {
			pkmItem[i].SetInfo(pkmList[i]);
		}
		selectPanel.SetActive(true);
	}

	public void OpenPanelDetails () {
		selectPanel.SetActive(true);
		LoadPokemon();

		UIEventListener.Get(cancelBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			GameUIControl.Instance.DeletePanel(this.gameObject);
			Panel_PokemonRent.Instance.gameObject.SetActive(true);
		};

		UIEventListener.Get(okBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			// With no valid slot chosen, OK does nothing and this panel stays open.
			if (index >= 0 && index < DataManager.I.currData.pokemons.Count) {
				GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_PokemonRentDetails, delegate (GameObject panel){
					Panel_PokemonRentDetails.Instance.ChangeShow(index);
					selectPanel.SetActive(false);
				});
			}
		};
	}

	public void ChangePkm (PokemonData pd, int playerId) {
		LoadPokemon();

		// Cancel clears the choice, gives back the 500 gold that the borrow took and redraws the
		// rent list at its current page, which also shows its hidden root again.
		UIEventListener.Get(cancelBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			index = -1;
			DataManager.I.currData.ChangeGold(500);
			Debug.Log(index);
			GameUIControl.Instance.DeletePanel(this.gameObject);
			Panel_PokemonRentOtherPlayer.Instance.UpdatePanel(Panel_PokemonRentOtherPlayer.Instance.curPage);
		};

		UIEventListener.Get(okBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			Debug.Log(index);
			if (index != -1) {
				pkmItem[index].Reset();
				pkmItem[index].SetInfo(pd);
				DataManager.I.currData.ChangeNetPokemons(index, pd);
				// Keyed by slot; Dictionary.Add throws if the same slot is already a key.
				changePkmDictionary.Add(index, pkmList[index]);

				DataManager.I.currData.ToChangePkmIndex(index, playerId);
			}

			// This runs whether or not a slot was chosen; with none, PokemonRentFighting receives
			// -1.
			GameUIControl.Instance.DeletePanel(this.gameObject);
			Panel_PokemonRentOtherPlayer.Instance.PokemonRentFighting(index);
		};
	}
}
