/*
 * Runs the audio and control settings panel: volume sliders for music and sounds, on/off toggles
 * for each, and a toggle for the cross-key control mode. Start loads saved values from
 * PlayerPrefs, wires the handlers and prepares a short pop-in scale tween for each check mark.
 * Slider moves and toggles take effect at once through the audio manager or Panel_Control. The
 * values are written to PlayerPrefs only when the return button is pressed, after which the panel
 * deletes itself. GetIsOldOperate reads the saved control mode without needing an instance.
 */
using UnityEngine;

public class Panel_SystemSetting : MonoBehaviour {
    [SerializeField]
    private GameObject btn_Music;
    [SerializeField]
    private GameObject btn_Sound;
    [SerializeField]
    private GameObject btn_Operate;
    [SerializeField]
    private GameObject sp_Operate;
    [SerializeField]
    private GameObject sp_Confirm_M;
    [SerializeField]
    private GameObject sp_Confirm_S;
    [SerializeField]
    private GameObject btn_Return;
    [SerializeField]
    private UISlider slider_Music;
    [SerializeField]
    private UISlider slider_Sound;

    private TweenScale scale_M;
    private TweenScale scale_S;
    private TweenScale scale_Operate;
    
    /// <summary>
    /// Each check-mark tween grows its sprite from nothing to full size.
    /// </summary>
    private Vector3 hiddenScale = new Vector3(0f, 0f, 0f);
    private Vector3 shownScale = new Vector3(1f, 1f, 1f);
       
    /// <summary>
    /// These toggle states are used when no saved value exists; true means on, and isOperation is
    /// the value passed to UseCrossKey.
    /// </summary>
    private bool isConfirmMusic = true;
    private bool isConfirmSound = true;
    private bool isOperation = true;

    //创建单例
    public static Panel_SystemSetting Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Use this for initialization
    void Start()
    {
        // Loading comes first so that the SetActive calls at the end of Start show the check marks
        // for the saved states.
        InitializationSetting();

        UIEventListener.Get(btn_Music).onClick = ClickBtn_Music;
        UIEventListener.Get(btn_Sound).onClick = ClickBtn_Sound;
        UIEventListener.Get(btn_Return).onClick = ClickBtn_Return;
        UIEventListener.Get(btn_Operate).onClick = ClickBtn_Operate;
        EventDelegate.Set(slider_Music.onChange, OnSliderChangeForMusic);
        EventDelegate.Set(slider_Sound.onChange, OnSliderChangForSound);

        // Begin starts a 0.05 s tween at once; disabling it right away keeps it from playing until
        // a toggle replays it.
        scale_M = UITweener.Begin<TweenScale>(sp_Confirm_M, 0.05f);
        scale_M.from = hiddenScale;
        scale_M.to = shownScale;
        scale_M.enabled = false;

        scale_S = UITweener.Begin<TweenScale>(sp_Confirm_S, 0.05f);
        scale_S.from = hiddenScale;
        scale_S.to = shownScale;
        scale_S.enabled = false;

        scale_Operate = UITweener.Begin<TweenScale>(sp_Operate, 0.05f);
        scale_Operate.from = hiddenScale;
        scale_Operate.to = shownScale;
        scale_Operate.enabled = false;

        sp_Confirm_M.SetActive(isConfirmMusic);
        sp_Confirm_S.SetActive(isConfirmSound);
        sp_Operate.SetActive(isOperation);       
    }

    public void OnSliderChangeForMusic()
    {
        // Volume changes are skipped while no audio manager exists.
        if (ResourceMgr<AudioClip, AudioManager>.Instance != null)
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.SetMusicVolume(slider_Music.value);
        }
    }

    public void OnSliderChangForSound()
    {
        if (ResourceMgr<AudioClip, AudioManager>.Instance != null)
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.SetSoundVolume(slider_Sound.value);
        }
    }
    
    void ClickBtn_Return(GameObject go)
    {
        // Volumes, switch states (stored as 1 or 0) and the control mode are saved only here.
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        PlayerPrefs.SetFloat("BackGround_Music", slider_Music.value);
        PlayerPrefs.SetFloat("BackGround_Sound", slider_Sound.value);
        PlayerPrefs.SetInt("BackGround_Sound_Switch", isConfirmSound ? 1 : 0);
        PlayerPrefs.SetInt("BackGround_Music_Switch", isConfirmMusic ? 1 : 0);
        PlayerPrefs.SetInt("oldOperation", isOperation ? 1 : 0);

        GameUIControl.Instance.DeletePanel(this.gameObject);
    }

    void ClickBtn_Operate(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // Flips the flag, then replays the pop-in from zero scale; when the flag turns off, the
        // mark is simply deactivated.
        isOperation = isOperation ? false : true;

        scale_Operate.ResetToBeginning();
        scale_Operate.PlayForward();
        sp_Operate.SetActive(isOperation);

        Panel_Control.Instance.UseCrossKey(isOperation);
    }

    void ClickBtn_Music(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        isConfirmMusic = isConfirmMusic ? false : true;

        scale_M.ResetToBeginning();
        scale_M.PlayForward();
        sp_Confirm_M.SetActive(isConfirmMusic);

        ResourceMgr<AudioClip, AudioManager>.Instance.SetMusicSwitch(isConfirmMusic);
    }

    void ClickBtn_Sound(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        isConfirmSound = isConfirmSound ? false : true;

        scale_S.ResetToBeginning();
        scale_S.PlayForward();
        sp_Confirm_S.SetActive(isConfirmSound);

        ResourceMgr<AudioClip, AudioManager>.Instance.SetSoundSwitch(isConfirmSound);
    }

    /// <summary>
    /// Missing volume keys fall back to 0.5, and missing switch keys leave the field defaults (on).
    /// The control mode defaults to true, and in both branches Panel_Control, when present, is told
    /// the mode at once. The loaded audio switches here only decide which check marks are shown.
    /// </summary>
    void InitializationSetting()
    {
        if (PlayerPrefs.HasKey("BackGround_Music"))
        {
            slider_Music.value = PlayerPrefs.GetFloat("BackGround_Music");
        }
        else
        {
            slider_Music.value = 0.5f;
        }
        if (PlayerPrefs.HasKey("BackGround_Sound"))
        {
            slider_Sound.value = PlayerPrefs.GetFloat("BackGround_Sound");
        }
        else
        {
            slider_Sound.value = 0.5f;
        }
        if (PlayerPrefs.HasKey("BackGround_Sound_Switch"))
        {
            isConfirmSound = PlayerPrefs.GetInt("BackGround_Sound_Switch") == 1;
        }
        if (PlayerPrefs.HasKey("BackGround_Music_Switch"))
        {
            isConfirmMusic = PlayerPrefs.GetInt("BackGround_Music_Switch") == 1;
        }
        if (PlayerPrefs.HasKey("oldOperation"))
        {
            isOperation = PlayerPrefs.GetInt("oldOperation") == 1;
            if (Panel_Control.Instance != null)
            {
                Panel_Control.Instance.UseCrossKey(isOperation);
            }
        }
        else
        {
            isOperation = true;
            if (Panel_Control.Instance != null)
            {
                Panel_Control.Instance.UseCrossKey(isOperation);
            }
        }
    }

    /// <summary>
    /// Uses the same key and the same default (true) as InitializationSetting, so callers agree
    /// with the panel even before it has been opened.
    /// </summary>
    public static bool GetIsOldOperate()
    {
        if (PlayerPrefs.HasKey("oldOperation"))
        {
            return PlayerPrefs.GetInt("oldOperation") == 1;
        }
        return true;
    }
}
