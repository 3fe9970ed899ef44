/*
 * Shows a creature's stats before and after a level-up in an NGUI panel and, when the species
 * changes, plays an evolution animation. After the panel is created, the caller invokes ShowPanel
 * or NewShowPanel; these fill the labels, load the old portrait and store the old and target data.
 * The confirm button compares the database hashId of the two stored records: if they match, it
 * closes the panel, releases textures and runs the callback; if not, it runs PlayEvolution. Clicks
 * on the mask are ignored until the evolution sequence finishes; they then either close the panel
 * or replay one chained evolution.
 */
using UnityEngine;
using System.Collections;

public class Panel_LevelUp : MonoBehaviour
{

    #region UnityEditor

    [SerializeField]
    private GameObject btn_Confirm;

    [SerializeField]
    private UILabel lab_oldHealth;

    [SerializeField]
    private UILabel lab_newHealth;

    [SerializeField]
    private UILabel lab_oldAttack;

    [SerializeField]
    private UILabel lab_newAttack;

    [SerializeField]
    private UILabel lab_old_S_Attack;

    [SerializeField]
    private UILabel lab_new_S_Attack;

    [SerializeField]
    private UILabel lab_oldDefense;

    [SerializeField]
    private UILabel lab_newDefense;

    [SerializeField]
    private UILabel lab_old_S_Defense;

    [SerializeField]
    private UILabel lab_new_S_Defense;

    [SerializeField]
    private UILabel lab_oldSpeed;

    [SerializeField]
    private UILabel lab_newSpeed;

    [SerializeField]
    private UILabel lab_oldLevel;

    [SerializeField]
    private UILabel lab_newLevel;

    [SerializeField]
    private UILabel lab_Tips;

    [SerializeField]
    private UITexture texs;

    [SerializeField]
    private UILabel lab_Name;

    [SerializeField]
    private UILabel lab_Tips2;

    [SerializeField]
    private UILabel lab_Tips3;

    [SerializeField]
    private ParticleSystem bottonEfftct;

    [SerializeField]
    private ParticleSystem levelUpEfftct;

    [SerializeField]
    private ParticleSystem evolution;

    [SerializeField]
    private GameObject mask;

    [SerializeField]
    private GameObject clickContinue;

    [SerializeField]
    private UITexture texs2;

    [SerializeField]
    private UITexture texs3;

    [SerializeField]
    private UILabel levelUpLab;

    [SerializeField]
    private GameObject rayLight;

    [SerializeField]
    private UISprite aperture;

    #endregion

    /// <summary>
    /// Texture group ids: the old portrait loads under the first and the new one under the second,
    /// and Release unloads both groups.
    /// </summary>
    private int oldImageGroupId = 3303;
    private int newImageGroupId = 3305;

    private PokemonData logOldPokeData;
    /// <summary>
    /// In ShowPanel this is the current data; in NewShowPanel it is nextPoke. Its hashId, compared
    /// with the old one, decides whether confirm evolves or closes.
    /// </summary>
    private PokemonData logCurrentPokeData;
    /// <summary>
    /// Gates ClickContinue; it stays false from PlayEvolution until EvolutionSequence calls back.
    /// </summary>
    private bool canclick = false;
    /// <summary>
    /// callBack runs once when the panel closes and is then nulled. again is set only by
    /// NewShowPanel, and ShowPanel checks it to skip the level-up sound.
    /// </summary>
    System.Action callBack = null;
    System.Action again = null;
    /// <summary>
    /// Starting local position of texs2, restored before a chained replay because PlayEvolution
    /// tweens it away.
    /// </summary>
    Vector3 logTexPos;

    /// <summary>
    /// Assigned in Start and cleared in OnDestroy, so it is null before the panel's first frame.
    /// </summary>
    public static Panel_LevelUp Instance
    {
        get;
        private set;
    }

