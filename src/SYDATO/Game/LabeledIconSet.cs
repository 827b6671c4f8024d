/*
 * Holds a set of labeled icons keyed by name, with names compared case-insensitively. It offers
 * lookup by name or by sprite, enumeration, bulk replacement and localization of every label. The
 * dictionary may be null until Add, SetIcons or Initialize creates it. The null-safe members check
 * for that first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using SmartLocalization;
using UnityEngine;

namespace SYDATO.Game
{
	public class LabeledIconSet : ScriptableObject, IEnumerable
	{
		[System.Serializable]
		public class LabeledIconsDictionary : Core.SerializableDictionaryEx<string, LabeledIconDefinition>
		{
			public LabeledIconsDictionary()
				: base(System.StringComparer.InvariantCultureIgnoreCase)
			{
			}
		}
		
		[SerializeField] 
		[DrawKeyAsProperty] 
		[ID("_name")] 
		protected LabeledIconsDictionary _iconDefinitions;
		
		/// <summary>
		/// A null or empty name returns null without touching the dictionary.
		/// </summary>
		public LabeledIconDefinition GetIconByName(string iconName)
		{
			if (string.IsNullOrEmpty(iconName))
			{
				return null;
			}
			
			LabeledIconDefinition retVal;
			if (_iconDefinitions.TryGetValue(iconName, out retVal))
			{
				return retVal;
			}
			return null;
		}
		
		public LabeledIconDefinition GetIconBySprite(Sprite sprite)
		{
			if (sprite == null)
			{
				return null;
			}
			
			// A linear scan that returns the first icon whose sprite is the same Unity object.
			foreach (var icon in _iconDefinitions.Values)
			{
				if (icon.Sprite == null)
				{
					continue;
				}
				
				if (icon.Sprite == sprite)
				{
					return icon;
				}
			}
			return null;
		}
		
		#region IEnumerable<IconDefinition> implementation

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<LabeledIconDefinition> GetEnumerator()
		{
			return _iconDefinitions.Values.GetEnumerator();
		}

		#endregion

		#region Properties

		public int Count
		{
			get { return _iconDefinitions == null ? 0 : _iconDefinitions.Count; }
		}

		#endregion

		/// <summary>
		/// Replaces the whole contents; the parameter shadows the field, so this always goes
		/// through SetIcons.
		/// </summary>
		public virtual void Initialize(IEnumerable<LabeledIconDefinition> _iconDefinitions)
		{
			this.SetIcons(_iconDefinitions);
		}
		
		/// <summary>
		/// When the name is already taken, the stored icon is returned and the argument is dropped,
		/// so callers should use the return value.
		/// </summary>
		public LabeledIconDefinition Add(LabeledIconDefinition icon)
		{
			if (icon == null)
			{
				return null;
			}
			
			if (_iconDefinitions == null)
			{
				_iconDefinitions = new LabeledIconsDictionary();
				_iconDefinitions.Add(icon.Name, icon);
				return icon;
			}
			
			LabeledIconDefinition existing;
			if (_iconDefinitions.TryGetValue(icon.Name, out existing))
			{
				return existing;
			}

			_iconDefinitions.Add(icon.Name, icon);
			return icon;
		}
		
		public void Remove(LabeledIconDefinition icon)
		{
			if (_iconDefinitions == null)
			{
				return;
			}
			
			_iconDefinitions.Remove(icon.Name);
		}

		/// <summary>
		/// Any previous contents are discarded before the new icons are added under their names.
		/// </summary>
		public void SetIcons(IEnumerable<LabeledIconDefinition> newIcons)
		{
			if (_iconDefinitions == null)
			{
				_iconDefinitions = new LabeledIconsDictionary();
			}
			else
			{
				_iconDefinitions.Clear();
			}
			
			foreach (var icon in newIcons)
			{
				_iconDefinitions.Add(icon.Name, icon);
			}			
		}

		/// <summary>
		/// Localizes each label in place, so lookups made later return the localized text.
		/// </summary>
		public void Localize(LanguageManager lmgr)
		{
			if (_iconDefinitions == null || _iconDefinitions.Count == 0)
			{
				return;
			}

			foreach (var item in _iconDefinitions.Values)
			{
				item.Localize(lmgr);
			}
		}
		
		/// <summary>
		/// Returns a new list even when the set is empty, never null.
		/// </summary>
		public List<LabeledIconDefinition> ToList()
		{
			if (_iconDefinitions == null || _iconDefinitions.Count == 0)
			{
				return new List<LabeledIconDefinition>();
			}
			
			var list = _iconDefinitions.Values.ToList();
			return list;
		}
		
		/// <summary>
		/// Appends to the caller's list without clearing it, and skips icons without a sprite.
		/// </summary>
		public void GetSprites(List<Sprite> sprites)
		{
			if (_iconDefinitions == null || _iconDefinitions.Count == 0)
			{
				return;
			}
			
			foreach (var iconDef in _iconDefinitions.Values)
			{
				if (iconDef.Sprite == null)
				{
					continue;
				}
				
				sprites.Add(iconDef.Sprite);
			}
		}
	}
}
