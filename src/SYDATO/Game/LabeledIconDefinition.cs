/*
 * Adds a label to an icon definition, where the label can be replaced by localized text. The
 * localized value is not serialized, so after loading or copying, LabelText returns the raw label
 * until Localize runs. The lookup key is derived from the icon name.
 */
using System;
using SYDATO.Game.Localization;
using SmartLocalization;
using UnityEngine;

namespace SYDATO.Game
{
	[Serializable]
	public class LabeledIconDefinition : IconDefinition, ILocalizable
	{
		[SerializeField]
		private string _labelText;
		
		[NonSerialized]
		private string _labelTextLocalized;

		public LabeledIconDefinition(string iconName, Sprite iconSprite, string labelText) : base(iconName, iconSprite)
		{
			_labelText = labelText;
			_labelTextLocalized = null;
		}

		/// <summary>
		/// The label is copied only when the source is also labeled. The localized text is never
		/// copied.
		/// </summary>
		public LabeledIconDefinition(IconDefinition src) : base(src)
		{
			if (src is LabeledIconDefinition)
			{
				_labelText = (src as LabeledIconDefinition)._labelText;
			}
		}

		public string LocalizedKey
		{
			get { return LocalizedKeyProvider.ToHintIconKey(_name); }
		}
		
		public string LabelText
		{
			get { return _labelTextLocalized == null ? _labelText : _labelTextLocalized; }
		}

		public override bool IsEmpty
		{
			// Empty only when the base icon is empty and there is no label as well.
			get { return base.IsEmpty && string.IsNullOrEmpty(_labelText); }
		}

		public void Localize(LanguageManager lmgr = null)
		{
			if (lmgr == null)
			{
				// Falls back to the global language manager when none is passed in.
				lmgr = LanguageManager.Instance;
			}
			
			_labelTextLocalized = lmgr.GetTextValue(LocalizedKey, useFallbackLanguage: true);
		}
	}
}
