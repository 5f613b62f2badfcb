/*
 * Defines the root menu path and a preference key; product "X" gives "X.LannoLor".
 */
namespace LannoLor
{
    public static class Menu
    {
        public const string Path = "LannoLor";
        public static readonly string MenuPreferenceKey = $"{UnityEngine.Application.productName}.{Path}";
    }
}
