/*
 * Plays the cage's looping idle sound and animation on the start menu and its one-shot active
 * sound and animation when the opening begins, and mutes both audio sources when the start menu
 * gives way to any other state. A second source, audio_player, loops a clip chosen by which
 * standby animation the player has just started. Both sources follow the player's sound volume,
 * which is cached in _globalAudioVolume so it can be restored after muting and used as the fade-in
 * target. Cage animation runs only when checkCanPlayAnimation allows it; otherwise the animated
 * object is stopped and hidden.
 */
using UnityEngine;
using System.Collections;

public class CageController : MonoBehaviour
{

    public AudioSource audio_player;
    public Animation ani;

    public string ac_opening_standBy = "opening_idle";
    /// <summary>
    /// Clip name looped on audio_player when the player starts the main standby animation; empty
    /// means no clip.
    /// </summary>
    public string ac_opening_standBy_player;
    private AudioClip ac_opening_active;

    /// <summary>
    /// Read in step with ani_opening_standBy_alternate: entry i is the clip for the animation at
    /// entry i.
    /// </summary>
    public string[] ac_opening_standBy_alternate;

    public string ani_opening_standby = "standby_0";
    public string[] ani_opening_standBy_alternate;

    /// <summary>
    /// -1 means the main standby; playIdle resets it and playIdleAlternate stores the alternate it
    /// picked.
    /// </summary>
    private int _lastAlternateIndex = -1;

    private float _globalAudioVolume;

    /// <summary>
    /// Set in Awake, so the most recently awakened cage is the one returned.
    /// </summary>
    private static CageController _instance;

    public static CageController GetInstance()
    {
        return _instance;
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
        GameController.OnGameStateChanged += HandleGameControllerOnGameStateChanged;
        PlayerController.OnStartAnimation += onPlayerStartedAnimation;
    }

    void OnDestroy()
    {
        GameController.OnGameStateChanged -= HandleGameControllerOnGameStateChanged;
        PlayerController.OnStartAnimation -= onPlayerStartedAnimation;
        // This handler was subscribed in Start, not Awake.
        PlayerData.OnSoundVolumeChanged -= onSoundVolumeChanged;
    }

    void HandleGameControllerOnGameStateChanged(GameController.gameState arg1, GameController.gameState arg2)
    {
        // Leaving the start menu for anything but the opening silences both sources; for example,
        // start menu to character store stays mute until the start menu returns.
        if (arg1 == GameController.gameState.startMenu && 
            arg2 != GameController.gameState.opening)
        {
            audio.volume = 0;
            audio_player.volume = 0;
            
        }

        if (arg2 == GameController.gameState.startMenu)
        {
            audio.volume = _globalAudioVolume;
            audio_player.volume = _globalAudioVolume;

            playIdle();
        }
        else if (arg2 == GameController.gameState.opening)
        {
            playActive();
        }
    }

    void Start()
    {

        // With no source assigned, a looping one that does not play on its own is added.
        if (audio_player == null)
        {
            audio_player = gameObject.AddComponent<AudioSource>();
            audio_player.loop = true;
            audio_player.playOnAwake = false;
            audio_player.Stop();
        }

        ac_opening_active = AudioContainer.getAudioClip("opening_active");
        _globalAudioVolume = PlayerData.settingsSoundVolume;
        audio.volume = audio_player.volume = _globalAudioVolume;

        PlayerData.OnSoundVolumeChanged += onSoundVolumeChanged;

        // Runs playIdle on the following frame rather than inside Start.
        StartCoroutine("startIdle");


    }

    IEnumerator startIdle()
    {
        yield return null;

        playIdle();

    }

    void onSoundVolumeChanged(float v)
    {

        _globalAudioVolume = audio.volume = audio_player.volume = v;

    }


    void onPlayerStartedAnimation(string ani)
    {
        // Stopping first means an animation name that matches nothing leaves the player sound off.
        audio_player.Stop();

        // A null alternate list returns before even the main standby name is checked.
        if (ani_opening_standBy_alternate == null)
        {
            return;
        }
        // Index -1 stands for the main standby; 0 and up walk the alternates, and if several
        // match, the last one's clip ends up playing.
        for (int i = -1; i < ani_opening_standBy_alternate.Length; i++)
        {

            string a = string.Empty;
            if (i == -1)
            {
                a = this.ani_opening_standby;

            }
            else
            {
                a = this.ani_opening_standBy_alternate[i];

            }

            if (a == ani)
            {

                if (i == -1)
                {
                    if (!string.IsNullOrEmpty(ac_opening_standBy_player))
                    {
                        audio_player.loop = true;
                        audio_player.Stop();
                        audio_player.clip = AudioContainer.getAudioClip(ac_opening_standBy_player);
                        audio_player.Play();
                    }

                }
                else
                {

                    if (!string.IsNullOrEmpty(ac_opening_standBy_alternate[i]))
                    {

                        audio_player.loop = true;
                        audio_player.Stop();
                        audio_player.clip = AudioContainer.getAudioClip(ac_opening_standBy_alternate[i]);
                        audio_player.Play();

                    }


                }
            }


        }

    }







