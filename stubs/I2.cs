// Stand-in for I2 Localization (Asset Store): language sources with their languages and terms, the current language,
// and Localize components that show their term in it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2
{
    public class CoroutineManager : MonoBehaviour
    {
        public static CoroutineManager pInstance;
    }
}

namespace I2.Loc
{
    public class LanguageSource : MonoBehaviour
    {
        private readonly List<KeyValuePair<string, string>> languages = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        public void AddLanguage(string languageName, string code) => languages.Add(new KeyValuePair<string, string>(languageName, code));

        public void AddTerm(string term, params string[] translations) => terms[term] = translations;

        public List<string> GetLanguages(bool skipDisabled = true) => languages.Select(language => language.Key).ToList();

        public List<string> GetLanguagesCode(bool allowRegions = true, bool skipDisabled = true) =>
            languages.Select(language => allowRegions ? language.Value : language.Value.Split('-')[0]).ToList();

        internal bool TryTranslate(string term, string language, out string translation)
        {
            string[] translations;
            var index = languages.FindIndex(pair => pair.Key == language);
            translation = terms.TryGetValue(term, out translations) && index >= 0 && index < translations.Length ? translations[index] : null;
            return translation != null;
        }
    }

    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; private set; } = string.Empty;

        public static string CurrentLanguageCode { get; private set; } = string.Empty;

        private static IEnumerable<KeyValuePair<string, string>> Languages =>
            Engine.Find<LanguageSource>(false).SelectMany(source => source.GetLanguages().Zip(source.GetLanguagesCode(), (name, code) => new KeyValuePair<string, string>(name, code)));

        public static string GetLanguageFromCode(string code, bool exactMatch = true) =>
            Languages.FirstOrDefault(language => string.Equals(exactMatch ? language.Value : Part(language.Value), exactMatch ? code : Part(code), StringComparison.OrdinalIgnoreCase)).Key ?? string.Empty;

        public static string GetLanguageCode(string language) => Languages.FirstOrDefault(pair => pair.Key == language).Value ?? string.Empty;

        /// <summary>
        /// rememberLanguage is ignored and nothing goes to PlayerPrefs, unlike I2 Localization,
        /// which remembers the chosen language there for the next start.
        /// </summary>
        public static void SetLanguageAndCode(string language, string code, bool rememberLanguage = true, bool Force = false)
        {
            CurrentLanguage = language;
            CurrentLanguageCode = code;
            if (!Force) return;
            foreach (var localize in Engine.Find<Localize>(true)) localize.OnLocalize(true);
        }

        internal static string Translate(string term)
        {
            string translation = null;
            return Engine.Find<LanguageSource>(false).Any(source => source.TryTranslate(term, CurrentLanguage, out translation)) ? translation : term;
        }

        internal static void Reset() => CurrentLanguage = CurrentLanguageCode = string.Empty;

        private static string Part(string code) => (code ?? string.Empty).Split('-')[0];
    }

    public class Localize : MonoBehaviour
    {
        public string Term;

        public string Translation { get; private set; }

        /// <summary>
        /// Force is ignored here: every call translates the term again.
        /// </summary>
        public void OnLocalize(bool Force = false) => Translation = LocalizationManager.Translate(Term);

        private void OnEnable() => OnLocalize();
    }
}
