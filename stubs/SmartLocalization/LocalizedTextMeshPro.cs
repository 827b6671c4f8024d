// Stand-in for SmartLocalization's LocalizedTextMeshPro (the Smart Localization asset is not available outside Unity).
using TMPro;

namespace SmartLocalization
{
    // Puts the text for its key into the TextMeshProUGUI beside it, from its first Start on whenever it is enabled and
    // whenever the language changes; a key without a text leaves the label as it is.
    public class LocalizedTextMeshPro : LocalizedBase
    {
        private const string AlternativeKeySuffix = "|ALT";

        private bool started;

        public bool UseAlternativeKey { get; set; }

        protected virtual void Start()
        {
            started = true;
            Listen();
        }

        protected virtual void OnEnable()
        {
            if (started)
                Listen();
        }

        protected virtual void OnDisable()
        {
            if (LanguageManager.HasInstance)
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }

        public void OnChangeLanguage(LanguageManager languageManager)
        {
            TextMeshProUGUI label = GetComponent<TextMeshProUGUI>();
            if (label == null || languageManager == null || string.IsNullOrEmpty(LocalizedKey))
                return;
            string text = UseAlternativeKey ? languageManager.GetTextValue(LocalizedKey + AlternativeKeySuffix) : null;
            text ??= languageManager.GetTextValue(LocalizedKey);
            if (text != null)
                label.text = text;
        }

        private void Listen()
        {
            LanguageManager languageManager = LanguageManager.Instance;
            languageManager.OnChangeLanguage -= OnChangeLanguage;
            languageManager.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(languageManager);
        }
    }
}
