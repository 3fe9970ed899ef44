/*
 * Runs a five-floor temple mini-game whose current floor is saved in the player data. Show opens
 * it and blocks other control. Once the temple counts as passed, floors are changed directly
 * through centre or left/right choices. Otherwise the player taps a magic cube, which after a
 * short animation reveals a grid of cubes; opening a cube reveals an up or down exit at fixed
 * positions per floor, or else, at random, a monster battle or a gift. Changing floor, backing out
 * and passing all end in Close, which saves the floor and pass flag, deletes the panel and calls
 * the finish callback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 风之神殿玩法
/// </summary>
public class Panel_WindCityPlay : MonoBehaviour
{
    /// <summary>
    /// just type
    /// </summary>
    public enum TypePlay
    {
        /// <summary>
        /// This is the default value of currentType; SetCubeType always replaces it with one of the
        /// other four, and OperateByType does nothing for it.
        /// </summary>
        None,
        /// <summary>
        /// 通往上一层
        /// </summary>
        Up,
        /// <summary>
        /// 通往下一层
        /// </summary>
        Down,
        /// <summary>
        /// 怪物
        /// </summary>
        Monster,
        /// <summary>
        /// 宝箱
        /// </summary>
        Gift,
    }

    [SerializeField]
    private GameObject btn_Rule;
    [SerializeField]
    private GameObject btn_Back;
    [SerializeField]
    private UILabel lab_CountFloor;
    [SerializeField]
    private GameObject btn_ruleConfirm;
    [SerializeField]
    private GameObject panel_Rule;
    [SerializeField]
    private GameObject alreadySel;
    [SerializeField]
    private GameObject play_Panel;
    [SerializeField]
    private GameObject magic_Panel;
    /// <summary>
    /// These are the clickable cubes of the grid. iconList holds their icon sprites at the same
    /// indices, and a cube's 1-based position in this list is what PlayInWhatFloor compares with up
    /// and down.
    /// </summary>
    [SerializeField]
    private List<GameObject> selectList = new List<GameObject>();
    [SerializeField]
    private GameObject showTipsClick;
    [SerializeField]
    private GameObject selectLeft;
    [SerializeField]
    private GameObject selectRight;
    [SerializeField]
    private GameObject selectCenter;
    [SerializeField]
    private UISprite centerIcon;
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private GameObject tips_panel2;
    [SerializeField]
    private UILabel lab_content2;
    [SerializeField]
    private GameObject btn_confirm2;
    [SerializeField]
    private GameObject btn_Cancel2;
    [SerializeField]
    private GameObject btn_Centre2;

    [SerializeField]
    private List<UISprite> iconList = new List<UISprite>();

    /// <summary>
    /// Cubes opened since the grid was last reset; ClickCube ignores taps on them.
    /// </summary>
    private List<GameObject> alreadyClickList = new List<GameObject>();

    /// <summary>
    /// Game floor from 1 to 5, loaded from currData and saved back to it.
    /// </summary>
    private int currentFloor = 1;
    /// <summary>
    /// 1-based cube positions holding this floor's up and down exits, set by PlayInWhatFloor.
    /// </summary>
    private int up;
    private int down;
    /// <summary>
    /// True while a cube's outcome coroutine runs; ClickCube then plays the refusal sound and
    /// ignores the tap.
    /// </summary>
    private bool notDoubleClick;
    private GameData currData;
    private TypePlay currentType;

    private string strfight_icon = "wind-city (17)";
    private string strUp_icon = "wind-city (19)";
    private string strDown_icon = "wind-city (14)";
    private string strUnopened_icon = "wind-city (5)";
    private string strbg_up = "wind-city (26)";
    private string strbg_down = "wind-city (25)";
    private string strbg_fight = "wind-city (18)";
    private string strbg_unopened = "wind-city (21)";
    private string strcenter_upbg = "wind-city (20)";
    private string strcenter_downbg = "wind-city (16)";
    private string strExp_Award = "wind-city (27)";
    private string strGold_Award = "wind-city (28)";


    /// <summary>
    /// Set by Show and called at most once by Close, then cleared.
    /// </summary>
    public System.Action onFinished;
    public System.Action onFighting;

    private UISpriteAnimation spAni;

    /// <summary>
    /// The cube most recently opened; SetCubeType and OperateGift change its sprites.
    /// </summary>
    GameObject currentClick;
    bool isPassWindCity;
    private AudioManager am;

    //创建单例
    public static Panel_WindCityPlay Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Restores root, which OperateMonster hides while a battle runs.
    /// </summary>
    void OnEnable()
    {
        root.SetActive(true);
    }

    void Awake()
    {
        Instance = this;
        am = ResourceMgr< AudioClip,AudioManager>.Instance;
        spAni = magic_Panel.GetComponent<UISpriteAnimation>();
        currData = DataManager.I.currData;

        UIEventListener.Get(btn_Rule).onClick = ClickRule;
        UIEventListener.Get(btn_ruleConfirm).onClick = ClickRuleConfirm;
        UIEventListener.Get(magic_Panel).onClick = ClickMagicCube;
        UIEventListener.Get(btn_Back).onClick = ClickBack;
        UIEventListener.Get(selectLeft).onClick = ClickSelectLeft;
        UIEventListener.Get(selectRight).onClick = ClickSelectRight;
        UIEventListener.Get(selectCenter).onClick = ClickSelectCenter;
        UIEventListener.Get(btn_Cancel2).onClick = Click_BtnCancel2;
        UIEventListener.Get(btn_Centre2).onClick = Click_BtnCentre2;
        UIEventListener.Get(btn_confirm2).onClick = Click_BtnConfirm2;

        // The pass state is read from player data only here; after that, only this panel's own
        // copy changes.
        isPassWindCity = DataManager.I.currData.IsPassWindCity();

        // The panel starts hidden until Show activates it.
        gameObject.SetActive(false);
        currentFloor = DataManager.I.currData.currentFloor_windCity;
        // A stored floor of zero or less is treated as floor 1.
        if (currentFloor <= 0)
        {
            currentFloor = 1;
        }
        lab_CountFloor.text = currentFloor.ToString();
    }

    void Start()
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            UIEventListener.Get(selectList[i]).onClick = ClickCube;
        }
    }

    void Click_BtnConfirm2(GameObject go)
    {
        tips_panel2.SetActive(false);
        Close();
    }

    void Click_BtnCancel2(GameObject go)
    {
        tips_panel2.SetActive(false);
    }

    void Click_BtnCentre2(GameObject go)
    {
        tips_panel2.SetActive(false);
    }

    /// <summary>
    /// show me!
    /// </summary>
    public void Show(System.Action callBack)
    {
        gameObject.SetActive(true);
        GameUIControl.Instance.NotAllowControl();
        onFinished = callBack;
        // On a passed temple the magic cube is skipped and choices are offered at once: the centre
        // one on floors 1 and 5, left and right on floors 2 to 4.
        if (isPassWindCity)
        {
            magic_Panel.SetActive(false);
            lab_CountFloor.text = currentFloor.ToString();
            if (currentFloor <= 1)
            {
                alreadySel.SetActive(false);
                selectCenter.SetActive(true);
            }
            else if (currentFloor <= 4)
            {
                alreadySel.SetActive(false);
                selectLeft.SetActive(true);
                selectRight.SetActive(true);
            }
            else if (currentFloor == 5)
            {
                alreadySel.SetActive(false);
                selectCenter.SetActive(true);
            }
        }
    }

    void ClickMagicCube(GameObject go)
    {
        // On floor 5 the cube marks the temple passed and closes without opening the grid.
        if (currentFloor == 5)
        {
            isPassWindCity = true;
            Close();
            return;
        }
        spAni.enabled = true;
        StartCoroutine(ShowWait());
    }

    /// <summary>
    /// Runs only once despite the loop: after 1.5 s it stops the animation, resets the cube sprite
    /// and swaps the cube and the tip for the grid.
    /// </summary>
    IEnumerator ShowWait()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.5f);
            spAni.enabled = false;
            magic_Panel.GetComponent<UISprite>().spriteName = "m1";
            magic_Panel.SetActive(false);
            showTipsClick.SetActive(false);
            play_Panel.SetActive(true);
            break;
        }
    }

    void ClickRule(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        panel_Rule.SetActive(true);
    }

    void ClickRuleConfirm(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        panel_Rule.SetActive(false);
    }

    void ClickBack(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        Close();
    }

    void Close()
    {
        // The pass flag is only ever written as true here, never cleared, and reaching floor 5 by
        // any route sets it.
        DataManager.I.currData.currentFloor_windCity = currentFloor;
        if (currentFloor == 5)
        {
            isPassWindCity = true;
        }
        if (isPassWindCity)
        {
            DataManager.I.currData.isPassWindCity = isPassWindCity;
        }
        gameObject.SetActive(false);
        GameUIControl.Instance.DeletePanel(gameObject);
        // Clearing the callback after the call keeps a second Close from calling it again.
        if (onFinished != null)
        {
            onFinished();
            onFinished = null;
        }
    }

    void OnDestroy()
    {
        // Undoes the NotAllowControl call made in Show.
        GameUIControl.Instance.AllowControl();
        Instance = null;
    }

    void ClickCube(GameObject go)
    {
        if (notDoubleClick)
        {
            am.ClickPlay(SoundType.UnClick);
            return;
        }
        // Cubes that are already open are ignored without a sound.
        if (!IsClickCube(go))
        {
            am.ClickPlay(SoundType.Click);
            currentClick = go;
            alreadyClickList.Add(go);

            PlayInWhatFloor(currentFloor);
        }
    }

    /// <summary>
    /// 选择左边的方块
    /// </summary>
    void ClickSelectLeft(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        StartCoroutine(OperateFloorByChoice(1));
    }

    /// <summary>
    /// 选择右边的方块
    /// </summary>
    void ClickSelectRight(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        StartCoroutine(OperateFloorByChoice(-1));
    }

    void ClickSelectCenter(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        // The centre choice goes up from floor 1 and down from floor 5; on other floors it does
        // nothing.
        if (currentFloor == 1)
        {
            //第一层
            StartCoroutine(OperateFloorByChoice(1));
        }
        else if (currentFloor == 5)
        {
            //第五层
            StartCoroutine(OperateFloorByChoice(-1));
        }
    }

    /// <summary>
    /// The choices are hidden for the 2 s wait so they cannot be pressed twice. The floor then
    /// changes and the panel closes, saving the new floor. Reaching floor 5 delays the close by
    /// another 0.8 s; reaching floor 1 shows a tip instead, whose confirm closes the panel.
    /// </summary>
    IEnumerator OperateFloorByChoice(int step)
    {
        alreadySel.SetActive(true);
        selectLeft.SetActive(false);
        selectRight.SetActive(false);
        selectCenter.SetActive(false);
        yield return new WaitForSeconds(2.0f);

        currentFloor += step;
        lab_CountFloor.text = currentFloor.ToString();


        // Left adds one and right subtracts one, so choosing right on floor 2 gives floor 1 and
        // choosing left on floor 4 gives floor 5. On floors 2 to 4 the choices reappear only
        // briefly, since Close follows at once.
        if (currentFloor <= 1)
        {
            alreadySel.SetActive(false);
            selectCenter.SetActive(true);
        }
        else if (currentFloor <= 4)
        {
            alreadySel.SetActive(false);
            selectLeft.SetActive(true);
            selectRight.SetActive(true);
        }
        else if (currentFloor == 5)
        {
            alreadySel.SetActive(false);
        }

        if (currentFloor == 1)
        {
            lab_content2.text = Localization.Get("k8246");
            tips_panel2.SetActive(true);
            btn_confirm2.SetActive(true);
            btn_Cancel2.SetActive(true);
            btn_Centre2.SetActive(false);
            yield break;
        }
        else if (currentFloor == 5)
        {
            yield return new WaitForSeconds(0.8f);
        }
        Close();
    }

    void PlayInWhatFloor(int floor)
    {
        // Floors 1 to 4 place the exits at fixed 1-based positions: floor 1 has up at 1 and a down
        // that no position can match, floor 2 has up 3 and down 5, floor 3 has up 5 and down 7,
        // and floor 4 has up 7 and down 9. Other floors keep the previous values. For example, on
        // floor 3 opening the fifth cube (index 4) gives position 5, an up exit.
        if (floor == 1)
        {
            up = 1;
            down = -1;
        }
        else if (floor == 2)
        {
            up = 3;
            down = 5;
        }
        else if (floor == 3)
        {
            up = 5;
            down = 7;
        }
        else if (floor == 4)
        {
            up = 7;
            down = 9;
        }
        // Adding one to IndexOf turns the list index into the 1-based position compared with up
        // and down.
        SetCubeType(selectList.IndexOf(currentClick) + 1);
        OperateByType();
        this.gameObject.SetActive(true);
    }

    bool IsClickCube(GameObject go)
    {
        if (alreadyClickList.Count == 0)
        {
            return false;
        }
        return alreadyClickList.Contains(go);
    }

    void SetCubeType(int position)
    {
        if (position == up)
        {
            //上去
            currentType = TypePlay.Up;
            currentClick.GetComponent<UISprite>().spriteName = strbg_up;
            iconList[selectList.IndexOf(currentClick)].spriteName = strUp_icon;
        }
        else if (position == down)
        {
            //下去
            currentType = TypePlay.Down;
            currentClick.GetComponent<UISprite>().spriteName = strbg_down;
            iconList[selectList.IndexOf(currentClick)].spriteName = strDown_icon;
        }
        else
        {
            // Range with integer bounds excludes the upper bound, so n is 0 or 1 with even odds,
            // giving a monster or a gift. The gift's sprite is set later by OperateGift.
            int n = UnityEngine.Random.Range(0, 2);
            if (n == 0)
            {
                //怪物
                currentClick.GetComponent<UISprite>().spriteName = strbg_fight;
                iconList[selectList.IndexOf(currentClick)].spriteName = strfight_icon;
                currentType = TypePlay.Monster;
            }
            else
            {
                //礼物
                currentType = TypePlay.Gift;
            }
        }
    }

    void OperateByType()
    {
        switch (currentType)
        {
            // Exits ask for confirmation first, and the floor changes only if the player confirms.
            case TypePlay.Down:
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5033"), () =>
                    {
                        StartCoroutine(OperateFloor(-1));
                    });
                    break;
                }
            case TypePlay.Gift:
                {
                    // These coroutines are started by name, so renaming OperateGift or
                    // OperateMonster breaks the lookup at run time without a compile error.
                    StartCoroutine("OperateGift");
                    break;
                }
            case TypePlay.Monster:
                {
                    StartCoroutine("OperateMonster");
                    break;
                }
            case TypePlay.Up:
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5034"), () =>
                    {
                        StartCoroutine(OperateFloor(1));
                    });
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Locks the grid and shows the chosen exit in the centre for 3 s. It then applies the floor
    /// change, resets every cube to its unopened look and clears the opened list before closing;
    /// iconList must be at least as long as selectList.
    /// </summary>
    IEnumerator OperateFloor(int floorsCount)
    {
        notDoubleClick = true;
        yield return new WaitForSeconds(0.4f);
        play_Panel.SetActive(false);
        selectCenter.SetActive(true);
        if (floorsCount == 1)
        {
            selectCenter.GetComponent<UISprite>().spriteName = strcenter_upbg;
            centerIcon.spriteName = strUp_icon;
        }
        else if (floorsCount == -1)
        {
            selectCenter.GetComponent<UISprite>().spriteName = strcenter_downbg;
            centerIcon.spriteName = strDown_icon;
        }
        yield return new WaitForSeconds(3.0f);
        currentFloor += floorsCount;
        lab_CountFloor.text = currentFloor.ToString();
        alreadySel.SetActive(false);
        magic_Panel.SetActive(false);
        showTipsClick.SetActive(false);

        for (int i = 0; i < selectList.Count; i++)
        {
            selectList[i].GetComponent<UISprite>().spriteName = strbg_unopened;
            iconList[i].spriteName = strUnopened_icon;
        }
        alreadyClickList.Clear();
        notDoubleClick = false;

        yield return null;

        Close();
    }

    /// <summary>
    /// After 1 s, if a battle can start, hides the panel and fights an AI built from the level
    /// WindLevelInfo gives for this floor; the battle's result callback restores the panel. The
    /// lock is released one frame after the start request, not when the battle ends. If no battle
    /// can start, nothing else happens and the cube stays counted as opened.
    /// </summary>
    IEnumerator OperateMonster()
    {
        notDoubleClick = true;
        yield return new WaitForSeconds(1f);
        if (BattleMgr.CanStartBattle())
        {
            root.gameObject.SetActive(false);
            play_Panel.SetActive(false);

            BattleMgr mgr = MonoSingleton<BattleMgr>.Instance;
            mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
            mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int>() { MonoSingleton<WindLevelInfo>.Instance.GetLevel(currentFloor) }, false, false));

            mgr.StartBattle(BattleMode.FieldMonster, FightSceneType.Wind, (brs =>
            {
                StartCoroutine(ShowPanel());
            }));
        }
        yield return null;
        notDoubleClick = false;
    }

    IEnumerator ShowPanel()
    {
        root.SetActive(true);
        play_Panel.SetActive(true);
        yield return null;
    }

    IEnumerator OperateGift()
    {
        notDoubleClick = true;
        // RandomNum(1, 4) yields 1, 2 or 3. A 1 (one chance in three) gives 50 gold, while 2 or 3
        // give 100 exp2; both outcomes reuse the fight background with an award icon.
        int giftNum = RandomNum(1, 4);
        yield return new WaitForSeconds(0.2f);
        switch (giftNum)
        {
            case 1:
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5035"), null);
                DataManager.I.currData.ChangeGold(50);
                currentClick.GetComponent<UISprite>().spriteName = strbg_fight;
                iconList[selectList.IndexOf(currentClick)].spriteName = strGold_Award;
                break;
            case 2:
            case 3:
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5036"), null);
                currData.exp2 += 100;
                currentClick.GetComponent<UISprite>().spriteName = strbg_fight;
                iconList[selectList.IndexOf(currentClick)].spriteName = strExp_Award;
                break;
        }
        // The reward sound plays 0.4 s after the message, and only then are taps allowed again.
        yield return new WaitForSeconds(0.4f);
        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.GameRewarded);
        notDoubleClick = false;
    }

    /// <summary>
    /// The upper bound is excluded, as with Random.Range on integers.
    /// </summary>
    int RandomNum(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
