/*
 * Holds "LannoLor" as Path and a preference key made by appending ".Scenes" to LannoLor.Menu's
 * key.
 */
namespace LannoLor.Application
{
    internal static class Menu
    {
        internal const string Path = "LannoLor";
        
        internal static readonly string MenuPreferenceKey = $"{(global::LannoLor.Menu.MenuPreferenceKey)}.Scenes";
    }
}
