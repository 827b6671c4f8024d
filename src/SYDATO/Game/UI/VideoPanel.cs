/*
 * Plays the intro or outro video through the shared VideoScreen, then leaves the menu once the
 * video ends. OnEnable loads the localized captions, Start makes sure a VideoScreen exists and
 * subscribes to its finished event, and OnDestroy unsubscribes. Each play call sets the matching
 * caption and pauses music first. When the video finishes, the panel raises a cancel on its own
 * EventTrigger or, failing that, on the parent MenuScreen, and then hides the screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SmartLocalization;

namespace SYDATO.Game.UI
{
    public class VideoPanel : SubMenuPanel
    {
        [Header("Localization Keys")]
        [SerializeField] private string IntroLocalizedKey = "UI|ExtrasPanel|Intro";
        [SerializeField] private string OutroLocalizedKey = "UI|ExtrasPanel|Outro";

        private string introCaption;
        private string outroCaption;

        protected override void OnEnable()
        {
            base.OnEnable();
    
            if (caption != null)
            {
                caption.gameObject.SetActive(_hasCaption);
            }
    
            // Captions are fetched only when a LanguageManager exists, so without one the caption
            // fields stay null and are passed to SetCaption as null.
            if (_hasCaption && LanguageManager.HasInstance)
            {            
                var instance = LanguageManager.Instance;
                introCaption = instance.GetTextValue(IntroLocalizedKey);
                outroCaption = instance.GetTextValue(OutroLocalizedKey);
            }
        }

        protected override void Start()
        {
            base.Start();
    
            if (!VideoScreen.HasInstance)
            {
                UIControllerBase.CreateVideoScreen();
            }

            // The handler stays attached while the panel is disabled and is removed only in
            // OnDestroy, which is why the handler checks whether the panel is active.
            VideoScreen.OnVideoFinished += HandleVideoStoppedOrFinished;
        }

        protected override void OnDisable()
        {
            VideoScreen.Stop();
            base.OnDisable();        
        }

        protected override void OnDestroy()
        {
            VideoScreen.OnVideoFinished -= HandleVideoStoppedOrFinished;
            base.OnDestroy();
        }

        public void PlayOutro()
        {
            if (_hasCaption)
                SetCaption(outroCaption);
            
            if (GameAudioPlayer.Instance != null)
                GameAudioPlayer.Instance.PauseMusic();
                    
            VideoScreen.PlayOutro(null);
        }

        public void PlayIntro()
        {
            if (_hasCaption)
                SetCaption(introCaption);
            
            if (GameAudioPlayer.Instance != null)
                GameAudioPlayer.Instance.PauseMusic();
    
            VideoScreen.PlayIntro(null);
        }

        private void HandleVideoStoppedOrFinished()
        {            
            // Unity's overloaded null check skips a destroyed component, yet the screen below is
            // hidden in every case.
            if (this != null && isActiveAndEnabled)
            {
                if (TryGetComponent<EventTrigger>(out EventTrigger trigger))
                {
                    trigger.OnCancel(new BaseEventData(InputController.CurrentEventSystem));
                }
                else
                {
                    // Without an EventTrigger on this object, a MenuScreen must exist in the
                    // parents, or GetComponentInParent returns null.
                    GetComponentInParent<MenuScreen>().OnCancel(new BaseEventData(InputController.CurrentEventSystem));
                }
            }

            VideoScreen.IsVisible = false;
        }
    }
}
