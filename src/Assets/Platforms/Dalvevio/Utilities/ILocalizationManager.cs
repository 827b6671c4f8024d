/*
 * Text and voice localisation: translates keys with format parameters, loads key-value data for a
 * language, checks for and adds single translations, and loads lip-sync data as an AssetBundle
 * through a coroutine for a given platform name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Platforms.Dalvevio.Utilities {

	public interface ILocalizationManager {
		string Language { get; set; }

		string VoiceLanguage { get; set; }

		AssetBundle LipSyncFiles { get; }

		bool ShowDebugString { get; set; }

		string TranslateText(string key, params object[] parameters);

		void LoadData(IEnumerable<KeyValuePair<string, string>> data, string language);

		bool HasTranslationFor(string key);

		void AddTranslation(string key, string translation);

		IEnumerator LoadLipSyncFiles(string platformName);
	}

}
