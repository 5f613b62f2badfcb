/*
 * Chooses the I2 Localization language from the device locale. On awake it finds the
 * LanguageSource under the application manager, points I2's coroutine manager at that object, and
 * applies the language without refreshing the scene. After Start, it applies the language again
 * with a full scene refresh each time the app regains focus. UpdateLocalization tries an exact
 * code match, then a looser match, then falls back to the first language in the source.
 * DoOnDestroy removes all three ApplicationManager subscriptions.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Localization
{
    [Serializable]
    public sealed class LocalizationManager : BaseManager
    {
        private I2.Loc.LanguageSource languageSource;
        
        [SerializeField][LanguageCodeFromScene][UsedImplicitly][Tooltip("This is only for debugging and viewing localization in another language.")] private string forcedDebugLanguage;

        private string systemLanguage;

        public LocalizationManager() { }

        public void UpdateLocalization(bool updateAllInScene)
        {
            UpdateSystemLanguage();
            
            // Underscores become hyphens, so "en_US" becomes "en-US".
            var locale = PreciseLocale.GetLanguageID().Replace("_", "-");
            var language = I2.Loc.LocalizationManager.GetLanguageFromCode(locale, true);
            
            if (string.IsNullOrEmpty(language))
            {
                // The looser match returns a language, and locale is then replaced by that
                // language's own code.
                language = I2.Loc.LocalizationManager.GetLanguageFromCode(locale, false);
                locale = I2.Loc.LocalizationManager.GetLanguageCode(language);
            }
            
            if (string.IsNullOrEmpty(language))
            {
                // The final fallback needs the source to list at least one language.
                language = languageSource.GetLanguages(true)[0];
                locale = languageSource.GetLanguagesCode(true, true)[0];
            }

            I2.Loc.LocalizationManager.SetLanguageAndCode(language, locale, false, updateAllInScene);
        }

        internal override void OnAwake(ApplicationManager applicationManager)
        {
            base.OnAwake(applicationManager);
            
            ApplicationManager.OnStart += OnStart;
            ApplicationManager.DoOnDestroy += DoOnDestroy;

            SetupI2Localization();

            UpdateLocalization(false);
        }

        /// <summary>
        /// Caches the system language name, mapping the two Chinese enum names to "Chinese
        /// (Simplified)" and "Chinese (Traditional)". For those two, the early check below compares
        /// the raw enum name and fails, so the cases repeat the check against the mapped name.
        /// </summary>
        private void UpdateSystemLanguage()
        {
            var language = UnityEngine.Application.systemLanguage.ToString();

            if (string.Equals(systemLanguage, language)) return;
            
            switch (language)
            {
                case "ChineseSimplified":
                    if (string.Equals(systemLanguage, language = "Chinese (Simplified)")) return;
                    systemLanguage = language;
                    break;
                    
                case "ChineseTraditional":
                    if (string.Equals(systemLanguage, language = "Chinese (Traditional)")) return;
                    systemLanguage = language;
                    break;
                
                default:
                    systemLanguage = language;
                    break;
            }
        }

        private void SetupI2Localization()
        {
            // The true argument includes inactive children in the search.
            languageSource = ApplicationManager.GetComponentInChildren<I2.Loc.LanguageSource>(true);
            I2.CoroutineManager.pInstance = languageSource.GetComponent<I2.CoroutineManager>();
        }

        /// <summary>
        /// Focus updates begin only after Start, so the first refresh comes from OnAwake alone.
        /// </summary>
        private void OnStart() => ApplicationManager.OnFocus += OnFocus;

        private void DoOnDestroy()
        {
            ApplicationManager.OnFocus -= OnFocus;
            ApplicationManager.OnStart -= OnStart;
            ApplicationManager.DoOnDestroy -= DoOnDestroy;
        }

        private void OnFocus(bool hasFocus)
        {
            if (hasFocus) UpdateLocalization(true);
        }
    }
}
