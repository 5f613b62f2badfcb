/*
 * Empty marker attribute, applied to LocalizationManager's forcedDebugLanguage field.
 */
using UnityEngine;

namespace LannoLor.Application.Localization
{
    public class LanguageCodeFromSceneAttribute : PropertyAttribute
    {
    }
}
