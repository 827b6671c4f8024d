// Stand-in for SmartLocalization's LanguageManager (the Smart Localization asset is not available outside Unity).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    // Data (Resources): "SmartLocalization/Cultures" lists the languages, one "code=english name|native name" a line;
    // "SmartLocalization/Language_<code>" holds that language's texts, one "key=text" a line ("\n" in a text is a line break).
    public class LanguageManager : MonoBehaviour
    {
        public static string DefaultLanguage = "en";

        private const string ResourceFolder = "SmartLocalization/";

        private static LanguageManager instance;

        public ChangeLanguageEventHandler OnChangeLanguage;

        private List<SmartCultureInfo> cultures;
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        private Dictionary<string, string> fallbackTexts;

        public static bool HasInstance => instance != null;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(nameof(LanguageManager));
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    instance.Load(DefaultLanguage);
                }
                return instance;
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public bool EnableAutoLigatures { get; set; }

        public bool ShouldApplyArabicLigatures => EnableAutoLigatures && CurrentlyLoadedCulture != null && CurrentlyLoadedCulture.languageCode == "ar";

        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string value) ? value : null;
        }

        public string GetTextValue(string key, bool useFallbackLanguage)
        {
            string value = GetTextValue(key);
            if (value == null && useFallbackLanguage && key != null)
            {
                fallbackTexts ??= ReadTable(DefaultLanguage);
                fallbackTexts.TryGetValue(key, out value);
            }
            return value;
        }

        public bool HasKey(string key)
        {
            return key != null && texts.ContainsKey(key);
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return new List<SmartCultureInfo>(Cultures);
        }

        public bool IsCultureSupported(string languageCode)
        {
            return FindCulture(languageCode) != null;
        }

        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            return FindCulture(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            ChangeLanguage(cultureInfo.languageCode);
        }

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
            {
                Debug.LogError("LanguageManager: language not supported: " + languageCode);
                return;
            }
            OnChangeLanguage?.Invoke(this);
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        private bool Load(string languageCode)
        {
            SmartCultureInfo culture = FindCulture(languageCode);
            if (culture == null)
                return false;
            texts = ReadTable(culture.languageCode);
            CurrentlyLoadedCulture = culture;
            return true;
        }

        private SmartCultureInfo FindCulture(string languageCode)
        {
            return Cultures.Find(c => string.Equals(c.languageCode, languageCode, StringComparison.OrdinalIgnoreCase));
        }

        private List<SmartCultureInfo> Cultures
        {
            get
            {
                if (cultures == null)
                {
                    cultures = new List<SmartCultureInfo>();
                    foreach (KeyValuePair<string, string> line in ReadLines(ResourceFolder + "Cultures"))
                    {
                        string[] names = line.Value.Split('|');
                        cultures.Add(new SmartCultureInfo(line.Key, names[0], names.Length > 1 ? names[1] : names[0]));
                    }
                    if (cultures.Count == 0)
                        cultures.Add(new SmartCultureInfo(DefaultLanguage, DefaultLanguage, DefaultLanguage));
                }
                return cultures;
            }
        }

        private static Dictionary<string, string> ReadTable(string languageCode)
        {
            var table = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> line in ReadLines(ResourceFolder + "Language_" + languageCode))
                table[line.Key] = line.Value.Replace("\\n", "\n");
            return table;
        }

        private static IEnumerable<KeyValuePair<string, string>> ReadLines(string resourcePath)
        {
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
                yield break;
            foreach (string line in asset.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    yield return new KeyValuePair<string, string>(line.Substring(0, split).Trim(), line.Substring(split + 1).TrimEnd('\r'));
            }
        }
    }
}
