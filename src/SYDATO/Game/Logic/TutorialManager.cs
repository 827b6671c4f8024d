/*
 * Supplies tutorial text by TutorialID, preferring the SmartLocalization string table and falling
 * back to built-in English strings. GetLocalizedKey picks the alternate key when the table has it
 * and the plain key otherwise. GetLocalizedTutorialText resolves a key through GetLocalizedKey and
 * returns the table value. When there is no manager or no key, it logs a warning and returns the
 * built-in text.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using SYDATO.Game.Localization;

namespace SYDATO.Game.Logic {

	public static class TutorialManager
	{
		/// <summary>
		/// Enum.GetValues runs on each read, and the result is its count minus one.
		/// </summary>
		public static int AvailableTutorialCount { get { return Enum.GetValues(typeof(TutorialID)).Length - 1; } }

		/// <summary>
		/// The plain key is returned even when the table lacks it, so callers still check HasKey.
		/// With getAltKey false, both calls build the same key.
		/// </summary>
		public static string GetLocalizedKey(TutorialID id, bool getAltKey = false)
		{
			var key = LocalizedKeyProvider.ToTutorialKey(id.ToString(), getAltKey);
			if (LanguageManager.Instance != null && LanguageManager.Instance.HasKey(key))
			{
				return key;
			} else {
				return LocalizedKeyProvider.ToTutorialKey(id.ToString()); // These are always the current language values
			}
		}

		/// <summary>
		/// Built-in text keyed by id. None maps to null, and an id without an entry makes the
		/// indexers below throw KeyNotFoundException.
		/// </summary>
		static readonly Dictionary<TutorialID, string> FallbackTexts = new Dictionary<TutorialID, string>
		{
			{TutorialID.None, null},
			{ TutorialID.Alert, "One of the tricks that you’ve setup is about to kick-in. Take a break from the action and enjoy the show!" },
			{ TutorialID.Avoid, "Watch out! Mr. Rottweiler, our enemy, is moving. Better stay in rooms that are safe." },
			{ TutorialID.Beating, "Interesting. It seems that other characters provide fresh opportunities for laying into Rottweiler." },
			{ TutorialID.Chain, "Set up uninterrupted chains of tricks and watch Rottweiler’s freak outs get even wilder. Push him to his limits to increase your scores." },
			{ TutorialID.Collect, "The items you find are collected in your inventory. Many objects in the environment can be " +
							"combined with items to set up a trick."},
			{ TutorialID.Combine, "Some objects can be combined with items to result in a brand new item!" },
			{ TutorialID.Combo, "Some tricks are not so straightforward. Sometimes they need to be triggered by another trick." },
			{ TutorialID.Container, "Pick up items, they will come in useful for setting up tricks." },
			{ TutorialID.Escape, "Uh oh! This is serious! Make a sharp exit or get caught." },
			{ TutorialID.Explore, "Intruders are the last thing on Rottweiler’s mind. He’s just settling in for another lazy day. Let’s " +
							"sneak around and spot opportunities for booby traps." },
			{ TutorialID.Goal, "Well done! You could now secure your score by leaving through the front door or an exit point. Stay if you want to play on and get a better result." },
			{ TutorialID.Habits, "If there’s one thing I know about Mr. Rottweiler, it’s that he’s a creature of habit. He does one " +
							"thing and then something else. And when he's done with all of it he will start over again." },
			{ TutorialID.Hide, "In hideouts like this you can stay away from trouble." },
			{ TutorialID.Lives, "One life gone, you’re lucky to have three." },
			{ TutorialID.MinigameDexterity, "Take a risk and try to manipulate this object. Try to keep the icon on target or you’ll be in trouble." },
			{ TutorialID.MinigameHide, "This hide away is risky. Keep the ball from falling off the see-saw or you’ll be taking a tumble out of the hideout too." },
			{ TutorialID.MinigameSearch, "Search this object and gain a useful item. Scroll the wheels up and down and line up the same icon in each row." },
			{ TutorialID.Perishable, "Time ran out. This trick requires good timing, if you set it up too early the whole trick undoes." },
			{ TutorialID.Setup, "Well done you just setup your first trick, it’s just a simple matter of combining the right things." },
			{ TutorialID.Sneak, "Uh oh! We’d be in trouble if it wasn’t for the fact that everyone takes a nap from time to time - going to have to be stealthy or risk a rude awakening." }
		};

		public static string GetFallbackText(TutorialID id)
		{
			return FallbackTexts[id];
		}

		////////////////////////
		// Tutorial manager:	// for other stuff. Enable/Disable button prompts, and other prompts
		public static bool IsBlocking(TutorialID id)
		{
			// Only a default case exists, so every id returns true.
			switch (id)
			{
				default:
					return true;
			}
		}

		/// <summary>
		/// With altVersion set, the alternate key is used only if the table has it. The result can
		/// be null for None, whose built-in text is null.
		/// </summary>
		public static string GetLocalizedTutorialText(TutorialID id, bool altVersion = false)
		{
			var theLocalizationMgr = LanguageManager.Instance;
			if (theLocalizationMgr != null )
			{
				var key = GetLocalizedKey(id);
				if (altVersion)
				{
					var altKey = GetLocalizedKey(id, true);
					if (theLocalizationMgr.HasKey(altKey))
					{
						key = altKey;
					}
				}

				if (theLocalizationMgr.HasKey(key)) {
					return theLocalizationMgr.GetTextValue(key, true);
				}
			}
			// Reached both when no manager exists and when neither key is in the table.
			Debug.LogWarningFormat("Warning: TutorialHandler: fallback text for tutorial '{0}' used...", id);
			return FallbackTexts[id];
		}
	} // TutorialManager
} // namespace
