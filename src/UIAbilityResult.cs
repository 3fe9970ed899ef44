/*
 * Shows the before value, after value and gain for one stat raise of UIAbilityMenu.current, with
 * titles chosen by UIAbilityMenu.selected. Open fills the panel and shows it; accept hides it,
 * drops the texture and redraws UIAbilityMenu.
 */
using UnityEngine;

public class UIAbilityResult : MonoSingleton<UIAbilityResult>
{
	public void Open(int oldVal, int newVal)
	{
		UpdatePanel(oldVal, newVal);
		root.SetActive(true);
	}

	void Release()
	{
		texImage.mainTexture = null;
	}

	void Awake()
	{
		if (title0Keys == null)
		{
			title0Keys = new string[] { "k8048", "k8049", "k8050", "k8051", "k8052", "k8053" };
		}
		if (title1Keys == null)
		{
			title1Keys = new string[] { "k8054", "k8055", "k8056", "k8057", "k8058", "k8059" };
		}
		UIEventListener.Get(btnAccept).onClick = (go) =>
		{
			root.SetActive(false);
			Release();
			UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
		};
	}
	string[] title0Keys; string[] title1Keys;

	[SerializeField]
	private GameObject root;
	[SerializeField]
	private UITexture texImage;
	[SerializeField]
	private UILabel labName;
	[SerializeField]
	private UILabel labTitle0;
	[SerializeField]
	private UILabel labTitle1;
	[SerializeField]
	private UILabel labOld;
	[SerializeField]
	private UILabel labNew;
	[SerializeField]
	private UILabel labUp;
	[SerializeField]
	private GameObject btnAccept;

	void OnDestroy()
	{
		_instance = null;
		texImage.mainTexture = null;

		// Unloads the same texture group the menu uses.
		if (ResourceMgr<Texture, TextureManager>.Instance != null)
			ResourceMgr<Texture, TextureManager>.Instance.UnLoad(UIAbilityMenu.TextureGroupId);
	}

	void UpdatePanel(int oldVal, int newVal)
	{		
		// selected indexes both six-key arrays, so it must be 0 to 5.
		labTitle0.text = Localization.Get(title0Keys[UIAbilityMenu.selected]);
		labTitle1.text = Localization.Get(title1Keys[UIAbilityMenu.selected]);
		labOld.text = oldVal.ToString();
		labNew.text = newVal.ToString();
		// Gain shown as a plain difference, e.g. 12 to 15 shows 3.
		labUp.text = (newVal - oldVal).ToString();

		string key = UIAbilityMenu.current.GetDatabase().image;
		TextureManager tm = ResourceMgr<Texture, TextureManager>.Instance;
		if (tm != null)
		{
			if (tm.Has(key, UIAbilityMenu.TextureGroupId))
			{
				texImage.mainTexture = tm.Get(key, UIAbilityMenu.TextureGroupId);
				texImage.MakePixelPerfect();
			}
			else
				tm.LoadUncompressed(key, UIAbilityMenu.TextureGroupId, (tex) =>
				{
					texImage.mainTexture = tex;
					texImage.MakePixelPerfect();
				});
		}
		else
		{
			texImage.mainTexture = null;
		}
		labName.text = Localization.Get(UIAbilityMenu.current.GetDatabase().nameKey);
	}
}
