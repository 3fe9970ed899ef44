using System;
using UnityEngine;

/// <summary>
/// The creature tip (panel Panel_GetCeleMonsterData): shows a creature the player caught or got,
/// under its heading, noting when it went to storage; closing it calls back.
/// </summary>
public class UICapturedTip : MonoBehaviour
{
    public UILabel labTitle;
    public UILabel labName;
    public UILabel labLevel;
    public GameObject storeTip;
    public GameObject btnClose;

    public PokemonData pokemon { get; private set; }

    Action closeCB;

    void Awake()
    {
        UIEventListener.Get(btnClose).onClick = go => Close();
    }

    /// <summary>Shows pkm under title; bStore notes that it was sent to storage.</summary>
    public void Open(CapturedTitle title, PokemonData pkm, Action fl, bool bStore)
    {
        pokemon = pkm;
        closeCB = fl;
        labTitle.text = Localization.Get(title.ToString());
        labName.text = pkm.GetName();
        labLevel.text = "Lv." + pkm.lv;
        storeTip.SetActive(bStore);
    }

    public void Close()
    {
        Action cb = closeCB;
        closeCB = null;
        GameUIControl.Instance.DeletePanel(gameObject);
        if (cb != null)
            cb();
    }
}
