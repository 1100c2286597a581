/*
 * Plays background music on the required AudioSource, cross-fading between tracks through two
 * flags that Update advances each frame. A fade-out lowers the volume to 0.1, then switches to
 * _nextMusic and starts a fade-in up to the player's music volume. State changes queue the title
 * or shop track, run preparation starts the first road theme's track at once, and theme changes
 * queue that theme's track. Pitch rises with player speed in one of three modes, and uiAudio is a
 * second source for one-shot interface sounds.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class AudioController : MonoBehaviour
{

    public bool setPitchContinuously = false;
    public bool setPitchProgressively = false;
    public bool setPitchPerStage = false;

    public bool SetPitchContinuously
    {
        get{ return setPitchContinuously; }
        set{ setPitchContinuously = value;}
    }

    public bool SetPitchProgressively
    {
        get{ return setPitchProgressively; }
        set{ setPitchProgressively = value;}
    }

    public bool SetPitchPerStage
    {
        get{ return setPitchPerStage; }
        set{ setPitchPerStage = value;}
    }

    public float maxPitchChangePerProgress = 0.2f;
    public float maxPitch = 1.5f;

    public float MaxPitch
    {
        get{ return maxPitch; }
        set{ maxPitch = value;}
    }

    public float pitchLerp = 25f;

    public float PitchLerp
    {
        get{ return pitchLerp; }
        set{ pitchLerp = value;}
    }

    /// <summary>
    /// Pitch that Update eases toward; 1 is normal speed.
    /// </summary>
    private float goalPitch = 1f;

    /// <summary>
    /// Fraction of the current clip played at its current pitch, used by the progressive mode to
    /// act once per loop.
    /// </summary>
    private float progress = 0f;
    private bool _isFadingOutMusic = false;
    private bool _isFadingInMusic = false;
    private int _nextThemeMusicIndex = 0;
    private string _nextMusic;

    private static AudioController _instance;

    public AudioSource uiAudio = null;

    public string titleMusic = string.Empty;

    public float menuMusicLerp = 3f;
    public float gameMusicLerp = 1f;
    /// <summary>
    /// Fade speed in use, switched between menuMusicLerp and gameMusicLerp depending on state.
    /// </summary>
    private float _musicLerp = 1f;

    public string charShopMusic;

    void Awake()
    {
        _instance = this;
        GameController.OnPrepareRun += onPrepareRun;
        RoadController.OnThemeChangeCompleted += onThemeChangeCompleted;
        GameController.OnGameFinishedDistance += onGameFinishedDistance;
        GameController.OnGameStateChanged += onGameStateChanged;
        // Added at run time so UI sounds never interrupt the music source.
        uiAudio = gameObject.AddComponent<AudioSource>();
    }

    void OnDestroy()
    {
        GameController.OnPrepareRun -= onPrepareRun;
        RoadController.OnThemeChangeCompleted -= onThemeChangeCompleted;
        GameController.OnGameFinishedDistance -= onGameFinishedDistance;
        GameController.OnGameStateChanged -= onGameStateChanged;
    }

    // Use this for initialization
    void Start()
    {
        audio.volume = PlayerData.settingsMusicVolume;
        audio.clip = AudioContainer.getMusic(titleMusic);
        audio.Play();
    }
	
    // Update is called once per frame
    void Update()
    {
        // Fade-out runs before fade-in, so a fade-in starts on the same frame the track switches.
        fadeOutMusic();
        fadeInMusic();
        if (setPitchContinuously && GameController.GetInstance().currentGameState == GameController.gameState.playing)
        {
            // Maps speed linearly onto pitch: with start speed 10, max 30 and maxPitch 1.5, speed
            // 20 gives 1 + 0.5 × (1 − 10/20) = 1.25; speed 10 gives 1 and speed 30 gives 1.5.
            goalPitch = 1 + (maxPitch - 1) * (1 - (GlobalSettings.GetInstance().playerSpeedMax - GameController.GetInstance().playerController.playerSpeed)
            / (GlobalSettings.GetInstance().playerSpeedMax - GlobalSettings.GetInstance().playerSpeedStart));
        }
        else if (setPitchProgressively && audio.isPlaying)
        {
            // Clip length divided by pitch is its real playing time, so progress reaches 1 once
            // per full loop.
            progress += Time.deltaTime / (audio.clip.length / audio.pitch);
            if (progress > 1)
            {
                progress--;
                if (GameController.GetInstance().currentGameState == GameController.gameState.playing)
                {
                    goalPitch = 1 + (maxPitch - 1) * (1 - (GlobalSettings.GetInstance().playerSpeedMax - GameController.GetInstance().playerController.playerSpeed)
                                                      / (GlobalSettings.GetInstance().playerSpeedMax - GlobalSettings.GetInstance().playerSpeedStart));
                    // Each loop raises the target by at most maxPitchChangePerProgress above the
                    // current pitch and never goes below 1.
                    goalPitch = Mathf.Clamp(goalPitch, 1, audio.pitch + maxPitchChangePerProgress);
                } 
            }
        }
        if (audio.pitch != goalPitch && audio.isPlaying)
        {
            // The factor is small: at 60 frames per second with pitchLerp 25, each frame covers
            // about 0.04 percent of the gap.
            audio.pitch = Mathf.Lerp(audio.pitch, goalPitch, Time.deltaTime * 0.001f * pitchLerp);
        }
    }

    private void fadeOutMusic()
    {
        if (!_isFadingOutMusic)
        {
            return;
        }

        if (audio.volume > 0.1f)
        {
            audio.volume = Mathf.Lerp(audio.volume, 0, Time.deltaTime * _musicLerp);              
        }
        else
        {
            // With no queued track the old clip keeps playing at volume 0; _nextMusic is not
            // cleared after use.
            if (!string.IsNullOrEmpty(_nextMusic))
            {
                audio.clip = AudioContainer.getMusic(_nextMusic);
                audio.Play();
                _isFadingInMusic = true;               
            }
            _isFadingOutMusic = false;
            audio.volume = 0f;

        }
    }
    private void fadeInMusic()
    {
        if (!_isFadingInMusic)
        {
            return;
        }

        float targetVolume = PlayerData.settingsMusicVolume;
        
        // Within 0.01 of the target the lerp stops and the volume snaps to it.
        if (audio.volume <= targetVolume - 0.01f)
        {
            audio.volume = Mathf.Lerp(audio.volume, targetVolume, Time.deltaTime * _musicLerp);            
        }
        else
        {
            audio.volume = targetVolume;

            _isFadingInMusic = false;
        }
    }

    /// <summary>
    /// Cancels any fade and resets pitch, then starts the first theme's track at full music volume
    /// with no fade.
    /// </summary>
    private void onPrepareRun()
    {
        _isFadingInMusic = false;
        _isFadingOutMusic = false;
        audio.pitch = 1;
        goalPitch = 1;
        progress = 0f;
        _musicLerp = gameMusicLerp;
        audio.volume = PlayerData.settingsMusicVolume;
        audio.clip = AudioContainer.getMusic(RoadController.GetInstance().roadThemes[0].BGM);
        audio.Play();
    }

    private void onGameStateChanged(GameController.gameState lastGameState, GameController.gameState currentGameState)
    {
        // Leaving the mission report or entering the start menu fades to the title track unless it
        // is already the current clip, compared by clip name.
        if (lastGameState == GameController.gameState.missionReport)
        {
            _musicLerp = menuMusicLerp;

            if (audio.clip != null && audio.clip.name != titleMusic)
            {
                _isFadingInMusic = false;
                _isFadingOutMusic = true;
                
                if (!string.IsNullOrEmpty(titleMusic))
                {
                    _nextMusic = titleMusic;
                }

            }
        }
        if (currentGameState == GameController.gameState.startMenu)
        {
            _musicLerp = menuMusicLerp;

            if (audio.clip != null && audio.clip.name != titleMusic)
            {
                _isFadingInMusic = false;
                _isFadingOutMusic = true;
                
                if (!string.IsNullOrEmpty(titleMusic))
                {
                    _nextMusic = titleMusic;
                }
                
            }
        }
        // The shop track is only queued when one is set and is not already playing.
        if (currentGameState == GameController.gameState.characterStore)
        {
            if (!string.IsNullOrEmpty(charShopMusic))
            {
                if (audio.clip != null && audio.clip.name != charShopMusic)
                {
                    _musicLerp = menuMusicLerp;
                    _isFadingInMusic = false;
                    _isFadingOutMusic = true;
                    _nextMusic = charShopMusic;
                }
            }
        }

    }

    private void onThemeChangeCompleted(RoadTheme rt)
    {
        // Queues the new theme's track only when its name differs from the clip playing now.
        if (audio.clip == null || (rt.BGM != audio.clip.name))
        {
            _nextMusic = RoadController.GetInstance().roadThemes[rt.themeIndex].BGM;
            _isFadingOutMusic = true;
            _isFadingInMusic = false;
        }

        if (setPitchPerStage)
        {
            goalPitch = 1 + (maxPitch - 1) * (1 - (GlobalSettings.GetInstance().playerSpeedMax - GameController.GetInstance().playerController.playerSpeed)
                                              / (GlobalSettings.GetInstance().playerSpeedMax - GlobalSettings.GetInstance().playerSpeedStart));
        }
    }

    private void onGameFinishedDistance(int obj)
    {
    }


    public static AudioController GetInstance()
    {
        return _instance;
    }

    private void play_ui_on_off_items()
    {
        // UI sounds use the sound volume setting, not the music volume.
        uiAudio.volume = PlayerData.settingsSoundVolume;

        uiAudio.PlayOneShot(AudioContainer.getAudioClip("ui_on_off_items"));
    }

}
