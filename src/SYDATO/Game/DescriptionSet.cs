/*
 * Keeps a table of description records keyed by logic name, with keys compared case-insensitively.
 * Records are added, cleaned up and sorted through this class, and found by name or icon name.
 * FindDescription resolves an entity through a fixed order of fallbacks. Records are stored and
 * returned by reference, so changes made by callers write straight into the table.
 */
using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using SYDATO.Game.Localization;
using SYDATO.Core;
using SmartLocalization;
using UnityEngine;

namespace SYDATO.Game
{
	/// <summary>
	/// Global description table.
	/// </summary>
	public class DescriptionSet : ScriptableObject
	{
		[SerializeField]
		[ReadOnly] 
		private string _sourceLevelName;

		[System.Serializable]
		public class DescriptionDictionary : SerializableDictionaryEx<string, DescriptionRecord>
		{
			public DescriptionDictionary() : base(System.StringComparer.InvariantCultureIgnoreCase) { } 
		}

		[SerializeField] 
		[ID("_logicName")] 
		protected DescriptionDictionary descriptions;

		/// <summary>
		/// The dictionary is created if serialization left it null, so the other methods can use it
		/// without checking.
		/// </summary>
		protected void OnEnable()
		{
			if (descriptions == null)
			{
				descriptions = new DescriptionDictionary();
			}
		}

		#region Properties
		
		public string SourceLevelName
		{
			get { return _sourceLevelName; }
		}
		
		#endregion

		/// <summary>
		/// The first record added for a name wins. With update set, the new values are copied into
		/// the existing instance, so references already handed out stay valid. Without update, the
		/// call does nothing. A new record is stored by reference, not copied.
		/// </summary>
		public void Add(DescriptionRecord desc, bool update=false)
		{
			DescriptionRecord existing;
			if (descriptions.TryGetValue(desc.LogicName, out existing))
			{
				if (update)
				{
					existing.CloneFrom(desc);
				}
				return;
			}
			
			descriptions.Add(desc.LogicName, desc);
		}

		public void Add(string name, string prettyName, string textDescription,
			        string withText, string wrongText, string hideText, bool update = false)
		{
			var newRecord = new DescriptionRecord(name, prettyName, textDescription, 
				withText, wrongText, hideText);
			Add(newRecord, update);
		}

		public void Clear()
		{
			this.descriptions.Clear();
		}
		
		public void ClearEmptyEntries()
		{
			// The keys are copied first because removing entries while enumerating the dictionary
			// itself would throw.
			var keys = new List<string>(descriptions.Keys);
			
			foreach (var key in keys)
			{
				if (descriptions[key].IsEmpty)
				{
					descriptions.Remove(key);
				}
			}
		}

		public void SanitizeEntries()
		{
			var keys = new List<string>(descriptions.Keys);
			
			foreach (var key in keys)
			{
				var item = descriptions[key];
				// Repairs records whose logic name is empty by giving them their dictionary key.
				if (string.IsNullOrEmpty(item.LogicName))
				{
					item.SetLogicName(key);
				}
			}
		}

		public void Sort()
		{
			descriptions.Sort();
		}
		
		public void SetSourceLevelName(string levelName)
		{
			this._sourceLevelName = levelName;
		}
		
		public DescriptionRecord FindDescription(GameEntity theEntity)
		{
			if (theEntity == null)
				return null;

			DescriptionRecord retVal = null;

			// Keeps only the part after the last slash: a world name "Room/Table" also tries
			// "Table", and a name without a slash is tried twice unchanged.
			int lastSlash = theEntity.WorldObjectName.LastIndexOf("/");
			var sanitizedGameObjectName = lastSlash  >= 0 ? theEntity.WorldObjectName.Substring(lastSlash+1) : theEntity.WorldObjectName;
			
			// Find description record first by its description name.
			if (theEntity.Description != null && !string.IsNullOrEmpty(theEntity.Description.LogicName))
			{
				retVal = this.GetDescriptionByName(theEntity.Description.LogicName);
			}
				
			if (retVal == null)
			{
				retVal = this.GetDescriptionByName(theEntity.WorldObjectName);
			}
				
			if (retVal == null)
			{
				retVal = this.GetDescriptionByName(sanitizedGameObjectName);
			}
			
			// The last fallback matches by icon name and scans the whole table, so it is the
			// slowest step.
			if (retVal == null && theEntity.Description != null)
			{
				var icoDef = theEntity.Description.IconName;
				
				if (!string.IsNullOrEmpty(icoDef))
				{
					retVal = this.GetDescriptionByIconName(icoDef);
				}
			}
			
			return retVal;
		}
		
		public DescriptionRecord GetDescriptionByName(string descName)
		{
			DescriptionRecord retVal;
			
			// The comparer already ignores case, so lowercasing does not change which entry
			// matches. A null name throws.
			if (descriptions.TryGetValue(descName.ToLowerInvariant(), out retVal))			
			{
				return retVal;
			}
			
			return null;
		}
		
		public DescriptionRecord GetDescriptionByIconName(string iconName)
		{
			// Returns the first match in dictionary order, so if several records share an icon
			// name, which one is returned depends on that order.
			foreach (var descEntry in descriptions.Values)
			{
				if (string.IsNullOrEmpty(descEntry.IconName))
				{
					continue;
				}
				
				if (descEntry.IconName.EqualsIgnoreCase(iconName)) 
				{
					return descEntry;
				}
			}
			
			return null;
		}
		
		public IconDefinition GetIconByIconName(string iconName)
		{
			foreach (var descEntry in descriptions.Values)
			{
				// Skips records without an icon. Unlike GetDescriptionByIconName, records whose
				// icon has an empty name are still compared.
				if (descEntry.Icon == null)
				{
					continue;
				}
				
				if (descEntry.IconName.EqualsIgnoreCase(iconName)) 
				{
					return descEntry.Icon;
				}
			}
			
			return null;
		}

		public List<DescriptionRecord> ToList()
		{
			// A new list that holds the same record instances.
			var list = descriptions.Values.ToList();
			return list;
		}
	}
}
