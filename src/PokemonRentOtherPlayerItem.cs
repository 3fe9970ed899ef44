/*
 * One row in the rent list. SetPkmInfo shows a lent monster's name, level and icon, masks the row
 * when the monster is too far above the player's level, and rewires the row's buttons, so a reused
 * row acts on its latest record. The choose button asks for confirmation and, if at least 500 gold
 * is held, takes it. It then either adds the monster to the bag and starts the battle, or opens
 * the replace panel when the bag is full. The icon opens the detail panel for the record.
 */
using UnityEngine;
using System.Collections;

public class PokemonRentOtherPlayerItem : MonoBehaviour {
	[SerializeField]
	private UITexture pkmIcon;
	[SerializeField]
	private UILabel lab_name;
	[SerializeField]
	private UILabel lab_lv;
	[SerializeField]
	private UISprite chooseBtn;
	[SerializeField]
	private GameObject mask;

	private AudioManager audioMgr;

	private int groupId = 10086;

	void Awake () {
		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
	}

	public void SetPkmInfo (int id, int playerId, PokemonData pkmData) {

		PokemonDataInDB pdInDB = PokemonMgr.Instance.GetPokemonDataInDB(id);
		lab_name.text = pdInDB.GetName();
		lab_lv.text = pkmData.lv.ToString();

		ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(
			pdInDB.image,
			groupId,
			delegate(Texture tex) {
				pkmIcon.mainTexture = tex;
			}
		);

		// The mask shows when the level is more than five above the best bag level. With a best of
		// 20, level 26 is masked and level 25 is not.
		if (Panel_PokemonRentOtherPlayer.Instance.lv+5 < pkmData.lv) {
			mask.SetActive(true);
		} else {
			mask.SetActive(false);
		}

		UIEventListener.Get(chooseBtn.gameObject).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);

			UISingleton<UIConfirmationBox>.Instance.
				Show(Localization.Get("k1842"), Localization.Get("k8008"), Localization.Get("k8007"),
				     delegate {
						if (DataManager.I.currData.GetGold() >= 500) {
							DataManager.I.currData.ChangeGold(-500);
							ChangeBagPkm(pkmData, playerId);
						} else {
							// With less than 500 gold, nothing is spent and an info box opens
							// after a 0.1 second wait.
							StartCoroutine(GoldNotEnough());
						}
					}, null);
		};

		UIEventListener.Get(pkmIcon.gameObject).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_OtherPlayerPkmInfomation, delegate(GameObject panel) {
				panel.GetComponent<Panel_OtherPlayerPkmInfomation>().Show(pdInDB, pkmData);
			});
		};
	}

	private IEnumerator GoldNotEnough () {
		yield return new WaitForSeconds(0.1f);
		UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k4005"), null);
	}

	private void ChangeBagPkm (PokemonData pd, int playerId) {	//x 如果n满了就会出现选择页面
		if (DataManager.I.currData.IsFullPokemonInBag()) {
			if (pd != null) {
				// Full bag: the list root is hidden and the replace panel opens; its cancel
				// handler returns the gold and redraws the list.
				GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_PokemonRentOtherPlayerToChangePkm, delegate(GameObject go) {
					Panel_PokemonRentOtherPlayer.Instance.root.SetActive(false);
					Panel_PokemonRentOtherPlayerToChangePkm.Instance.ChangePkm(pd, playerId);
				});
			}
		} else {
			if (pd != null) {
				if (DataManager.I.currData.TakePokemonFromRentOtherPlayer(pd)) {
					pd = null;
					// On success, the borrowed monster is the last bag entry, so its slot is Count
					// - 1.
					DataManager.I.currData.ToChangePkmIndex(DataManager.I.currData.pokemons.Count - 1, playerId);
					Panel_PokemonRentOtherPlayer.Instance.PokemonRentFighting(DataManager.I.currData.pokemons.Count - 1);
				}
			}
		}
	}
}
