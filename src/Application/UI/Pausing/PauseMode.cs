/*
 * Names the three pause modes: button, button hover and menu.
 */
namespace LannoLor.Application.UI.Pausing
{
    public enum PauseMode
    {
        Button,
        ButtonHover,
        Menu
    }
}
