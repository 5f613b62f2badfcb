/*
 * Declares a callback signature taking a GameManager and its LevelData.
 */
using LannoLor.Application.Game;

namespace LannoLor.Application.Game
{
    delegate void GameLevelLoadedDelegate(GameManager gameManager, LevelData levelData);
}