    void Start()
    {
        Instance = this;

        UIEventListener.Get(btn_Confirm).onClick = Click_BtnConfirm;
        UIEventListener.Get(mask).onClick = ClickContinue;

        UnifiedChange.ResetShader(bottonEfftct.transform);
        UnifiedChange.ResetShader(levelUpEfftct.transform);

        // Captured here, before any tween has moved texs2.
        logTexPos = texs2.transform.localPosition;

        bottonEfftct.Play();
        levelUpEfftct.Play();

        aperture.gameObject.SetActive(true);

        // Both loops are endless; Unity stops them only when this object is disabled or destroyed.
        StartCoroutine(ApertureRotate());
        StartCoroutine(RayLightRotate());
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Click_BtnConfirm(GameObject go)
    {
        // Requires ShowPanel or NewShowPanel to have run first, since both stored records are
        // dereferenced.
        if (logOldPokeData.GetDatabase().hashId == logCurrentPokeData.GetDatabase().hashId)
        {
            // The callback is nulled after running so it cannot fire a second time.
            GameUIControl.Instance.DeletePanel(this.gameObject);
            Release();
            if(callBack != null)
                callBack();
            callBack = null;
        }
        else
        {
            // Different hashIds mean the species changed, so the idle effects are hidden before
            // the evolution plays.
            bottonEfftct.gameObject.SetActive(false);
            aperture.gameObject.SetActive(false);

            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.EvolveStr);
            PlayEvolution();
        }
    }

