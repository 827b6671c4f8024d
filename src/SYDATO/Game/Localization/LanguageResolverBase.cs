/*
 * Keeps a component's text in step with the SmartLocalization LanguageManager and fills
 * description records from its string table. A subclass gets HandleLanguageChanged once in Awake,
 * if a manager exists by then, and again on each language change while it is enabled. The two
 * static helpers build keys through LocalizedKeyProvider and copy a translation into a field only
 * when the manager has that key, so fields without a key keep their earlier text.
 */
using SmartLocalization;
using UnityEngine;
using SYDATO.Game.GenericNames;

namespace SYDATO.Game.Localization
{
	public abstract class LanguageResolverBase : MonoBehaviour, ILocalizable
	{
		/// <summary>
		/// Exposed for ILocalizable; this base class never reads it itself.
		/// </summary>
		public abstract string LocalizedKey { get; }

		protected virtual void Awake()
		{
			if (LanguageManager.HasInstance)
			{
				HandleLanguageChanged(LanguageManager.Instance);
			}
		}

		protected virtual void OnEnable()
		{
			if (LanguageManager.HasInstance)
			{
				// Removing before adding keeps this instance subscribed at most once, even if
				// OnEnable runs again without an OnDisable in between.
				LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
				LanguageManager.Instance.OnChangeLanguage += HandleLanguageChanged;
			}
		}

		protected virtual void OnDisable()
		{
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;
			}
		}

		/// <summary>
		/// LanguageManager.Instance is used without a null check here. With clone false, the
		/// caller's record is changed and returned. With clone true, a new record made by the copy
		/// constructor is filled instead.
		/// </summary>
		public static DescriptionRecord LocalizeLevelDescription(DescriptionRecord source, string levelName, bool clone = false)
		{
			var languageMgr = LanguageManager.Instance;
			var obj = clone ? new DescriptionRecord(source) : source;

			// Level keys use the upper-cased name, so "level03" and "Level03" both look up
			// "LEVEL03". A null levelName throws here.
			var levelId = levelName.ToUpperInvariant();
			var key = LocalizedKeyProvider.BuildKey(levelId, LocalizedKeyProvider.ToKey(TextCategory.Title));
			if (languageMgr.HasKey(key))
			{
				obj.LevelTitle = languageMgr.GetTextValue(key);
			}
			key = LocalizedKeyProvider.BuildKey(levelId, LocalizedKeyProvider.ToKey(TextCategory.Briefing));
			if (languageMgr.HasKey(key))
			{
				obj.BriefingText = languageMgr.GetTextValue(key);
			}
			key = LocalizedKeyProvider.BuildKey(levelId, LocalizedKeyProvider.ToKey(TextCategory.PicText));
			if (languageMgr.HasKey(key))
			{
				obj.SubTitleText = languageMgr.GetTextValue(key);
			}
			key = LocalizedKeyProvider.BuildKey(levelId, LocalizedKeyProvider.ToKey(TextCategory.HintText));
			if (languageMgr.HasKey(key))
			{
				obj.HintText = languageMgr.GetTextValue(key);
			}
			key = LocalizedKeyProvider.BuildKey(levelId, LocalizedKeyProvider.ToKey(TextCategory.LockedText));
			if (languageMgr.HasKey(key))
			{
				obj.LevelLockedText = languageMgr.GetTextValue(key);
			}

			return obj;
		}

		/// <summary>
		/// Each of the five fields is tried first with a key built from baseKey, the category and
		/// the record's own LocalizedKey, then with the generic key for that category. The first
		/// key found in the table wins, and if neither exists the field is left as it was.
		/// </summary>
		public static DescriptionRecord LocalizeDescription(DescriptionRecord source, string baseKey = null, bool clone = false)
		{
			var languageMgr = LanguageManager.Instance;
			var obj = clone ? new DescriptionRecord(source) : source;

			var commonKey = obj.LocalizedKey;
			var key = LocalizedKeyProvider.BuildKey(baseKey, LocalizedKeyProvider.ToKey(TextCategory.Name), commonKey);
			if (!languageMgr.HasKey(key))
			{
				key = LocalizedKeyProvider.ToGenericKey(LocalizedKeyProvider.ToKey(TextCategory.Name), commonKey);
			}
			if (languageMgr.HasKey(key))
			{
				obj.PrettyName = languageMgr.GetTextValue(key);
			}

			key = LocalizedKeyProvider.BuildKey(baseKey, LocalizedKeyProvider.ToKey(TextCategory.Description), commonKey);
			if (!languageMgr.HasKey(key))
			{
				key = LocalizedKeyProvider.ToGenericKey(LocalizedKeyProvider.ToKey(TextCategory.Description), commonKey);
			}
			if (languageMgr.HasKey(key))
			{
				obj.DescriptionText = languageMgr.GetTextValue(key);
			}

			key = LocalizedKeyProvider.BuildKey(baseKey, LocalizedKeyProvider.ToKey(TextCategory.With), commonKey);
			if (!languageMgr.HasKey(key))
			{
				key = LocalizedKeyProvider.ToGenericKey(LocalizedKeyProvider.ToKey(TextCategory.With), commonKey);
			}
			if (languageMgr.HasKey(key))
			{
				obj.WithText = languageMgr.GetTextValue(key);
			}

			key = LocalizedKeyProvider.BuildKey(baseKey, LocalizedKeyProvider.ToKey(TextCategory.Wrong), commonKey);
			if (!languageMgr.HasKey(key))
			{
				key = LocalizedKeyProvider.ToGenericKey(LocalizedKeyProvider.ToKey(TextCategory.Wrong), commonKey);
			}
			if (languageMgr.HasKey(key))
			{
				obj.WrongText = languageMgr.GetTextValue(key);
			}

			key = LocalizedKeyProvider.BuildKey(baseKey, LocalizedKeyProvider.ToKey(TextCategory.Hide), commonKey);
			if (!languageMgr.HasKey(key))
			{
				key = LocalizedKeyProvider.ToGenericKey(LocalizedKeyProvider.ToKey(TextCategory.Hide), commonKey);
			}
			if (languageMgr.HasKey(key))
			{
				obj.HideText = languageMgr.GetTextValue(key);
			}

			return obj;
		}

		/// <summary>
		/// Empty hook that subclasses override to reapply their text for the manager passed in.
		/// </summary>
		protected virtual void HandleLanguageChanged(LanguageManager lmgr)
		{

		}
	}
}
