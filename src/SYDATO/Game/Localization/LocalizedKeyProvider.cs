/*
 * Builds "|"-joined localization keys and exposes the text component a localized label writes to.
 * Awake caches a TextMeshProUGUI and falls back to a legacy UI Text. The two typed getters cast
 * that one cached object, so at most one of them returns non-null. Every static key helper ends in
 * BuildKey. Nested BuildKey results are flattened, so a category plus parts becomes one flat key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using SYDATO.Game;
using SYDATO.Game.GenericNames;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using Animancer;

namespace SYDATO.Game.Localization
{
	public class LocalizedKeyProvider : LocalizedBase, ILocalizable
	{
		public const string Separator = "|";

		public const string CategoryGeneric = "GENERIC";
		public const string CategoryHintIcon = CategoryGeneric + Separator + "HINTICON";
		public const string CategoryName = "NAME";
		public const string CategoryTutorial = "TUTORIAL";
		public const string CategoryUI = "UI";
		public const string CategoryWith = "WITH";
		public const string CategoryWrong = "WRONG";

		public const string AltKeyAppendix = "ALT";
		#region fields
		private UnityEngine.Object _objectToLocalize;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			// The TextMeshPro component is preferred. The legacy Text is only looked up when no
			// TextMeshProUGUI is found, and _objectToLocalize stays null when neither exists.
			_objectToLocalize = GetComponent<TextMeshProUGUI>();

			if (_objectToLocalize == null)
				_objectToLocalize = GetComponent<Text>();
		}
		#endregion

		#region ILocalizable implementation
		public UnityEngine.Object ObjectToLocalize => _objectToLocalize;

		public TMPro.TMP_Text GetTMPText() { return _objectToLocalize as TMPro.TMP_Text; }
		public UnityEngine.UI.Text GetText() { return _objectToLocalize as UnityEngine.UI.Text; }
		#endregion

		#region datapath and key methods
		/// <summary>
		/// Null or empty parts are skipped, so ("UI", "", "Menu") gives "UI|Menu|" in the loop and
		/// "UI|Menu" after the trim. All-empty input yields an empty string.
		/// </summary>
		public static string BuildKey(params string[] idParts)
		{
			string key = String.Empty;
			for (int i = 0; i < idParts.Length; i++)
			{
				if ( !String.IsNullOrEmpty(idParts[i]) )
					key = String.Concat(key, idParts[i], Separator);
			}
			// Drops the trailing separator. The length check keeps Remove from getting -1 when no
			// part was appended.
			if (key.Length > 0)
				key = key.Remove(key.Length-1);
			return key;
		}
		#region string all lower case in source data !

		public static string ToKey(SYDATO.Game.GenericNames.TextCategory textCat)
		{
			// Uses the enum member's name, upper-cased, not its numeric value.
			return textCat.ToString().ToUpperInvariant();
		}
		public static string ToAlternativeKey(params string[] names)
		{
			// The suffix is appended outside BuildKey, so empty names produce "|ALT".
			return BuildKey(names) + Separator + AltKeyAppendix;
		}
		public static string ToTutorialKey(string tutorialName, bool altKey = false)
		{
			if (altKey)
				return BuildKey(CategoryTutorial, tutorialName, AltKeyAppendix);

			return BuildKey(CategoryTutorial, tutorialName);
		}
		public static string ToHintIconKey(string iconName)
		{
			return BuildKey(CategoryHintIcon, iconName);
		}
		public static string ToUIKey(params string[] names)
		{
			// ("Options", "Title") gives "UI|Options|Title". With no names the inner key is empty
			// and is skipped, leaving just "UI".
			return BuildKey(CategoryUI, BuildKey(names));
		}
		public static string ToLevelKey(string levelName, params string[] names)
		{
			// Only the level name is upper-cased; the other parts keep their case. A null
			// levelName throws here.
			return BuildKey(levelName.ToUpperInvariant(), BuildKey(names));
		}
		public static string ToGenericKey(params string[] names)
		{
			return BuildKey(CategoryGeneric, BuildKey(names));
		}
		#endregion
		#endregion
	}
}
