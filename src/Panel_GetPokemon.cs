/*
 * Lists the pokemon in the diamond lottery pool, with unowned ones first. InitPkm keeps entries
 * whose itemKu is 5 and splits them by IsOwned, which searches the party and then the store. It
 * then clones the pkm template under the table for each entry, showing the lab_tips child only on
 * unowned ones. The close button removes the panel through GameUIControl.
 */
using System.Collections.Generic;
using UnityEngine;

public class Panel_GetPokemon : MonoBehaviour {
	public static Panel_GetPokemon  Instance { get; private set; }
	
	[SerializeField]
	private UISprite pkm;
	[SerializeField]
	private UIScrollView sv;
	[SerializeField]
	private UITable tb;
	[SerializeField]
	private GameObject closeBtn;

	private AudioManager audioMgr;
	
	private List<PokemonDataInDB> havePkmList = new List<PokemonDataInDB>();
	private List<PokemonDataInDB> nothavePkmList = new List<PokemonDataInDB>();

	void Awake () {
		Instance = this;
		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
	}

	void Start () {
		UIEventListener.Get (closeBtn).onClick=(go) => {
			audioMgr.ClickPlay(SoundType.Click);
			GameUIControl.Instance.DeletePanel(gameObject);
		};
	}

	void OnDestroy () {
		Instance = null;
	}
	
	public void InitPkm () {
		List<LotteryV2Data> allPkm = LotteryV2DataMgr.Instance.GetDataBase_Diamond();
		PokemonDataInDB pd = new PokemonDataInDB();
		for (int i = 0; i < allPkm.Count; i++) {
			if (allPkm[i].itemKu == 5) {
				// Each lookup replaces the placeholder created above.
				pd = PokemonMgr.Instance.GetPokemonDataInDB(allPkm[i].itemId);
				if (IsOwned(pd)) { SetHaveItem(pd);
				} else { SetNotHaveItem(pd);}
			}
		}

		for (int i = 0; i < nothavePkmList.Count; i++) {
			// The template's spriteName is set before cloning, so the copy carries this icon.
			pkm.spriteName = nothavePkmList[i].icon;
			GameObject pkmObj = NGUITools.AddChild(tb.gameObject, pkm.gameObject);
			pkmObj.SetActive(true);
			pkmObj.transform.FindChild("lab_tips").gameObject.SetActive(true);
		}
		for (int i = 0; i < havePkmList.Count; i++) {
			pkm.spriteName = havePkmList[i].icon;
			GameObject pkmObj = NGUITools.AddChild(tb.gameObject, pkm.gameObject);
			pkmObj.SetActive(true);
			pkmObj.transform.FindChild("lab_tips").gameObject.SetActive(false);
		}
		// Runs after all clones are added, so the table lays them out in the order they were
		// added.
		sv.ResetPosition();
		tb.Reposition();
	}

	private bool IsOwned (PokemonDataInDB pd) {
		List<PokemonData> havePkm = DataManager.I.currData.pokemons;
		for (int i = 0; i < havePkm.Count; i++) {
			// Ownership is matched by hash id, checking the party before the store.
			if (pd.hashId == havePkm[i].hashId) { return true; }
		}
		List<PokemonData> storedPkm = DataManager.I.currData.store;
		for (int i = 0; i < storedPkm.Count; i++) {
			if (pd.hashId == storedPkm[i].hashId) { return true; }
		}
		return false;
	}
	private void SetHaveItem (PokemonDataInDB pd) {
		havePkmList.Add (pd);
	}
	private void SetNotHaveItem (PokemonDataInDB pd) {
		nothavePkmList.Add (pd);
	}
}
