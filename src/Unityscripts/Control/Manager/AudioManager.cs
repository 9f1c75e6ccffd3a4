/*
 * Plays background music and synthesized sound effects. Volume comes from UI sliders and mute from
 * UI toggles, and both are read live. PlayMusic only selects a track index and stops the player,
 * and Update notices the silence and starts the selected track. PlaySound builds one cached synth
 * per settings string, plays each string at most once per frame, and caps how many play per frame.
 * Both effect paths stay silent while catch-up time is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public List<AudioClip> MusicTracks;
    public AudioSource MusicPlayer;
    public AudioSource SoundPlayer;
    public AudioData selectItemBlipAudioData;

    /// <summary>
    /// Start copies these defaults into the sliders and toggles; after that, the UI controls alone
    /// hold volume and mute.
    /// </summary>
    [Range(0.0f, 1.0f)]public float MasterVolumeDefault = 0.5f;
    [Range(0.0f, 1.0f)]public float MusicVolumeDefault = 0.2f;
    [Range(0.0f, 1.0f)]public float SFXVolumeDefault = 0.2f;
    public bool MasterMuteDefault;
    public bool MusicMuteDefault;
    public bool SFXMuteDefault;

    public AudioData meleeHitAudioData;
    public AudioData swordHitAudioData;
    public AudioData arrowShootAudioData;
    public AudioData arrowHitAudioData;
    public AudioData fireballShootAudioData;
    public AudioData fireballHitAudioData;
    public AudioData levelUpSound;

    public Toggle muteMasterToggle;
    public Toggle muteSFXToggle;
    public Toggle muteMusicToggle;

    public Slider masterVolumeSlider;
    public Slider sfxVolumeSlider;
    public Slider musicVolumeSlider;

    private int numSoundsPlayedThisFrame = 0;
    public int maxSoundsPerFrame = 10;

    public float masterVolume => masterVolumeSlider.value;
    /// <summary>
    /// Effect and music levels are scaled by master: effects 0.2 with master 0.5 give 0.1.
    /// </summary>
    public float sfxVolume => sfxVolumeSlider.value * masterVolume;
    public float musicVolume => musicVolumeSlider.value * masterVolume;
    
    public bool muteMaster => muteMasterToggle.isOn;
    /// <summary>
    /// Master mute silences music and effects whatever their own toggles say.
    /// </summary>
    public bool muteMusic => muteMusicToggle.isOn || muteMaster;
    public bool muteSFX => muteSFXToggle.isOn || muteMaster;

    /// <summary>
    /// Keyed by the sound settings string, so each distinct sound is built and cached once.
    /// </summary>
    Dictionary<string, SfxrSynth> synthDict = new Dictionary<string, SfxrSynth>();
    private List<string> SoundsPlayedThisFrame = new List<string>();
    private int silentFrames = 0;
    private int currSynth = 0;

    void Awake()
    {
    }

    public void Start() {
        // Without looping, a finished track leaves the player idle, which is what lets Update move
        // to the selected track.
        MusicPlayer.loop = false;
        muteMasterToggle.isOn = MasterMuteDefault;   //Hacky. If Start() is called after mute toggles and 
        muteMusicToggle.isOn = MusicMuteDefault; //Isn't the last Init function, it will cause the default
        muteSFXToggle.isOn = SFXMuteDefault; //Volume Settings to be overriden.
        musicVolumeSlider.value = MusicVolumeDefault;
        sfxVolumeSlider.value = SFXVolumeDefault;
        masterVolumeSlider.value = MasterVolumeDefault;
    }

    public void Update()
    {
        if (MusicPlayer == null)
            return;
        
        // Per-frame limits reset here, so they count the calls made between two Update calls.
        numSoundsPlayedThisFrame = 0;
        SoundsPlayedThisFrame.Clear();
        
        if (Application.isFocused && !MusicPlayer.isPlaying)
        {
            silentFrames++;
            // Two focused idle frames in a row are needed before a track starts; losing focus
            // resets the count.
            if(silentFrames > 1)
            {
                UnityEngine.Random.InitState(Time.frameCount);
                // An index past the end of the track list wraps to the first track.
                if (songToPlay >= MusicTracks.Count) {
                    songToPlay = 0;
                }
                MusicPlayer.clip = MusicTracks[songToPlay];
                MusicPlayer.Play();
            }
        }
        else
            silentFrames = 0;

        MusicPlayer.mute = muteMusic;
        MusicPlayer.volume = musicVolume;
    }

    public void PlaySound(AudioData audioData)
    {
        if (audioData == null) return;
        if (muteSFX) return;
        if (ApplicationManager.instance.gameManager != null)
        {
            if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
                return;
        }
        // Repeats of the same sound within one frame are dropped.
        if (SoundsPlayedThisFrame.Contains(audioData.sound))
            return;
        
        SoundsPlayedThisFrame.Add(audioData.sound);
        if (!synthDict.ContainsKey(audioData.sound))
        {
            SfxrSynth synth = new SfxrSynth();
            synth.parameters.SetSettingsString(audioData.sound);
            synth.CacheSound();
            synthDict.Add(audioData.sound, synth);
        }
        
        // Over the cap, the synth is still cached and the counter still rises, but nothing plays.
        if(numSoundsPlayedThisFrame < maxSoundsPerFrame)
        {
            synthDict[audioData.sound].parameters.masterVolume = sfxVolume * audioData.volHighRange;
            synthDict[audioData.sound].Play();
        }
        
        numSoundsPlayedThisFrame++;
    }

    private int songToPlay = 0;

    public void PlayMusic(MusicType type)
    {
        // Asking for the current track again does not restart it.
        if ((int)type != songToPlay)
            MusicPlayer.Stop();
        songToPlay =  (int)type;
    }

    public void PlaySoundFile(AudioClip clip)
    {
        if (muteSFX) return;
        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
            return;
        // There is one shared AudioSource, so a new clip cuts off any clip still playing.
        SoundPlayer.volume = sfxVolume;
        SoundPlayer.clip = clip;
        SoundPlayer.Play();
    }
}
