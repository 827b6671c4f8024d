/*
 * Attaches a localizable description to a GameObject and keeps its text in step with the current
 * language. Awake names the record after the sibling IDescribable component and checks whether the
 * object is level-related. The handler follows language changes only while enabled. Localize
 * remembers the culture it used, so repeated notifications for the same language do nothing. Each
 * successful localization or replacement raises OnDescriptionChanged.
 */
using SYDATO.Game.Localization;
using System;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using SmartLocalization;
using UnityEngine;

namespace SYDATO.Game
{
	public class DescriptionHandler : MonoBehaviour, ILocalizable
	{
		protected const string UndefinedLogicName = "<UndefinedName>";
		[SerializeField][HideInInspector] private bool _levelViewMode;
		[SerializeField] private bool explicitLogicName;
		/// <summary>
		/// The attribute points at _levelViewMode, so the editor preview follows that hidden flag.
		/// </summary>
		[SerializeField] [DescriptionPreview("_levelViewMode",60,true)] private DescriptionRecord _description;
		/// <summary>
		/// True when the object also carries a level root, level select button or loading screen.
		/// That choice makes Localize look up level text by scene name instead of by logic name.
		/// </summary>
		private bool isLevelDescription;
		
		public Action<DescriptionHandler> OnDescriptionChanged;
		/// <summary>
		/// Starts empty so that the first language notification always triggers Localize.
		/// </summary>
		private string currentLanguageCode = string.Empty;

		protected virtual void Awake()
		{
			if (this._description != null)
			{
				_description.SetLogicName(this.GetLogicName());
			}
			
			// Decided once in Awake, so components added later do not change which localization
			// path is used.
			isLevelDescription = (GetComponent<LevelRoot>() != null || GetComponent<LevelSelectButton>() != null || GetComponent<LevelLoadingScreen>() != null);
		
			if (LanguageManager.HasInstance)
			{
				HandleLanguageChanged(LanguageManager.Instance);
			}
		}
		
		protected virtual void OnEnable()
		{
			if (LanguageManager.HasInstance)
			{
				// Removing the handler before adding it keeps one subscription even if OnEnable
				// runs again without OnDisable in between.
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

		#region Properties
		
		/// <summary>
		/// A LocalizedKeyProvider on the same object takes precedence; otherwise the logic name
		/// from IDescribable is the key.
		/// </summary>
		public string LocalizedKey
		{
			get
			{
				var keyProvider = GetComponent<LocalizedKeyProvider>();
				if (keyProvider != null)
				{
					return keyProvider.LocalizedKey;
				}
				return GetLogicName();
			}
		}
		
		public DescriptionRecord Description
		{
			get { return _description; }
		}

		public IconDefinition Icon
		{
			get
			{
				if (_description == null)
				{
					return null;
				}
				
				return _description.Icon;
			}
		}
		
		public string PrettyName
		{
			get
			{
				if (_description == null)
				{
					return GetLogicName();
				}
				
				return _description.PrettyName;
			}
		}
		
		public void SetDescription(DescriptionRecord newDescription)
		{
			// Stores a copy, so later changes to the caller's record do not affect this handler.
			this._description = new DescriptionRecord(newDescription);
			if (OnDescriptionChanged != null)
			{
				OnDescriptionChanged(this);
			}
		}

		#endregion


		/// <summary>
		/// Falls back to the UndefinedLogicName placeholder, and logs an error, when no
		/// IDescribable component is present.
		/// </summary>
		public string GetLogicName()
		{
			IDescribable gc = GetComponent<IDescribable>();
			if (gc != null)
			{
				return gc.GetLogicName();

			}
			Debug.LogErrorFormat("DescriptionHandler: no component found that implements IDescribable on GameObject {0}", gameObject.name);
			return UndefinedLogicName;
		}

		public string GetLevelName()
		{
			return GetComponent<IDescribable>().GetLevelName();
		}

		public void SetLevelViewMode(bool flag)
		{
			this._levelViewMode = flag;
		}

		public void Localize()
		{
			if (this._description != null && LanguageManager.HasInstance)
			{
				// Recorded before localizing, so HandleLanguageChanged can skip a later
				// notification for the same culture.
				currentLanguageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
				
				// The scene name is computed and uppercased on both paths, but only the level path
				// uses it.
				string sceneName = GetLevelName().ToUpperInvariant();

				if (isLevelDescription)
				{
					LanguageResolverBase.LocalizeLevelDescription(this._description, sceneName);
				}
				else
				{
					var key = this._description.LogicName;
					LanguageResolverBase.LocalizeDescription(this._description, key);
				}
				
				if (OnDescriptionChanged != null)
				{
					OnDescriptionChanged(this);
				}
			}
		}
		
		protected virtual void HandleLanguageChanged(LanguageManager langMgr)
		{
			if (!currentLanguageCode.Equals(langMgr.CurrentlyLoadedCulture.languageCode))
			{
				Localize();
			}
		}
	}
}
