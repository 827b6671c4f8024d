/*
 * Plays and mixes the game's audio through one long-lived instance that owns a music source, a
 * jingle/one-shot source and an ambience source, all routed through exposed parameters of a shared
 * AudioMixer. Awake enforces a single instance and subscribes to level and scene events. When a
 * level finishes initializing, its LevelAudioSet is loaded and Initialize turns the set's clip
 * list into a case-insensitive name-to-clip dictionary that name-based playback reads. Music calls
 * go through PlayMusic, which cross-fades between clips unless a static lock is held while a start
 * jingle plays. Static volume and mute properties convert between linear [0,1] values and mixer
 * decibels, and they cache pre-mute values in static fields that outlive any one instance.
 */
using DG.Tweening;
using SYDATO.Core;
using SYDATO.Game.GenericNames;
using SYDATO.Game.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace SYDATO.Game
{
    /// <summary>
    /// Static members reach the live component through Instance, so any object in the scene can
    /// drive audio without holding a reference.
    /// </summary>
    public class GameAudioPlayer : MonoBehaviour
    {
        // Exposed mixer params
        public const string MasterVolumeName = "MasterVolume";
        /// <summary>
        /// Passed by name to AudioMixer.GetFloat, SetFloat and DOSetFloat, so each string must
        /// match a parameter exposed on gameAudioMixer.
        /// </summary>
        public const string MusicVolumeName = "MusicVolume";
        public const string SfxVolumeName = "SFXVolume";
        public const string UIVolumeName = "UIVolume";

        /// <summary>
        /// When unassigned, Awake falls back to an AudioSource already on this object and then to a
        /// new one. Start routes it to the Music group and makes it loop.
        /// </summary>
        [SerializeField]
        private AudioSource musicAudioSource = null;
        /// <summary>
        /// Also receives every one-shot sound whose caller passes no AudioSource, because
        /// PlaySoundInternal substitutes it.
        /// </summary>
        [SerializeField]
        private AudioSource jingleAudioSource = null;

        [SerializeField]
        private AudioMixer gameAudioMixer = null;

        /// <summary>
        /// When true, Awake keeps this object alive across scene loads.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool dontDestroyOnLoad = false;

        [Space]
        [SerializeField]
        private AudioClip launchTitleMusic = null;

        [SerializeField]
        private AudioClip sfxTestClip = null;


        [Space]
        [SerializeField]
        private AudioSource ambienceAudioSource = null;

        // Per-level audio
        private LevelAudioSet audioSet = null;

        /// <summary>
        /// Built by Initialize from the loaded audio set. Keys are clip names compared
        /// case-insensitively. It stays null until a set has been loaded.
        /// </summary>
        private Dictionary<string, GameAudioClip> _gameAudioClips = null;

        // Music
        private bool isInitialized = false;
        /// <summary>
        /// Captured from the music source in Start. It is the target volume for every unfaded start
        /// and every fade-in, so MusicVolume changes act on the mixer rather than on this value.
        /// </summary>
        private float launchTimeMusicVolume = 0f;
        private Coroutine startLevelMusicDelayedCoroutine = null;
        /// <summary>
        /// Static so it is shared by all instances. While it is true, both PlayMusic overloads
        /// return at once. This keeps a queued level track from being replaced during the start
        /// jingle.
        /// </summary>
        private static bool IsMusicLocked { get; set; } = false;

        /// <summary>
        /// Measured in unscaled time and reset in OnEnable, so the first test sound after enabling
        /// always plays.
        /// </summary>
        private float lastTestSoundTime = 0f;

        /// <summary>
        /// Used as the DOTween id for every tween this player starts, so OnDisable can kill all of
        /// them in one call.
        /// </summary>
        private int DOTweenID = 0;

        // Mute exposed channel params
        private static bool _isMasterMixerMuted = false;
        /// <summary>
        /// The mute flags are static, so they survive scene changes and replacement instances.
        /// Start reads mixer values only for channels that are not already muted.
        /// </summary>
        private static bool _isSfxMixerMuted = false;
        private static bool _isMusicMixerMuted = false;
        private static bool _isUIMixerMuted = false;
        private static bool _isAmbienceMuted = false;

        // Previous exposed mixer param values
        private static float preMuteMasterVolume = 0.0f;
        /// <summary>
        /// Linear [0,1] values. While a channel is muted, its volume setter writes here and its
        /// getter reads from here. Unmuting then applies the latest value.
        /// </summary>
        private static float preMuteSFXVolume = 0.0f;
        private static float preMuteMusicVolume = 0.0f;
        private static float preMuteUIVolume = 0.0f;

        // Mixer volume conversion constants
        private const float MixerVolumeMin = -80f;
        /// <summary>
        /// Clamping mixer reads to this range bounds the linear result: -80 dB converts to 0.0001
        /// and 0 dB converts to 1.
        /// </summary>
        private const float MixerVolumeMax = 0f;

        // Mixer groups names
        private const string MasterMixerGroupName = "Master";
        /// <summary>
        /// Looked up through FindMatchingGroups by the mixer-group properties.
        /// </summary>
        private const string SfxMixerGroupName = "SFX";
        private const string MusicMixerGroupName = "Music";
        private const string UIMixerGroupName = "UI";


        /// <summary>
        /// Passed as the volumeOverride of the start jingle, replacing any per-clip volume.
        /// </summary>
        [Header("LevelStart Jingle")]
        [SerializeField, Range(0.1f, 1f)]
        private float startJingleVolume = 0.5f;

        // Constants
        private const float DefaultFadeDuration = 0.3f;
        /// <summary>
        /// Because this is false, PauseMusic always pauses at once, without a fade.
        /// </summary>
        private const bool FadeOnPause = false;

        // Instance
        private static GameAudioPlayer _instance = null;
        /// <summary>
        /// Checks only the cached field and never searches the scene, unlike Instance.
        /// </summary>
        public static bool HasInstance => (_instance != null);
        public static GameAudioPlayer Instance
        {
            get
            {
                // Searches the scene lazily, so static helpers called before Awake still find the
                // component. The result is cached until the object is destroyed.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GameAudioPlayer>();
                }

                if (_instance == null)
                {
                    Debug.LogWarning("GameAudioPlayer: no instance found in scene...");
                }

                return _instance;
            }
        }

        #region MonoBehaviour
        private void Awake()
        {
            // A second player is disabled and destroyed immediately, before its own Start or its
            // event subscriptions can run, so only the first keeps serving audio.
            if (HasInstance && (_instance != this))
            {
                this.enabled = false;
                DestroyImmediate(gameObject);
            }
            else
            {
                _instance = this;
                // Instance ids are unique per object, which keeps this player's tweens separate
                // from other DOTween users.
                DOTweenID = GetInstanceID();

                if(musicAudioSource == null)
                {
                    musicAudioSource = GetComponent<AudioSource>();
                }

                if (musicAudioSource == null)
                {
                    musicAudioSource = AddAudioSource();
                }

                if (jingleAudioSource == null)
                {
                    jingleAudioSource = AddAudioSource();
                }

                // Load level-specific audio set, if any...
                if (LogicController.HasInstance)
                {
                    // Removing the handler before adding it prevents a double subscription when
                    // the same LogicController survives, so an audio set is never loaded twice per
                    // level.
                    LogicController.Instance.OnLevelWasInitialized -= HandleLevelWasInitialized;
                    LogicController.Instance.OnLevelWasInitialized += HandleLevelWasInitialized;
                }

                // Scene loaded
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += HandleSceneWasLoaded;

                // Do not destroy?
                if (dontDestroyOnLoad)
                {
                    // Applies to the root object of this component, so the cached instance and its
                    // sources carry over to the next scene.
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
        }

        private void OnEnable()
        {
           // The lock is static, so a coroutine stopped by disabling the object could otherwise
           // leave music locked for the next instance.
           IsMusicLocked = false;

           startLevelMusicDelayedCoroutine = null;
           lastTestSoundTime = 0f;
        }

        private void OnDisable()
        {
            IsMusicLocked = false;

            // Passing true completes the running tweens before killing them, so pending OnComplete
            // callbacks still run. These include clip swaps, Stop calls and volume restores.
            DOTween.Kill(DOTweenID, true);
        }

        private void Start()
        {
            // Does nothing until an audio set has been loaded, so on a title scene the clip
            // dictionary usually stays null here.
            Initialize();
            
            // Music singleton
            musicAudioSource.outputAudioMixerGroup = MusicMixer;
            musicAudioSource.loop = true;
            // Read after the Inspector or Awake has set up the source, so the source's authored
            // volume becomes the music level used by all later fades.
            launchTimeMusicVolume = musicAudioSource.volume;

            // Jingles singleton
            jingleAudioSource.outputAudioMixerGroup = SfxMixer;
            jingleAudioSource.loop = false;

            // Initialize mute support from preferences
            if (!_isMasterMixerMuted) preMuteMasterVolume = GetMixerVolumeLinear(MasterVolumeName);
            // These four reads seed the pre-mute cache from the current mixer state. A channel
            // that is already muted keeps its cached value, because its mixer parameter now holds
            // the muted level.
            if (!_isMusicMixerMuted) preMuteMusicVolume = GetMixerVolumeLinear(MusicVolumeName);
            if (!_isSfxMixerMuted) preMuteSFXVolume = GetMixerVolumeLinear(SfxVolumeName);
            if (!_isUIMixerMuted) preMuteUIVolume = GetMixerVolumeLinear(UIVolumeName);
        }
        #endregion MonoBehaviour

        #region Public and private properties

        /// <summary>
        /// Muting saves the current linear level and drives the parameter to 0, which LinearToLog
        /// clamps to -80 dB. Unmuting writes the saved level back without a fade. Setting true
        /// twice overwrites the cache with the muted level 0.0001.
        /// </summary>
        public static bool IsMasterMixerMuted
        {
            get { return _isMasterMixerMuted; }
            set
            {
                _isMasterMixerMuted = value;
                if (value == true)
                {
                    preMuteMasterVolume = GetMixerVolumeLinear(MasterVolumeName);
                    SetMixerVolumeLinear(MasterVolumeName, 0f);
                }
                else
                {
                    SetMixerVolumeLinear(MasterVolumeName, preMuteMasterVolume);
                }
            }
        }

        public static bool IsMusicMixerMuted
        {
            get { return _isMusicMixerMuted; }
            set
            {
                _isMusicMixerMuted = value;
                if (value == true)
                {
                    preMuteMusicVolume = GetMixerVolumeLinear(MusicVolumeName);
                    SetMixerVolumeLinear(MusicVolumeName, 0f);
                }
                else
                {
                    SetMixerVolumeLinear(MusicVolumeName, preMuteMusicVolume);
                }
            }
        }

        public static bool IsSfxMixerMuted
        {
            get { return _isSfxMixerMuted; }
            set
            {
                _isSfxMixerMuted = value;
                if (value == true)
                {
                    preMuteSFXVolume = GetMixerVolumeLinear(SfxVolumeName);
                    SetMixerVolumeLinear(SfxVolumeName, 0f);
                }
                else
                {
                    SetMixerVolumeLinear(SfxVolumeName, preMuteSFXVolume);
                }
            }
        }

        public static bool IsUIMixerMuted
        {
            get { return _isUIMixerMuted; }
            set
            {
                _isUIMixerMuted = value;
                if (value == true)
                {
                    preMuteUIVolume = GetMixerVolumeLinear(UIVolumeName);
                    SetMixerVolumeLinear(UIVolumeName, 0f);
                }
                else
                {
                    SetMixerVolumeLinear(UIVolumeName, preMuteUIVolume);
                }
            }
        }

        public static bool IsAmbienceMuted
        {
            // Unlike the mixer channels, this toggles the ambience AudioSource's own mute flag. No
            // level is cached, and it needs a live instance.
            get { return _instance.ambienceAudioSource.mute; }
            set { _instance.ambienceAudioSource.mute = value; }
        }

        /// <summary>
        /// The getter and setter follow the mute state, so UI sliders show and edit the user's
        /// level even while the channel is silent.
        /// </summary>
        public static float MasterVolume
        {
            get
            {
                if (!_isMasterMixerMuted) // just mute param with no pre-mute pref save
                {
                    return GetMixerVolumeLinear(MasterVolumeName);
                }
                else // mixer muted, need to return pref val
                {
                    return preMuteMasterVolume;
                }
            }
            set
            {
                // Clamping keeps the value inside the [0,1] range that LinearToLog expects, e.g.
                // 1.4 becomes 1, which is 0 dB.
                value = Mathf.Clamp01(value);
                if (!_isMasterMixerMuted) // just set the param
                {
                    // The change fades over 0.3 s through DOTween on the mixer parameter, so a
                    // getter read during the fade returns an in-between level.
                    SetMixerVolumeLinear(MasterVolumeName, value, DefaultFadeDuration);
                }
                else // mute mode, set only the cached pref
                {
                    preMuteMasterVolume = value;
                }
            }
        }

        /// <summary>
        /// Works on the ambience source's volume directly rather than on a mixer parameter, so the
        /// mute state does not affect it.
        /// </summary>
        public static float AmbienceVolume
        {
            get
            {
                return _instance.ambienceAudioSource.volume;
            }
            set
            {
                value = Mathf.Clamp01(value);
                _instance.ambienceAudioSource.volume = value;
            }
        }

        /// <summary>
        /// Same mute-aware pattern as MasterVolume, applied to the Music parameter.
        /// </summary>
        public static float MusicVolume
        {
            get
            {
                if (!_isMusicMixerMuted) // just mute param with no pre-mute pref save
                {
                    return GetMixerVolumeLinear(MusicVolumeName);
                }
                else // mixer muted, need to return pref val
                {
                    return preMuteMusicVolume;
                }
            }
            set
            {
                value = Mathf.Clamp01(value);

                if (!_isMusicMixerMuted) // just set the param
                {
                    SetMixerVolumeLinear(MusicVolumeName, value, DefaultFadeDuration);
                }
                else // mute mode, set only the cached pref
                {
                    preMuteMusicVolume = value;
                }
            }
        }

        public static float SFXVolume
        {
            get
            {
                if (!_isSfxMixerMuted) // just mute param with no pre-mute pref save
                {
                    return GetMixerVolumeLinear(SfxVolumeName);
                }
                else // mixer muted, need to return pref val
                {
                    return preMuteSFXVolume;
                }
            }
            set
            {
                value = Mathf.Clamp01(value);
                if (!_isSfxMixerMuted) // just set the param
                {
                    SetMixerVolumeLinear(SfxVolumeName, value, DefaultFadeDuration);
                }
                else // mute mode, set only the cached pref
                {
                    preMuteSFXVolume = value;
                }
            }
        }

        public static float UIVolume
        {
            get
            {
                if (!_isUIMixerMuted) // just mute param with no pre-mute pref save
                {
                    return GetMixerVolumeLinear(UIVolumeName);
                }
                else // mixer muted, need to return pref val
                {
                    return preMuteUIVolume;
                }
            }
            set
            {
                value = Mathf.Clamp01(value);
                if (!_isUIMixerMuted) // just set the param
                {
                    SetMixerVolumeLinear(UIVolumeName, value, DefaultFadeDuration);
                }
                else // mute mode, set only the cached pref
                {
                    preMuteUIVolume = value;
                }
            }
        }


        /// <summary>
        /// Returns the first group FindMatchingGroups reports for the name, or null when no mixer
        /// is assigned. Start assigns these groups as source outputs.
        /// </summary>
        public static AudioMixerGroup MasterMixer
        {
            get { return Instance.gameAudioMixer != null ? _instance.gameAudioMixer.FindMatchingGroups(MasterMixerGroupName)[0] : null; }
        }

        public static AudioMixerGroup SfxMixer
        {
            get { return Instance.gameAudioMixer != null ? _instance.gameAudioMixer.FindMatchingGroups(SfxMixerGroupName)[0] : null; }
        }

        public static AudioMixerGroup MusicMixer
        {
            get { return Instance.gameAudioMixer != null ? _instance.gameAudioMixer.FindMatchingGroups(MusicMixerGroupName)[0] : null; }
        }

        public static AudioMixerGroup UIMixer
        {
            get { return Instance.gameAudioMixer != null ? _instance.gameAudioMixer.FindMatchingGroups(UIMixerGroupName)[0] : null; }
        }


        #endregion

        #region Public methods
        /// <summary>
        /// Load a audio set to each level...
        /// </summary>
        public void LoadAudioSet(LevelAudioSet newSet)
        {
            // Clearing the flag forces Initialize to rebuild the clip dictionary from the new set.
            // Without it, the earlier set's clips would stay in use.
            audioSet = newSet;
            isInitialized = false;
            Initialize();
        }

        /// <summary>
        /// Stop all source playback (music and jingles)
        /// </summary>
        public void StopAllAudio()
        {
            // Leaves the ambience source playing; StopAmbienceLoop handles that one.
            musicAudioSource.Stop();
            jingleAudioSource.Stop();
        }

        /// <summary>
        /// Stop the jingle audio source playback (with fade out)
        /// </summary>
        public void StopJingleAudioSource()
        {
            // Fades the jingle source to 0 over 0.3 s, then stops it and clears its clip.
            if (jingleAudioSource.isPlaying)
            {
                float oldVol = jingleAudioSource.volume;
                jingleAudioSource.DOFade(0f, DefaultFadeDuration).SetId(DOTweenID)
                    .OnComplete(() =>
                    {
                        jingleAudioSource.Stop();
                        jingleAudioSource.clip = null;
                        // Restoring the captured volume after the stop keeps the next jingle from
                        // playing silently on a source left at 0.
                        jingleAudioSource.volume = oldVol;
                    });
            }
        }

        /// <summary>
        /// Pause the background music
        /// </summary>
        public void PauseMusic()
        {
            // Returns early when the source is missing or not playing, so pausing twice or pausing
            // while stopped does nothing.
            if ((musicAudioSource != null) && (musicAudioSource.isPlaying))
            {
                float prePauseVol = musicAudioSource.volume;
                // The fade branch would restore the volume after pausing, so UnPause resumes at
                // the earlier level.
                if (FadeOnPause)
                {
                    musicAudioSource.DOFade(0f, DefaultFadeDuration).SetId(DOTweenID).OnComplete(() =>
                    {
                        musicAudioSource.Pause();
                        musicAudioSource.volume = prePauseVol;
                    });

                }
                else
                {
                    musicAudioSource.Pause();
                }
            }
        }

        /// <summary>
        /// Unpause background music
        /// </summary>
        public void UnPauseMusic()
        {
            if (musicAudioSource != null)
            {
                // Resumes from the paused position. No fade or volume change is applied.
                musicAudioSource.UnPause();
            }
        }

        /// <summary>
        /// Start ambience loop
        /// </summary>
        public void StartAmbienceLoop(GameAudioClip ambienceClip = null)
        {
            // An explicit clip wins. Otherwise the loaded set's ambience is used when it has one.
            if ((ambienceClip == null) && (audioSet != null) && (audioSet.HasAmbienceClip))
            {
                ambienceClip = audioSet.GetAmbienceClip();
            }

            if((ambienceClip != null) && (ambienceClip.Clip != null))
            {
                ambienceAudioSource.loop = true;
                ambienceAudioSource.clip = ambienceClip.Clip;
                ambienceAudioSource.Play();
            }
            else
            {
                // With no usable clip the source is stopped and cleared, so calling this with
                // nothing configured silences any previous ambience.
                ambienceAudioSource.Stop();
                ambienceAudioSource.loop = false;
                ambienceAudioSource.clip = null;
            }
        }

        /// <summary>
        /// Stop ambience loop
        /// </summary>
        public void StopAmbienceLoop()
        {
            // Only stops the source. The clip and the loop flag stay set, so StartAmbienceLoop
            // with the same clip plays it again.
            if (ambienceAudioSource != null)
            {
                ambienceAudioSource.Stop();
            }
        }


        /// <summary>
        /// Play one shot of music
        /// </summary>
        public void PlayMusicOnce(AudioClip clip, float fadeDuration = DefaultFadeDuration)
        {
            // Uses the same fade logic as PlayMusic but turns looping off, so the source stops at
            // the end of the clip.
            PlayMusic(clip, fadeDuration, false);
        }

        /// <summary>
        /// Play some music
        /// </summary>
        /// <param name="musicType"></param>
        /// <param name="fadeDuration"></param>
        /// <param name="loop"></param>
        public void PlayMusic(MusicType musicType, float fadeDuration = DefaultFadeDuration, bool loop = true)
        {
            // no op
            if (musicAudioSource == null)
            {
                return;
            }

            // we are syncing/waiting start level jingle with music or
            // something else (music shouldn't be changed)
            if (IsMusicLocked)
            {
                return;
            }

            // silence
            if (musicType == MusicType.Silence)
            {
                // Silence stops at once, with no fade. The cleared clip means the next PlayMusic
                // finds the source not playing and starts without fading.
                musicAudioSource.clip = null;
                musicAudioSource.Stop();
                return;
            }

            // assign matchin track to level based on current audio set music state
            AudioClip newClip = null;
            if (audioSet != null)
            {
                // The set decides the track for each type; for example, Caught shares the Normal
                // track.
                newClip = audioSet.GetMusicClip(musicType);
            }

            // search for it in the launch config prefab
            if ((newClip == null) && (musicType == MusicType.Title))
            {
                // Only Title has a fallback outside the set, so a title screen can play music
                // before any level set is loaded.
                newClip = launchTitleMusic;
            }

            // found it?
            if(newClip != null)
            {
                // rely on implementation...
                PlayMusic(newClip, fadeDuration, loop);
            }
        }

        /// <summary>
        /// Play particular background music
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="fadeDuration"></param>
        /// <param name="loop"></param>
        public void PlayMusic(AudioClip clip, float fadeDuration = DefaultFadeDuration, bool loop = true)
        {
            // music singleton finally...
            if (IsMusicLocked)
            {
                return;
            }

            // A playing source cross-fades in two halves. For example, with fadeDuration 0.3 it
            // fades to 0 over 0.15 s, swaps the clip, then fades back to launchTimeMusicVolume
            // over 0.15 s. Asking for the clip that is already playing does nothing, so it does
            // not restart.
            if (musicAudioSource.isPlaying)
            {
                // different then existing clip in audiosource?
                if (musicAudioSource.clip != clip)
                {
                    musicAudioSource.UnPause();
                    musicAudioSource.DOFade(0f, fadeDuration / 2f).SetId(DOTweenID).OnComplete(() =>
                    {
                        // Pausing before the swap avoids a blip of the old clip. Play then starts
                        // the new clip from its beginning.
                        musicAudioSource.Pause();
                        musicAudioSource.clip = clip;
                        musicAudioSource.loop = loop;
                        musicAudioSource.Play();
                        musicAudioSource.DOFade(launchTimeMusicVolume, fadeDuration / 2f).SetId(DOTweenID);
                    });
                }
            }
            else
            {
                // play without fading...
                musicAudioSource.volume = launchTimeMusicVolume;
                // A source that is not playing (stopped, paused or never started) gets the clip at
                // once at launchTimeMusicVolume, so fadeDuration has no effect on this path.
                musicAudioSource.clip = clip;
                musicAudioSource.loop = loop;
                musicAudioSource.Play();
            }

        }


        /// <summary>
        /// Play one of a type of multiple applause sores
        /// </summary>
        /// <param name="applauseType"></param>
        public void PlayApplause(ApplauseType applauseType)
        {
            // Each branch picks a uniformly random name from its AudioNames array, because the
            // integer Random.Range excludes its upper bound, and plays it on the jingle source.
            switch (applauseType)
            {
                // Any type not listed plays nothing.
                default:
                    return;

                case ApplauseType.Install:
                    PlayJingleByName(AudioNames.InstallApplause[UnityEngine.Random.Range(0, AudioNames.InstallApplause.Length)]);
                    break;

                case ApplauseType.Small:
                    PlayJingleByName(AudioNames.SmallApplause[UnityEngine.Random.Range(0, AudioNames.SmallApplause.Length)]);
                    break;

                case ApplauseType.Medium:
                    PlayJingleByName(AudioNames.MediumApplause[UnityEngine.Random.Range(0, AudioNames.MediumApplause.Length)]);
                    break;

                case ApplauseType.Big:
                    PlayJingleByName(AudioNames.BigApplause[UnityEngine.Random.Range(0, AudioNames.BigApplause.Length)]);
                    break;

                case ApplauseType.VeryBig:
                    PlayJingleByName(AudioNames.VeryBigApplause[UnityEngine.Random.Range(0, AudioNames.VeryBigApplause.Length)]);
                    break;

                case ApplauseType.LevelStart:
                    PlayJingleByName(AudioNames.LevelStartApplause[UnityEngine.Random.Range(0, AudioNames.LevelStartApplause.Length)]);
                    break;

                case ApplauseType.LevelEnd:
                    PlayJingleByName(AudioNames.LevelEndApplause[UnityEngine.Random.Range(0, AudioNames.LevelEndApplause.Length)]);
                    break;
            }
        }


        public AudioClip GetJingleClip(JingleType jingle)
        {
            // Returns null until a level audio set is loaded, or when the set leaves that jingle
            // empty.
            return audioSet != null ? audioSet.GetJingleClip(jingle) : null;
        }


        /// <summary>
        /// Play start jingle
        /// </summary>
        public void PlayStartJingle()
        {
            // The level music is queued for exactly the jingle's length. For example, a 3.5 s
            // jingle starts Normal music 3.5 real seconds later, and music requests made in
            // between are ignored.
            AudioClip startJingleClip = GetJingleClip(JingleType.Start);
            PlayJingle(startJingleClip, startJingleVolume);
            StartLevelMusicDelayed(startJingleClip.length);
        }

        private void StartLevelMusicDelayed(float delay)
        {
            // Cancelling first guarantees at most one pending delayed start and releases any lock
            // held by an earlier one.
            CancelDelayedLevelMusicStart();

            startLevelMusicDelayedCoroutine = StartCoroutine(PlayMusicWithDelayCoroutine(delay, lockCurrentMusic: true, newMusic: MusicType.Normal));
        }

        public void CancelDelayedLevelMusicStart()
        {
            if (startLevelMusicDelayedCoroutine != null)
            {
                StopCoroutine(startLevelMusicDelayedCoroutine);
                // The lock is released only when a coroutine is pending, because stopping it skips
                // the coroutine's own unlock.
                IsMusicLocked = false;
            }
            startLevelMusicDelayedCoroutine = null;
        }

        private IEnumerator PlayMusicWithDelayCoroutine(float delay, bool lockCurrentMusic = false, MusicType newMusic = MusicType.Silence)
        {
            if (lockCurrentMusic)
            {
                // The lock is set before the wait, so music requests made during the jingle are
                // dropped rather than queued.
                IsMusicLocked = lockCurrentMusic;
            }

            // Realtime waiting ignores Time.timeScale, so the music still starts on time when
            // gameplay is paused or slowed.
            yield return new WaitForSecondsRealtime(delay);

            if (lockCurrentMusic)
            {
                // The lock must be released before the call below, or PlayMusic would return
                // immediately and no music would start.
                IsMusicLocked = false;
            }
            
            // start/resume current music type
            // note: sync music to start jingle/cue, it could get broken
            // if one changes music while in lock mode
            PlayMusic(newMusic, fadeDuration: 0f, loop: true);
        }


        /// <summary>
        /// Play SFX test clip (at most once per clip length)
        /// </summary>
        public void PlayTestSound()
        {
            if (sfxTestClip != null)
            {
                // Rate-limited to one play per clip length in unscaled time. For example, with a
                // 1.2 s clip a second call 0.5 s after the first is ignored, and a call 1.3 s
                // after it plays.
                if ((Time.unscaledTime - lastTestSoundTime) > sfxTestClip.length)
                {
                    // A null source makes PlaySoundInternal use the jingle source.
                    PlaySoundInternal(null, sfxTestClip);
                    lastTestSoundTime = Time.unscaledTime;
                }
            }
        }

        /// <summary>
        /// Play jingle audio clip
        /// </summary>
        /// <param name="jingle"></param>
        public void PlayJingle(JingleType jingle)
        {
            // A missing clip reaches PlayJingle as null and plays nothing.
            PlayJingle(GetJingleClip(jingle));
        }

        /// <summary>
        /// Play jingle audio clip
        /// </summary>
        /// <param name="jingleClip"></param>
        /// <param name="volumeOverride"></param>
        public void PlayJingle(AudioClip jingleClip, float volumeOverride = -1f)
        {
            if (jingleClip != null)
            {
                GameAudioClip gaClip = null;
                // The lookup uses the clip's name, case-insensitively, so a clip listed in the set
                // plays at its configured volume unless an override of 0 or more is given.
                if(_gameAudioClips.TryGetValue(jingleClip.name, out gaClip))
                {
                    // use volume found in GameAudioClip or override with given value
                    if(volumeOverride < 0)
                    {
                        PlaySoundInternal(jingleAudioSource, gaClip.Clip, gaClip.Volume);
                    }
                    else
                    {
                        PlaySoundInternal(jingleAudioSource, gaClip.Clip, volumeOverride);
                    }
                }
                else
                {
                    // use AudioClip fallback props
                    if (volumeOverride < 0)
                    {
                        // Clips absent from the set play at full scale. A negative override always
                        // means no override, since the default is -1.
                        PlaySoundInternal(jingleAudioSource, jingleClip, 1.0f);
                    }
                    else
                    {
                        PlaySoundInternal(jingleAudioSource, jingleClip, volumeOverride);
                    }
                }
            }
        }

        /// <summary>
        /// Play jingle audio clip
        /// </summary>
        /// <param name="audioName"></param>
        public void PlayJingleByName(string audioName)
        {
            // Jingles by name use the same lookup as animation events. The jingle source is passed
            // explicitly, so its mixer group is left as Start set it.
            PlaySound(jingleAudioSource, audioName);
        }

        /// <summary>
        /// Play SFX audio clip (one shot)
        /// </summary>
        /// <param name="gameAudioClip"></param>
        public void PlaySound(GameAudioClip gameAudioClip)
        {
            // A null source routes this through the jingle source at the clip's configured volume.
            PlaySoundInternal(null, gameAudioClip.Clip, gameAudioClip.Volume);
        }

        /// <summary>
        /// This allows animation eventing...
        /// Play audio clip (one shot) from the current audio set,
        /// the passed name can be the full asset path or just the clip name
        /// (path and extension are stripped)
        /// </summary>
        /// <param name="audioSrc"></param>
        /// <param name="audioAssetName"></param>
        public void PlaySound(AudioSource audioSrc, string audioAssetName)
        {
            // Empty names return silently, so animation events with no name cost nothing.
            if (string.IsNullOrEmpty(audioAssetName))
            {
                return;
            }

            // Strips the folder and extension, so "Audio/Sfx/Door.wav" and "Door" both look up the
            // key "Door".
            string audioName = System.IO.Path.GetFileNameWithoutExtension(audioAssetName);
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            // make sure... init...
            if (_gameAudioClips == null)
            {
                // Retries initialization lazily. This still leaves the dictionary null when no
                // audio set has been loaded yet.
                isInitialized = false;
                Initialize();
            }

            // Still null... bye
            if (_gameAudioClips == null)
            {
                return;
            }
            
            GameAudioClip gameClip;

            // Check in per-level audio set
            if (_gameAudioClips.TryGetValue(audioName, out gameClip))
            {
                // Plays at the set's per-clip volume on the given source, or on the jingle source
                // when null.
                PlaySoundInternal(audioSrc, gameClip.Clip, gameClip.Volume);
                return;
            }

            // Reached when no entry matches the stripped name, with any letter case.
            Debug.LogWarningFormat("GameAudoPlayer: missing sfx asset received in 'AnimAudioTrigger' event [{0}]", audioName);
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Init
        /// </summary>
        private void Initialize()
        {
            // The flag makes repeated calls cheap. It is set only after a set has been processed,
            // so without a set every call tries again.
            if(isInitialized)
            {
                return;
            }

            // With no set loaded, nothing changes. The dictionary keeps its previous contents, or
            // stays null.
            if (audioSet != null)
            {
                // flush ?
                if (_gameAudioClips != null)
                {
                    _gameAudioClips.Clear();
                }

                // make sorted list out of (serialized) collection
                LevelAudioSet.SortAndClean(audioSet.GameAudioClips);

                // insert in dictionary for later fast search
                _gameAudioClips = audioSet.GameAudioClips.Where(c => c.Clip != null).GroupBy(c => c.Clip.name, StringComparer.InvariantCultureIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.InvariantCultureIgnoreCase);

                // Reached after SortAndClean has reordered the asset's own list in place and
                // dropped exact-name duplicates. The LINQ chain then skips null clips, and for
                // names that differ only in case it keeps the first in sorted order, so "Door" and
                // "door" give one key.
                isInitialized = true;
            }
        }

        /// <summary>
        /// Unity's editor Reset message only clears the flag. The next Initialize call rebuilds the
        /// dictionary from the current set.
        /// </summary>
        private void Reset()
        {
            isInitialized = false;
        }

        /// <summary>
        /// Play sound (sfx) clip
        /// </summary>
        /// <param name="audioSrc"></param>
        /// <param name="clip"></param>
        /// <param name="volume"></param>
        private void PlaySoundInternal(AudioSource audioSrc, AudioClip clip, float volume = 1f)
        {
            // A source without a mixer group is routed to SFX. A source that already has a group
            // keeps it, so UI sources stay on the UI channel.
            if (audioSrc == null)
            {
                audioSrc = jingleAudioSource;
            }
            else if (audioSrc.outputAudioMixerGroup == null)
            {
                audioSrc.outputAudioMixerGroup = SfxMixer;
            }
            // PlayOneShot layers the clip over whatever the source is already playing and leaves
            // its clip property unchanged, so jingles and effects can overlap.
            audioSrc.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// Add an auxiliary audio source
        /// </summary>
        /// <param name="centered"></param>
        /// <returns></returns>
        private AudioSource AddAudioSource(bool centered = true)
        {
            // Added to this object, so the new sources share its lifetime, including
            // DontDestroyOnLoad.
            AudioSource src = this.gameObject.AddComponent<AudioSource>();
            if (centered)
            {
                // Centered sources are fully 2D and skip effects and reverb zones, so music and
                // jingles sound the same wherever the listener is.
                src.spatialBlend = 0f;
                src.bypassEffects = true;
                src.bypassReverbZones = true;
            }
            src.loop = false;
            // Prevents the new, still empty source from trying to play when the object wakes.
            src.playOnAwake = false;
            return src;
        }

        /// <summary>
        /// Levels without an audio set keep the previously loaded set.
        /// </summary>
        private void HandleLevelWasInitialized(LevelRoot level)
        {
            if((level != null) && (level.AudioSet != null))
            {
                LoadAudioSet(level.AudioSet);
            }
        }

        /// <summary>
        /// Each new scene may bring a new LogicController. Subscribing again on every load lets the
        /// player, which may persist across scenes, still receive level events.
        /// </summary>
        private void HandleSceneWasLoaded(UnityEngine.SceneManagement.Scene newScene, UnityEngine.SceneManagement.LoadSceneMode loadMode)
        {
            if (LogicController.HasInstance)
            {
                LogicController.Instance.OnLevelWasInitialized -= HandleLevelWasInitialized;
                LogicController.Instance.OnLevelWasInitialized += HandleLevelWasInitialized;
            }
        }


        /// <summary>
        /// Get mixer param by name (linear)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static float GetMixerVolumeLinear(string name)
        {
            // Goes through Instance, so static volume properties work from any scene object as
            // long as a player exists.
            if ((Instance != null) && (Instance.gameAudioMixer != null))
            {
                // If GetFloat finds no such parameter, volume stays at 0 dB, which reads as linear
                // 1.
                float volume = 0f;
                Instance.gameAudioMixer.GetFloat(name, out volume);
                return LogToLinear(Mathf.Clamp(volume, MixerVolumeMin, MixerVolumeMax)); // mixer value may lie outside the expected dB range, so clamp it
            }
            // Without a player or mixer, reads return 0, so the pre-mute cache would hold silence.
            return 0f;
        }

        /// <summary>
        /// Set a mixer param by name (linear)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static void SetMixerVolumeLinear(string name, float volume, float fadeDuration = 0f)
        {
            // Without a player or mixer, writes are silently dropped.
            if ((Instance != null) && (Instance.gameAudioMixer != null))
            {
                volume = LinearToLog(volume);
                if (fadeDuration > 0f)
                {
                    // Tagging the tween with the player's id lets OnDisable kill fades that are
                    // still running.
                    Instance.gameAudioMixer.DOSetFloat(name, volume, fadeDuration).SetId(Instance.DOTweenID);
                }
                else
                {
                    Instance.gameAudioMixer.SetFloat(name, volume);
                }
            }
        }

        /// <summary>
        /// Convert a linear [0-1] volume value to log scale (dB scale)
        /// </summary>
        /// <param name="linearValue"></param>
        /// <returns></returns>
        private static float LinearToLog(float linearValue)
        {
            // Converts linear volume to decibels after clamping the input to at least 0.0001. For
            // example, 1 gives 0 dB, 0.5 gives about -6.02 dB, and 0 is treated as 0.0001, giving
            // -80 dB, the floor of the mixer range.
            return (20 * Mathf.Log10(Mathf.Clamp(linearValue, 0.0001f, 1f)));
        }

        /// <summary>
        /// Convert a log-scale (dB) volume value to linear scale [0-1]
        /// </summary>
        /// <param name="logValue"></param>
        /// <returns></returns>
        private static float LogToLinear(float logValue)
        {
            // Inverse of LinearToLog. For example, -6.02 dB gives about 0.5 and -80 dB gives
            // 0.0001. The input is not clamped here, which is why the reader clamps it first.
            return Mathf.Pow(10f, logValue / 20f);
        }

        #endregion
    }


    /// <summary>
    /// Audio clip with its playback volume
    /// </summary>
    [Serializable]
    public class GameAudioClip
    {
        public AudioClip Clip;

        /// <summary>
        /// Returns an empty string when no clip is assigned, so name comparisons never dereference
        /// a missing clip.
        /// </summary>
        public string AssetName => Clip != null ? Clip.name : string.Empty;

        /// <summary>
        /// Scale passed to PlayOneShot. The default of 1 plays the clip at its own level.
        /// </summary>
        public float Volume = 1f;
    }

    /// <summary>
    /// Per level music/audio config asset
    /// </summary>
    [Serializable]
    public class LevelAudioSet : ScriptableObject
    {
        /// <summary>
        /// Looped by StartAmbienceLoop when the caller gives no clip. GetAudioClip can also find it
        /// by name.
        /// </summary>
        [Header("Ambience Sound")]
        [SerializeField]
        private GameAudioClip ambienceClip = null;

        /// <summary>
        /// Looked up by GetMusicClip. Caught has no track of its own and reuses musicNormal.
        /// </summary>
        [Header("Level Music")]
        [SerializeField]
        private AudioClip musicNormal = null;

        [SerializeField]
        private AudioClip musicSlow = null;

        [SerializeField]
        private AudioClip musicFast = null;

        [SerializeField]
        private AudioClip musicTitle = null;

        /// <summary>
        /// Looked up by GetJingleClip. The Start jingle's length also sets the delay before level
        /// music starts.
        /// </summary>
        [Header("Jingles")]

        [SerializeField]
        private AudioClip jingleStart = null;

        [SerializeField]
        private AudioClip jingleCaught = null;

        [SerializeField]
        private AudioClip jingleFailed = null;

        [SerializeField]
        private AudioClip jingleGameWon = null;

        [SerializeField]
        private AudioClip jingleGameWonPerfect = null;

        [SerializeField]
        private AudioClip jingleJoke = null;

        [SerializeField]
        private AudioClip actionInterrupt = null;

        [SerializeField]
        private AudioClip alarm = null;

        /// <summary>
        /// Source of the player's name-to-clip dictionary. Initialize sorts and de-duplicates this
        /// list in place.
        /// </summary>
        [Space]
        // custom sound fx
        [SerializeField]
        private List<GameAudioClip> _gameAudioClips = null;


        /// <summary>
        /// Returns the serialized list itself, not a copy, so changes made through it, such as
        /// those by SortAndClean, alter the asset's data.
        /// </summary>
        public List<GameAudioClip> GameAudioClips => _gameAudioClips;

        /// <summary>
        /// A wrapper entry without a clip counts as having no ambience.
        /// </summary>
        public bool HasAmbienceClip => ((ambienceClip != null) && (ambienceClip.Clip != null));
  
        public GameAudioClip GetAmbienceClip()
        {
            return HasAmbienceClip ? ambienceClip : null;
        }

        /// <summary>
        /// Does a linear, case-insensitive search of the list first, then the ambience entry. The
        /// first match wins, and when nothing matches, or the list is null, it returns null.
        /// </summary>
        public GameAudioClip GetAudioClip(string clipAssetName)
        {
            if (_gameAudioClips == null)
            {
                return null;
            }

            foreach (var c in _gameAudioClips)
            {
                if ((c.Clip != null) && 
                    c.Clip.name.EqualsIgnoreCase(clipAssetName))
                {
                    return c;
                }
            }

            // check in ambience clip
            if(HasAmbienceClip && ambienceClip.AssetName.EqualsIgnoreCase(clipAssetName))
            {
                return ambienceClip;
            }

            return null;
        }

        public AudioClip GetMusicClip(MusicType musicType)
        {
            switch (musicType)
            {
                // Normal and Caught fall through to the same case.
                case MusicType.Normal:
                case MusicType.Caught:
                    return musicNormal;

                case MusicType.Slow:
                    return musicSlow;

                case MusicType.Fast:
                    return musicFast;

                case MusicType.Title:
                    return musicTitle;

                case MusicType.Silence:
                default:
                    return null;
            }
        }

        public AudioClip GetJingleClip(JingleType jingleType)
        {
            switch (jingleType)
            {
                case JingleType.Start:
                    return jingleStart;

                case JingleType.Caught:
                    return jingleCaught;

                case JingleType.Failed:
                    return jingleFailed;

                case JingleType.GameWon:
                    return jingleGameWon;

                case JingleType.GameWonPerfect:
                    return jingleGameWonPerfect;

                case JingleType.Joke:
                    return jingleJoke;

                case JingleType.ActionInterrupt:
                    return actionInterrupt;

                case JingleType.Alarm:
                    return alarm;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Sort by name and remove dupes
        /// </summary>
        /// <param name="gaClips"></param>
        public static void SortAndClean(List<GameAudioClip> gaClips)
        {
            // Null lists and lists with fewer than two entries are left untouched, so a single
            // entry without a clip survives here. Initialize's null-clip filter drops it later.
            if((gaClips == null) || (gaClips.Count < 2))
            {
                return;
            }

            // SortedList uses the default string comparer, which is case-sensitive, so "Door" and
            // "door" both survive this pass.
            SortedList<string, GameAudioClip> sortedList = new SortedList<string, GameAudioClip>();
            foreach (var c in gaClips)
            {
                // Entries without a clip are dropped, and for an exact duplicate name the earlier
                // entry is kept.
                if ((c.Clip!=null) && !sortedList.ContainsKey(c.Clip.name))
                {
                    sortedList.Add(c.Clip.name, c);
                }
            }

            // The list is refilled in place, so every holder of this list, including the asset,
            // sees the sorted and de-duplicated result.
            gaClips.Clear();
            gaClips.AddRange(sortedList.Values);
        }
    }
}