    public void playIdle()
    {
        _lastAlternateIndex = -1;

        if (checkCanPlayAnimation())
        {
            if (!ani.gameObject.activeSelf)
            {
                ani.gameObject.SetActive(true);
            }
            ani.Stop();
            // Uses the literal name, not the ani_opening_standby field.
            ani.CrossFade("standby_0");
        }
        else
        {
            ani.Stop();
            ani.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(ac_opening_standBy))
        {
            audio.loop = true;
            audio.Stop();
            audio.clip = AudioContainer.getAudioClip(ac_opening_standBy);
            audio.Play();
        }

        // The player's standby clip is stopped and started again, so it restarts from its
        // beginning.
        GameController.GetInstance().playerController.animation.Stop();

        GameController.GetInstance().playerController.playAnimation(
            GameController.GetInstance().playerController.clipStandby.name, 1f);
    }


    public void playIdleAlternate()
    {

        if (ac_opening_standBy_alternate.Length == 0)
        {
            return;

        }

        // Example with three alternates and last index 1: a roll of 2 stays 2, a roll of 1 becomes
        // 0, and a roll of 0 becomes -1, which falls back to playIdle.
        int x = Random.Range(0, ac_opening_standBy_alternate.Length);

        x = _lastAlternateIndex >= x ? x - 1 : x;

        if (x == -1)
        {
            playIdle();
            return;
        }
        _lastAlternateIndex = x;


        if (checkCanPlayAnimation())
        {

            if (!ani.gameObject.activeSelf)
            {
                ani.gameObject.SetActive(true);
            }
            ani.Stop();
            ani.CrossFade(ani_opening_standBy_alternate[x]);
        }
        else
        {
            ani.Stop();
            ani.gameObject.SetActive(false);
        }

        GameController.GetInstance().playerController.playAnimation(
            GameController.GetInstance().playerController.clipStandby.name, 1f);
    }

    public void playActive()
    {

        if (checkCanPlayAnimation())
        {
            if (!ani.gameObject.activeSelf)
            {
                ani.gameObject.SetActive(true);

            }
            Debug.Log("play active");
            ani.CrossFade("active_0");
        }
        else
        {
            ani.Stop();
            ani.gameObject.SetActive(false);
        }

        // The active sound plays once rather than looping.
        audio.loop = false;
        audio.Stop();
        audio.clip = ac_opening_active;
        audio.Play();
    }

    public void stop()
    {
        ani.Stop();
        audio.Stop();
    }

    public void turnOnAudio(bool b)
    {
        // The running fade is stopped first so two fades never change the volume at once.
        StopCoroutine("turnOnAudioRoutine");

        this.StartCoroutine("turnOnAudioRoutine", b);
    }

    IEnumerator turnOnAudioRoutine(bool b)
    {

        if (!b)
        {
            // Steps of 0.02 per frame, so a full fade from 1 to 0 takes about 50 frames.
            while (audio.volume > 0)
            {
                audio.volume -= 0.02f;

                yield return null;

            }
            // Snaps to the exact end value, since the last step can pass it.
            audio.volume = 0;
        }
        else
        {
            while (audio.volume < _globalAudioVolume)
            {
                audio.volume += 0.02f;

                yield return null;

            }
            audio.volume = _globalAudioVolume;
        }

    }

    bool checkCanPlayAnimation()
    {
        bool flag = false;

        // True for one series only when the current character is one of three listed names, true
        // for the other listed series, and false for any other series.
        if (GameCharSceneSetting.GetGameCharSceneSetting().getGameSeriesType() == GameSeries.AstroBoy_Run)
        {
            if (PlayerData.currentCharacter == "AstroBoy" || PlayerData.currentCharacter == "Atom2" || PlayerData.currentCharacter == "Atom3")
            {
                flag = true;
                Debug.Log("can play animation atom");

            }

        }
        else if (GameCharSceneSetting.GetGameCharSceneSetting().getGameSeriesType() == GameSeries.DC_Comic_Run)
        {
            flag = true;
            Debug.Log("can play animation dc");
        }

        return flag;

    }

}
