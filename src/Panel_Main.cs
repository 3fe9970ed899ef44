using UnityEngine;

/// <summary>
/// The main screen's menu bar: hidden while control is locked; btnShow folds and unfolds it.
/// </summary>
public class Panel_Main : MonoBehaviour
{
    public static Panel_Main Instance { get; private set; }

    public GameObject panelBG;
    public GameObject btnShow;

    void Awake()
    {
        Instance = this;
        UIEventListener.Get(btnShow).onClick = go =>
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
            panelBG.SetActive(!panelBG.activeSelf);
        };
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void ShowUI(bool show)
    {
        gameObject.SetActive(show);
    }
}
