/*
 * Holds player settings for camera, controls, tutorial, input device, audio, display and language,
 * with defaults, and converts them to and from JSON through Unity's JsonUtility. Every constructor
 * sets the defaults first. The copy and JSON constructors then overwrite them through CloneFrom,
 * which keeps the three volumes within 0 to 1. The input device is stored as an int and turned
 * back into an InputDevice only when the value is defined.
 */
using UnityEngine;
using System;

namespace SYDATO.Game {
  public class GameOptions {
    public bool AutoTrickCam;
    public bool LockControls;
    public int TutorialLevel;
    public int PreferredInput;
    public float MasterVolume;
    public float EffectsVolume;
    public float MusicVolume;
    public bool MasterMute;
    public bool EffectsMute;
    public bool MusicMute;
    public bool FullScreen;
    public int FullScreenMode;
    public bool ShowFPS;
    public string LanguageCode;

    public GameOptions() {
      AutoTrickCam = true;
      LockControls = false;
      TutorialLevel = 1;
      PreferredInput = 0;
      MasterVolume = 0.6f;
      EffectsVolume = 1f;
      MusicVolume = 0.75f;
      MasterMute = false;
      EffectsMute = false;
      MusicMute = false;
      FullScreen = true;
      FullScreenMode = 0;
      ShowFPS = false;
      // The default language comes from the system language, not from a fixed value.
      LanguageCode = GetPlatformLanguage();
    }

    /// <summary>
    /// If decoding gives null, CloneFrom does nothing and the defaults from the parameterless
    /// constructor remain.
    /// </summary>
    public GameOptions(string json) : this() {
      var decoded = JsonUtility.FromJson<GameOptions>(json);

      CloneFrom(decoded);

    }

    public GameOptions(GameOptions other) : this() {
      if (other != null) {
        CloneFrom(other);
      }
    }

    public void CloneFrom(GameOptions other) {
      if (other != null) {
        AutoTrickCam = other.AutoTrickCam;
        LockControls = other.LockControls;
        TutorialLevel = other.TutorialLevel;
        PreferredInput = other.PreferredInput;
        // Each volume is clamped on copy, so a stored 1.4 becomes 1 and -0.2 becomes 0.
        MasterVolume = Mathf.Clamp01(other.MasterVolume);
        EffectsVolume = Mathf.Clamp01(other.EffectsVolume);
        MusicVolume = Mathf.Clamp01(other.MusicVolume);
        MasterMute = other.MasterMute;
        EffectsMute = other.EffectsMute;
        MusicMute = other.MusicMute;
        FullScreen = other.FullScreen;
        FullScreenMode = other.FullScreenMode;
        ShowFPS = other.ShowFPS;
        LanguageCode = other.LanguageCode;
      }
    }

    public string ToJson() {
      return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Any system language without its own case falls back to "en".
    /// </summary>
    public string GetPlatformLanguage() {
      switch(Application.systemLanguage) {
        case SystemLanguage.German:
          return "de";
        case SystemLanguage.English:
          return "en";
        case SystemLanguage.Italian:
          return "it";
        case SystemLanguage.French:
          return "fr";
        case SystemLanguage.Spanish:
          return "es";
        case SystemLanguage.Polish:
          return "pl";
        case SystemLanguage.Russian:
          return "ru";
        case SystemLanguage.ChineseSimplified:
          return "zh";
        case SystemLanguage.Japanese:
          return "ja";
        case SystemLanguage.Hungarian:
          return "hu";
        case SystemLanguage.Arabic:
          return "ar";
        case SystemLanguage.Indonesian:
          return "in";
        default:
          return "en";
      }
    }

    public InputDevice GetPreferredInput() {
      // An int with no matching member, for example one written by hand into the JSON, gives
      // InputDevice.None instead of an undefined enum value.
      if (Enum.IsDefined(typeof(InputDevice), PreferredInput)) {
        return (InputDevice)PreferredInput;
      }
      return InputDevice.None;
    }

    public void SetPreferredInput(InputDevice device) {
      PreferredInput = (int)device;
    }
  }
}
