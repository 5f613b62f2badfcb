/*
 * Supplies one shared GameLevelLoadedDelegate that does nothing, for use as a default.
 */
namespace LannoLor.Application.Game
{
    internal static class GameLevelLoadedDelegateDefault
    {
        /// <summary>
        /// Static and readonly, so all callers share this one non-null instance.
        /// </summary>
        internal static readonly GameLevelLoadedDelegate Value = (gameManager, levelData) => { };
    }
}
