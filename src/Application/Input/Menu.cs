/*
 * Builds the input submenu path by appending "/Input" to the root path, giving "LannoLor/Input".
 */
namespace LannoLor.Application.Input
{
    static class Menu
    {
        internal const string Path = LannoLor.Menu.Path + "/Input";
    }
}
