/*
 * Checks how TutorialManager picks tutorial keys and texts by writing straight into the loaded
 * language's private text table, which the constructor fetches by reflection. Each tutorial except
 * None must yield text and block. A language text, or its alternative, replaces the fallback once
 * present.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SmartLocalization;
using SYDATO.Game.Localization;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rules
{
    // Which text a tutorial screen shows: the language's (alternative) text, else the English fallback.
    public class TutorialRulesTests
    {
        readonly Dictionary<string, string> texts;

        public TutorialRulesTests()
        {
            Host.Reset();
            // The loaded language's table, as a language file would fill it.
            texts = (Dictionary<string, string>)typeof(LanguageManager)
                .GetField("texts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LanguageManager.Instance);
        }

        [Fact]
        public void EveryTutorialHasAnEnglishFallbackAndBlocks()
        {
            foreach (TutorialID id in Enum.GetValues(typeof(TutorialID)))
            {
                // None is not a tutorial, which is why the count check below subtracts one.
                if (id == TutorialID.None) continue;
                Assert.False(string.IsNullOrEmpty(TutorialManager.GetLocalizedTutorialText(id)));
                Assert.True(TutorialManager.IsBlocking(id));
            }
            Assert.Equal(TutorialManager.AvailableTutorialCount, Enum.GetValues(typeof(TutorialID)).Length - 1);
        }

        [Fact]
        public void LanguageTextWinsAndAltTextOnlyWhenItExists()
        {
            string key = LocalizedKeyProvider.ToTutorialKey("Goal");
            string altKey = LocalizedKeyProvider.ToTutorialKey("Goal", true);
            // With no alternative text in the table, asking for the alternative still yields the
            // plain key.
            Assert.Equal(key, TutorialManager.GetLocalizedKey(TutorialID.Goal, true));

            texts[key] = "Leave now";
            Assert.Equal("Leave now", TutorialManager.GetLocalizedTutorialText(TutorialID.Goal, true));

            texts[altKey] = "Or stay";
            Assert.Equal(altKey, TutorialManager.GetLocalizedKey(TutorialID.Goal, true));
            Assert.Equal("Or stay", TutorialManager.GetLocalizedTutorialText(TutorialID.Goal, true));
            // Without the alternative flag the plain text is used, even though an alternative now
            // exists.
            Assert.Equal("Leave now", TutorialManager.GetLocalizedTutorialText(TutorialID.Goal));
        }
    }
}
