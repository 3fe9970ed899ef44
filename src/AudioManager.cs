using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects (clips named after their SoundType), with the
/// switches and volumes of the settings panel.
/// </summary>
public class AudioManager : ResourceMgr<AudioClip, AudioManager>
{
    private const int SoundGroupId = 1;

    public bool musicOn { get; private set; }
    public bool soundOn { get; private set; }
    public float musicVolume { get; private set; }
    public float soundVolume { get; private set; }
    public SoundType lastSound { get; private set; }

    private AudioSource musicSource;
    private AudioSource soundSource;

    void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        soundSource = gameObject.AddComponent<AudioSource>();
        // The settings panel's saved choices (all on, half volume when nothing was saved, as the
        // panel shows).
        SetMusicSwitch(PlayerPrefs.GetInt("BackGround_Music_Switch", 1) == 1);
        SetSoundSwitch(PlayerPrefs.GetInt("BackGround_Sound_Switch", 1) == 1);
        SetMusicVolume(PlayerPrefs.GetFloat("BackGround_Music", 0.5f));
        SetSoundVolume(PlayerPrefs.GetFloat("BackGround_Sound", 0.5f));
    }

    /// <summary>
    /// Plays the effect once; nothing plays while sound is switched off.
    /// </summary>
    public void PlaySound(SoundType type)
    {
        if (!soundOn)
        {
            return;
        }
        lastSound = type;
        AudioClip clip = LoadNow(type.ToString(), SoundGroupId);
        soundSource.volume = soundVolume;
        soundSource.PlayOneShot(clip, soundVolume);
    }

    /// <summary>
    /// The sound of a button press.
    /// </summary>
    public void ClickPlay(SoundType type)
    {
        PlaySound(type);
    }

    public void SetMusicSwitch(bool on)
    {
        musicOn = on;
        musicSource.mute = !on;
    }

    public void SetSoundSwitch(bool on)
    {
        soundOn = on;
        soundSource.mute = !on;
    }

    public void SetMusicVolume(float v)
    {
        musicVolume = Mathf.Clamp01(v);
        musicSource.volume = musicVolume;
    }

    public void SetSoundVolume(float v)
    {
        soundVolume = Mathf.Clamp01(v);
        soundSource.volume = soundVolume;
    }
}
