/*
 * Cycles the game's current language from a single button. Start collects the supported language
 * codes minus the hidden ones. Left/right move input or the arrow buttons step through that list
 * with wraparound, and the manager's ChangeLanguage applies the choice. Refresh writes the loaded
 * culture's name into the label on the button's own GameObject. It runs on Awake, Start, every
 * enable and every language-change notification, so the label tracks changes made elsewhere too.
 * Subscription to the manager's change event lasts only while the component is enabled.
 */
using System;
using System.Collections.Generic;

using SmartLocalization;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
    ///<summary>
    /// Convenience script that manages a UI button for choosing the current language.
    /// This script assumes it is attached to a UI button.
    ///</summary>
    [RequireComponent(typeof(Button))]
    public class LanguageButtonHandler : MonoBehaviour, IMoveHandler
    {
        [SerializeField]
        private bool displayNativeLanguageName = true;

        [SerializeField]
        private Button prevLangButton;
        [SerializeField]
        private Button nextLangButton;

        /// <summary>
        /// Codes listed here are dropped from the cycle in Start. A hidden code can still be the
        /// current language, and stepping from it lands on the first or last listed entry.
        /// </summary>
        [SerializeField]
        private string[] hiddenLanguages = new string[] { "hi" };

        private List<string> langCodes;
        private Dictionary<string, string> langDict;

        private Button thisButton;
        private TMPro.TextMeshProUGUI label;

        private void Awake()
        {
            if (TryGetComponent<Button>(out thisButton))
            {
                // The label is looked up on the button's own GameObject, not among its children;
                // if none is there, Refresh disables the button instead.
                label = thisButton.GetComponent<TMPro.TextMeshProUGUI>();
            }

            if (LanguageManager.HasInstance)
            {
                HandleLanguageChanged(LanguageManager.Instance);
            }
        }

        private void Start()
        {
            if (LanguageManager.HasInstance)
            {
                langCodes = LanguageManager.Instance.GetSupportedLanguages().ConvertAll(c => c.languageCode);
                foreach (string lc in hiddenLanguages)
                {
                    langCodes.Remove(lc);
                }
            }

            Refresh();
        }

        private void OnEnable()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage += HandleLanguageChanged;
            }

            Refresh();
        }

        private void OnDisable()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
            }
        }

        public void OnMove(AxisEventData evtData)
        {
            if (evtData.moveDir == MoveDirection.Left)
            {
                // Left steps backwards and right forwards. Passing true also runs the matching
                // arrow button's UIEffectHandler, so the move looks like pressing that arrow.
                ActivatePrevLanguage(true);
            }
            else if (evtData.moveDir == MoveDirection.Right)
            {
                ActivateNextLanguage(true);
            }
        }
        
        public void Refresh()
        {
            if (LanguageManager.HasInstance && (label != null))
            {
                string langName = LanguageManager.Instance.CurrentlyLoadedCulture.englishName;
                if (displayNativeLanguageName)
                {
                    langName = LanguageManager.Instance.CurrentlyLoadedCulture.nativeName;
                    if (LanguageManager.Instance.ShouldApplyArabicLigatures)
                    {
                        // Native names in Arabic script get ligature shaping and reversing before
                        // they go into the label.
                        langName = langName.ApplyArabicLigaturesAndReverse();
                    }
                }
                label.text = langName;
            }
            else
            {
                // Reached without a manager or without a label. The button then stays
                // non-interactable, as nothing here sets it back to true.
                thisButton.interactable = false;
            }
        }

        public void ActivateNextLanguage(bool doEffect = false)
        {
            if (doEffect && nextLangButton)
            {
                // KISS... special pleading to avoid writing custom inputmodule yet again -_-
                if (nextLangButton.TryGetComponent<UIEffectHandler>(out var nextBtnEffect))
                {
                    nextBtnEffect.DoEffect();
                }
            }

            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.ChangeLanguage(GetNextLanguageCode());
            }

            // Refreshed directly as well, so the label is current whether or not a change
            // notification reaches this handler.
            Refresh();
        }

        public void ActivatePrevLanguage(bool doEffect = false)
        {
            if (doEffect && prevLangButton)
            {
                if (prevLangButton.TryGetComponent<UIEffectHandler>(out var prevBtnEffect))
                {
                    prevBtnEffect.DoEffect();
                }
            }

            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.ChangeLanguage(GetNextLanguageCode(true));
            }

            Refresh();
        }

        private void HandleLanguageChanged(LanguageManager lmgr)
        {
            Refresh();
            if (lmgr != null)
            {
                Debug.LogFormat("LanguageManager: language changed to '{0}'", lmgr.CurrentlyLoadedCulture.languageCode);
            }
        }

        private string GetNextLanguageCode(bool reverse = false)
        {
            if (LanguageManager.HasInstance)
            {
                SmartCultureInfo cur = LanguageManager.Instance.CurrentlyLoadedCulture;

                // IndexOf gives -1 when the current code isn't in the list, so forward yields 0
                // and reverse yields -2, which wraps to the last entry. With [en, de, fr]: fr
                // forward is 3, wrapping to 0 (en); en reverse is -1, wrapping to 2 (fr).
                int nextIx = langCodes.IndexOf(cur.languageCode) + (reverse ? -1 : 1);
                if (nextIx < 0)
                {
                    nextIx = langCodes.Count - 1;
                }
                else if (nextIx >= langCodes.Count)
                {
                    nextIx = 0;
                }

                return langCodes[nextIx];
            }

            // Should not really be able to end up here...
            return LanguageManager.DefaultLanguage;
        }
    }
}
