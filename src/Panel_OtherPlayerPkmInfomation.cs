/*
 * Shows a detail view of one monster that belongs to another player, built from its database entry
 * and an optional per-instance data record. Show fills the header first: image, name, two
 * attribute icons, grade sprite and temper name. It then fills the info page and the ability page.
 * When the data record is null, every per-instance field shows a placeholder such as "?",
 * "???/???" or "-". Start wires the close button to remove the panel and wires the two tab buttons
 * so that either the info page or the ability page is active. Awake publishes the instance through
 * the static Instance property, and OnDestroy clears it.
 */
using UnityEngine;

public class Panel_OtherPlayerPkmInfomation : MonoBehaviour {
	public static Panel_OtherPlayerPkmInfomation Instance {get; private set;}

	[SerializeField]
	private UITexture tex_pkm;
	[SerializeField]
	private UISprite spr_att1;
	[SerializeField]
	private UISprite spr_att2;
	[SerializeField]
	private UISprite spr_grade;
	[SerializeField]
	private UILabel lab_character;
	[SerializeField]
	private UILabel lab_pkmName;

	[SerializeField]
	private GameObject closeBtn;

	[SerializeField]
	private GameObject infoBtn;
	[SerializeField]
	private GameObject infoPanel;
	[SerializeField]
	private GameObject abilityBtn;
	[SerializeField]
	private GameObject abilityPanel;

	[SerializeField]
	private UILabel lab_lv;
	[SerializeField]
	private UILabel lab_lvExp;
	[SerializeField]
	private UISprite spr_lvExp;
	[SerializeField]
	private UILabel lab_intimacy;
	[SerializeField]
	private UILabel lab_intimacyExp;
	[SerializeField]
	private UISprite spr_intimacyExp;
	/// <summary>
	/// Six labels, one for each ability parameter index 0 to 5 that the fill loops read.
	/// </summary>
	[SerializeField]
	private UILabel[] lab_ability = new UILabel[6];
	/// <summary>
	/// Filled by index up to PokemonData.MaxSkills, so this array must have at least that many
	/// entries.
	/// </summary>
	[SerializeField]
	private OtherPlayerPkmSkillItem[] skillItem = new OtherPlayerPkmSkillItem[4];

	[SerializeField]
	private UILabel lab_temper;
	[SerializeField]
	private UILabel[] lab_ability0 = new UILabel[6];
	[SerializeField]
	private UILabel[] lab_ability1 = new UILabel[6];
	[SerializeField]
	private UILabel[] lab_ability2 = new UILabel[6];

	/// <summary>
	/// Passed with every texture request this panel makes; the rent list item uses the same value.
	/// </summary>
	private int groupId = 10086;

	private AudioManager audioMgr;

	void Awake () {
		Instance = this;

		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
	}

	void Start () {
		UIEventListener.Get(closeBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			GameUIControl.Instance.DeletePanel(this.gameObject);
		};
		UIEventListener.Get(infoBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			infoPanel.SetActive(true);
			abilityPanel.SetActive(false);
		};
		UIEventListener.Get(abilityBtn).onClick = delegate(GameObject go) {
			audioMgr.PlaySound(SoundType.Click);
			infoPanel.SetActive(false);
			abilityPanel.SetActive(true);
		};
	}

	void OnDestroy () {
		Instance = null;
	}

	public void Show (PokemonDataInDB pdInDB, PokemonData pd) {
		ShowPkm(pdInDB, pd);
	}

	private void ShowPkm (PokemonDataInDB pdInDB, PokemonData pd) {
		// The texture is assigned inside the callback, so the image appears whenever the loader
		// delivers it, separately from the labels set below.
		ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(pdInDB.image, groupId, delegate(Texture tex) {
			tex_pkm.mainTexture = tex;
		});
		lab_pkmName.text = pdInDB.GetName();
		spr_att1.spriteName = pdInDB.GetBattleAttributeIconName();
		spr_att2.spriteName = pdInDB.GetBattleAttribute2IconName();
		lab_character.text = pd == null ? "-" : pd.GetTemperName();
		// A rarity outside these four cases leaves the grade sprite showing whatever it showed
		// before.
		switch (pdInDB.rare) {
		case RareDegree.Ordinary: spr_grade.spriteName = "Ordinary"; break;
		case RareDegree.Elite: spr_grade.spriteName = "Elite"; break;
		case RareDegree.Rare: spr_grade.spriteName = "Rare"; break;
		case RareDegree.Celestial: spr_grade.spriteName = "Celestial"; break;
		}

		ShowPkmInfo(pd);
		ShowPkmAbility(pd);
	}

	private void ShowPkmInfo (PokemonData pd) {
		if (pd == null) {
			lab_lv.text = "?";
			lab_lvExp.text = "???/???";
			spr_lvExp.fillAmount = 0f;
			lab_intimacy.text = "?";
			lab_intimacyExp.text = "???/???";
			spr_intimacyExp.fillAmount = 0f;
			for (int i=0; i<6; i++) {
				lab_ability[i].text = "-";
			}
			for (int i=0; i<PokemonData.MaxSkills; i++) {
				skillItem[i].UpdatePanel(null);
			}
		} else {
			lab_lv.text = pd.lv.ToString();
			lab_lvExp.text = pd.GetExpBarString();
			spr_lvExp.fillAmount = pd.GetExpRate();
			// Runs the feed-experience calculation with a zero amount before the intimacy level,
			// ratio text and fill are read below.
			pd.CalFeedExp(0);
			lab_intimacy.text = pd.GetCurrentFeedLevel().ToString();
			lab_intimacyExp.text = pd.GetFeedRatioString();
			spr_intimacyExp.fillAmount = pd.GetFeedRatio();
			PokemonAbility pa = pd.GetAbility ();
			for (int i=0; i<6; i++) {
				lab_ability[i].text = pa.GetAbilityParam(i).ToString();
			}
			for (int i=0; i<PokemonData.MaxSkills; i++) {
				// Slots past the equipped count get null; with two equipped skills, slots 0 and 1
				// show them and every later slot is cleared.
				skillItem[i].UpdatePanel(i < pd.skillEquiped.Count? pd.skillEquiped[i] : null);
			}
		}
	}

	private void ShowPkmAbility (PokemonData pd) {
		if (pd == null) {
			lab_temper.text = "-";
			for (int i=0; i<6; i++) {
				lab_ability0[i].text = "-";
				lab_ability1[i].text = "-";
				lab_ability2[i].text = "-";
			}
		} else {
			// Three rows of six values: the combined ability from GetAbility, then the struggling
			// and individual sets stored on the record.
			lab_temper.text = pd.GetTemper();
			PokemonAbility ability0 = pd.GetAbility();
			PokemonAbility ability1 = pd.struggling;
			PokemonAbility ability2 = pd.individual;
			for (int i=0; i<6; i++) {
				lab_ability0[i].text = ability0.GetAbilityParam(i).ToString();
				lab_ability1[i].text = ability1.GetAbilityParam(i).ToString();
				lab_ability2[i].text = ability2.GetAbilityParam(i).ToString();
			}
		}
	}
}