    void ClickContinue(GameObject go)
    {
        // Ignores mask clicks while an evolution is still playing.
        if (!canclick)
            return;

        if (again == null)
        {
            GameUIControl.Instance.DeletePanel(this.gameObject);
            Release();
            if (callBack != null)
                callBack();
            callBack = null;
        }
        
        // A chained evolution resets the portrait that PlayEvolution moved to (0, -125), invokes
        // the chain callback, then replays the sequence.
        if(again != null)
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.EvolveStr);
            texs2.transform.localPosition = logTexPos;
            again();
            PlayEvolution();
        }

        // Cleared after again() has run, so the next click once canclick returns to true takes the
        // close path.
        again = null;
    }

    /// <summary>
    /// Disables continue-clicks, activates the mask as the click target and shows the old portrait
    /// (texs2) tweening to (0, -125) over 0.3 s, with the new one (texs3) hidden. The completion
    /// callback re-enables clicking and shows the continue prompt.
    /// </summary>
    void PlayEvolution()
    {
        levelUpLab.gameObject.SetActive(false);
        canclick = false;
        mask.SetActive(true);
        texs2.gameObject.SetActive(true);
        texs3.gameObject.SetActive(false);
        TweenPosition.Begin(texs2.gameObject, 0.3f, new Vector3(0, -125f, 0));
        StartCoroutine(EvolutionSequence(delegate
        {
            canclick = true;
            clickContinue.SetActive(true);
        }));
    }

    /// <summary>
    /// Polls the particle system every frame until it stops. Elapsed time is summed from deltaTime,
    /// and the end sound plays once when it first reaches 80% of the duration; for a 5 s system
    /// that is at 4 s. Afterwards it sets the label from the old and new names and runs cb.
    /// </summary>
    IEnumerator EvolutionSequence(System.Action cb)
    {
        UnifiedChange.ResetShader(evolution.transform);
        evolution.Play();
        // Runs alongside this loop, so the portrait swap happens partway through the effect.
        StartCoroutine(ChangeIcon());

        bool isPlaySound = false;
        float soundTime = 0;

        while (evolution.isPlaying)
        {
            soundTime += Time.deltaTime;
            if (soundTime >= evolution.duration * 0.8 && !isPlaySound)
            {
                isPlaySound = true;
                ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.EvolveEnd);
            }

            yield return null;
        }

        levelUpLab.text = string.Format(Localization.Get("k6073"), logOldPokeData.GetDatabase().GetName(), logCurrentPokeData.GetDatabase().GetName());
        levelUpLab.gameObject.SetActive(true);
        cb();

    }

    /// <summary>
    /// Requests the new portrait under the second group id. Yielding the texture component pauses
    /// only one frame, so the swap below happens after a fixed 2.5 s regardless of when the load
    /// callback fires.
    /// </summary>
    IEnumerator ChangeIcon()
    {
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(logCurrentPokeData.GetDatabase().image, newImageGroupId, delegate(Texture tex)
        {
            texs3.mainTexture = tex;
            texs3.MakePixelPerfect();
        });
        yield return texs3;
        yield return new WaitForSeconds(2.5f);
        texs2.mainTexture = null;
        texs3.gameObject.SetActive(true);
        // A 512-pixel-wide texture is raised to y = 80; any other width keeps its current
        // position.
        if (texs3.mainTexture.width == 512)
        {
            texs3.transform.localPosition = new Vector3(0, 80, 0);
        }
        texs3.MakePixelPerfect();
    }

    /// <summary>
    /// Both level labels read currentPoke.lv, while oldLv fills only the old-level label. Old stats
    /// come from oldPoke's ability and new stats from a Clone of currentPoke's ability.
    /// </summary>
    public void ShowPanel(PokemonData oldPoke, PokemonData currentPoke, int oldLv, int currentGetExp, System.Action callBack)
    {
        // 旧的等级
        lab_oldLevel.text = oldLv.ToString();
        lab_newLevel.text = currentPoke.lv.ToString();

        lab_Name.text = oldPoke.GetDatabase().GetName();

        PokemonAbility old_ability = oldPoke.GetAbility();
        PokemonAbility current_ability = currentPoke.GetAbility().Clone();
        
        PokemonDataInDB db = currentPoke.GetDatabase();

        // 赋值前
        lab_oldAttack.text = old_ability.GetAbilityParam(Abilities.Attack).ToString();
        lab_oldDefense.text = old_ability.GetAbilityParam(Abilities.Defence).ToString();
        lab_oldHealth.text =old_ability.GetAbilityParam(Abilities.Health).ToString();
        lab_old_S_Attack.text = old_ability.GetAbilityParam(Abilities.SpecificAttack).ToString();
        lab_old_S_Defense.text = old_ability.GetAbilityParam(Abilities.SpecificDefence).ToString();
        lab_oldSpeed.text = old_ability.GetAbilityParam(Abilities.Speed).ToString();

        // 赋值
        lab_newAttack.text = current_ability.GetAbilityParam(Abilities.Attack).ToString();
        lab_newDefense.text = current_ability.GetAbilityParam(Abilities.Defence).ToString();
        lab_newHealth.text = current_ability.GetAbilityParam(Abilities.Health).ToString();
        lab_new_S_Attack.text = current_ability.GetAbilityParam(Abilities.SpecificAttack).ToString();
        lab_new_S_Defense.text = current_ability.GetAbilityParam(Abilities.SpecificDefence).ToString();
        lab_newSpeed.text = current_ability.GetAbilityParam(Abilities.Speed).ToString();
        
        // 进化贴图
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(oldPoke.GetDatabase().image, oldImageGroupId, delegate(Texture loadTex)
        {
            texs.mainTexture = loadTex;
            texs.MakePixelPerfect();
            texs2.mainTexture = loadTex;
            texs2.MakePixelPerfect();
        });

        // Stored for Click_BtnConfirm; because ShowPanel stores currentPoke as the target, confirm
        // evolves only when oldPoke and currentPoke have different hashIds.
        logOldPokeData = oldPoke;
        logCurrentPokeData = currentPoke;

        // If evolveId resolves to a database entry, the tip shows its evolve level and name via
        // k8291; otherwise the fixed k8293 text is used.
        if (PokemonMgr.Instance.GetPokemonDataInDB(db.evolveId) != null)
        {
            lab_Tips.text = string.Format(Localization.Get("k8291"), db.evolveLevel, PokemonMgr.Instance.GetPokemonDataInDB(db.evolveId).GetName());
        }
        else
        {
            lab_Tips.text = Localization.Get("k8293");
        }

        // The sound is skipped when a chain action is pending, which only NewShowPanel can leave
        // set.
        if (again == null)
            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.UpGrade);

        lab_Tips2.text = currentGetExp.ToString();
        lab_Tips3.text = currentPoke.lv.ToString();

        this.callBack = callBack;
    }

    /// <summary>
    /// Fills the labels from currentPoke exactly as ShowPanel does, but makes nextPoke the
    /// evolution target and stores again for ClickContinue to chain. It always plays the level-up
    /// sound.
    /// </summary>
    public void NewShowPanel(PokemonData oldPoke, PokemonData currentPoke, PokemonData nextPoke,int oldLv, int currentGetExp, System.Action callBack, System.Action again)
    {
        // 旧的等级
        lab_oldLevel.text = oldLv.ToString();
        lab_newLevel.text = currentPoke.lv.ToString();

        lab_Name.text = oldPoke.GetDatabase().GetName();

        PokemonAbility old_ability = oldPoke.GetAbility();
        PokemonAbility current_ability = currentPoke.GetAbility().Clone();
        
        PokemonDataInDB db = currentPoke.GetDatabase();

        // 赋值前
        lab_oldAttack.text = old_ability.GetAbilityParam(Abilities.Attack).ToString();
        lab_oldDefense.text = old_ability.GetAbilityParam(Abilities.Defence).ToString();
        lab_oldHealth.text =old_ability.GetAbilityParam(Abilities.Health).ToString();
        lab_old_S_Attack.text = old_ability.GetAbilityParam(Abilities.SpecificAttack).ToString();
        lab_old_S_Defense.text = old_ability.GetAbilityParam(Abilities.SpecificDefence).ToString();
        lab_oldSpeed.text = old_ability.GetAbilityParam(Abilities.Speed).ToString();

        // 赋值
        lab_newAttack.text = current_ability.GetAbilityParam(Abilities.Attack).ToString();
        lab_newDefense.text = current_ability.GetAbilityParam(Abilities.Defence).ToString();
        lab_newHealth.text = current_ability.GetAbilityParam(Abilities.Health).ToString();
        lab_new_S_Attack.text = current_ability.GetAbilityParam(Abilities.SpecificAttack).ToString();
        lab_new_S_Defense.text = current_ability.GetAbilityParam(Abilities.SpecificDefence).ToString();
        lab_newSpeed.text = current_ability.GetAbilityParam(Abilities.Speed).ToString();
        
        // 进化贴图
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(oldPoke.GetDatabase().image, oldImageGroupId, delegate(Texture loadTex)
        {
            texs.mainTexture = loadTex;
            texs.MakePixelPerfect();
            texs2.mainTexture = loadTex;
            texs2.MakePixelPerfect();
        });

        logOldPokeData = oldPoke;
        // The evolution compares oldPoke with nextPoke, not with the creature whose stats are
        // shown.
        logCurrentPokeData = nextPoke;

        if (PokemonMgr.Instance.GetPokemonDataInDB(db.evolveId) != null)
        {
            lab_Tips.text = string.Format(Localization.Get("k8291"), db.evolveLevel, PokemonMgr.Instance.GetPokemonDataInDB(db.evolveId).GetName());
        }
        else
        {
            lab_Tips.text = Localization.Get("k8293");
        }

        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.UpGrade);

        lab_Tips2.text = currentGetExp.ToString();
        lab_Tips3.text = currentPoke.lv.ToString();

        this.callBack = callBack;
        this.again = again;
    }

    /// <summary>
    /// Turns 3 degrees every 0.1 s or more, which is at most 30 degrees per second and a full turn
    /// in about 12 s.
    /// </summary>
    IEnumerator RayLightRotate()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.1f);
            rayLight.transform.Rotate(Vector3.forward * 3);
        }
        

    }

    /// <summary>
    /// Turns 2 degrees every 0.1 s or more, slower than the ray light, at about 18 s per turn.
    /// </summary>
    IEnumerator ApertureRotate()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            aperture.transform.Rotate(Vector3.forward * 2);
        }
    }


    /// <summary>
    /// Runs on both close paths, after DeletePanel and before the callback. It unloads both texture
    /// groups, clears the three textures that referenced them, then forces a garbage collection.
    /// </summary>
    void Release()
    {
        // 资源释放
        ResourceMgr<Texture, TextureManager>.Instance.UnLoad(oldImageGroupId);
        ResourceMgr<Texture, TextureManager>.Instance.UnLoad(newImageGroupId);

        texs.mainTexture = null;
        texs2.mainTexture = null;
        texs3.mainTexture = null;

        System.GC.Collect();
    }

}
