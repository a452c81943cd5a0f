/*
 * Exercises the shared TranslationManager: keys resolve through a resx provider in the current
 * culture, and LanguageChanged fires only on a real culture change.
 */
using System;
using System.Globalization;
using MN8.Shared.Translation;
using Xunit;

namespace MN8.Shared.Tests
{
    // TranslationManager is one instance: its tests stay in this class, which runs them one after another
    public class TranslationTests
    {
        private readonly TranslationManager _manager = TranslationManager.Instance;

        [Fact]
        public void KeysAreTranslatedIntoTheCurrentLanguage()
        {
            _manager.TranslationProvider = new ResxTranslationProvider("MN8.Shared.Tests.Strings", typeof(TranslationTests).Assembly);
            _manager.CurrentLanguage = new CultureInfo("en");
            Assert.Equal("Altitude", "altitude".Translate());
            _manager.CurrentLanguage = new CultureInfo("de");
            // Lookup ignores key case, so the uppercase key still finds the German entry.
            Assert.Equal("Höhe", "ALTITUDE".Translate());
            // A key with no entry comes back unchanged.
            Assert.Equal("NoSuchKey", "NoSuchKey".Translate());
        }

        [Fact]
        public void LanguageChangedIsRaisedForAnotherLanguageOnly()
        {
            int raised = 0;
            EventHandler count = (sender, e) => raised++;
            // Fixing en before subscribing makes the first switch to de a real change, whatever
            // state another test left.
            _manager.CurrentLanguage = new CultureInfo("en");
            _manager.LanguageChanged += count;
            _manager.CurrentLanguage = new CultureInfo("de");
            // Setting an equal culture again raises nothing, which keeps the count at 1.
            _manager.CurrentLanguage = new CultureInfo("de");
            _manager.LanguageChanged -= count;
            Assert.Equal(1, raised);
        }
    }
}
