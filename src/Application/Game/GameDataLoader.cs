using System;
using LannoLor.Application.Game.Scoring;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Handles loading game data logic.
    /// </summary>
    [Serializable]
    internal sealed class GameDataLoader : BaseManager
    {
        /// <summary>
        /// Fired when a game is about to be unloaded, after the unload has been initiated.
        /// </summary>
        internal event Action<GameData> GameLevelWillUnLoaded = gameData =>
        {
        };

        /// <summary>
        /// Fired when a new game level is loaded finishing both loading and turning off the loading screen.
        /// </summary>
        internal event Action<GameData> NewGameLevelLoaded = gameData =>
        {
        };

        /// <summary>
        /// All of the game data to load.
        /// </summary>
        [SerializeField] [UsedImplicitly] internal GameData[] gameDatas = new GameData[0];

        /// <summary>
        /// The currently loaded game data.
        /// </summary>
        internal GameData CurrentGameData { get; private set; }

        /// <summary>
        /// Load a game with a game and level index.
        /// </summary>
        /// <param name="gameDataIndexToLoad">The game to load.</param>
        /// <param name="levelDataIndexToLoad">The level to load.</param>
        internal void LoadGame(int gameDataIndexToLoad, int levelDataIndexToLoad)
        {
            // The index check runs first, so the scene lookup in the second check only sees
            // indices that are not past the end of either array. A rejected request returns before
            // the active indices are written.
            if (
                !IsGameDataOrLevelIndexValid(gameDataIndexToLoad, levelDataIndexToLoad) ||
                !DoesRequestedLevelHaveValidLoadingScene(gameDataIndexToLoad, levelDataIndexToLoad))
            {
                return;
            }

            // The indices are stored before the menu callback because UnLoadThenLoadGame and the
            // private LoadGame read them from ActiveLevel, not from parameters.
            ApplicationManager.ActiveLevel.GameIndex = gameDataIndexToLoad;
            ApplicationManager.ActiveLevel.LevelIndex = levelDataIndexToLoad;

            // While a load is in progress the request continues only if the loading menu is
            // already showing; it then reuses that menu.
            if (ApplicationManager.UIManager.LoadingStatus.IsLoadingOrShowing)
            {
                if (ApplicationManager.UIManager.LoadingStatus.IsShowingMenu == false)
                {
                    Debug.LogError("Cannot load game for the loading menu was not showing.");
                    return;
                }

                // The menu is already up, so the unload and load start at once without showing
                // another loading scene.
                UnLoadThenLoadGame();
            }
            else
            {
                // Shows this level's loading scene and runs UnLoadThenLoadGame as its callback.
                ApplicationManager.UIManager.LoadingStatus.ShowLoadingMenu(
                    this.gameDatas[ApplicationManager.ActiveLevel.GameIndex]
                        .levelDatas[ApplicationManager.ActiveLevel.LevelIndex].loadingSceneName,
                    UnLoadThenLoadGame);
            }
        }

        /// <summary>
        /// Unloads the currently active loaded game.
        /// </summary>
        /// <param name="unloadedFinishedAction">Fired when the game data has finish unloading.</param>
        internal void UnloadGame([CanBeNull] Action unloadedFinishedAction)
        {
            // Kept for GameLevelUnLoaded. A second call before the first unload finishes replaces
            // the earlier callback.
            unloadedFinished = unloadedFinishedAction;

            // Listeners get the game data before its unload starts. A game must be loaded: with
            // CurrentGameData null the next line throws.
            GameLevelWillUnLoaded(CurrentGameData);

            CurrentGameData.UnloadGame(ApplicationManager, GameLevelUnLoaded);
        }

        /// <summary>
        /// Gets the next game and level index to load.
        /// </summary>
        /// <param name="nextGameDataIndex">The next game index.</param>
        /// <param name="nextLevelDataIndex">The next level index.</param>
        /// <returns>True if next indices exists.</returns>
        internal bool GetNextGame(out int nextGameDataIndex, out int nextLevelDataIndex)
        {
            // A negative or too-large active index has no successor, so both outputs become -1.
            if (ApplicationManager.ActiveLevel.GameIndex < 0 ||
                ApplicationManager.ActiveLevel.LevelIndex < 0 ||
                ApplicationManager.ActiveLevel.GameIndex >= gameDatas.Length)
            {
                nextGameDataIndex = nextLevelDataIndex = -1;

                Debug.LogErrorFormat("GameDataIndex {0}, LevelDataIndex {1} failed to find next level.",
                    ApplicationManager.ActiveLevel.GameIndex,
                    ApplicationManager.ActiveLevel.LevelIndex);

                return false;
            }

            // Example: game 0 with 3 levels, active level 1 gives (0, 2). Active level 2 rolls
            // over to (1, 0).
            nextGameDataIndex = ApplicationManager.ActiveLevel.GameIndex;
            nextLevelDataIndex = ApplicationManager.ActiveLevel.LevelIndex + 1;
            if (nextLevelDataIndex < gameDatas[nextGameDataIndex].LevelDatasLength)
            {
                return true;
            }

            // Moving to the next game always starts at its first level.
            nextLevelDataIndex = 0;

            if (++nextGameDataIndex < gameDatas.Length)
            {
                return true;
            }

            // After the last game the search wraps to game index 1, not 0. With fewer than two
            // games it returns false.
            nextGameDataIndex = 1;

            if (nextGameDataIndex < gameDatas.Length)
            {
                return true;
            }

            Debug.LogError("There is no available games to play.");

            return false;
        }

        /// <summary>
        /// Checks whether the game data index or level index is valid.
        /// </summary>
        /// <param name="gameDataIndexToLoad">The game to load.</param>
        /// <param name="levelDataIndexToLoad">The level to load.</param>
        /// <returns>True if game data or level index is valid.</returns>
        private bool IsGameDataOrLevelIndexValid(int gameDataIndexToLoad,
            int levelDataIndexToLoad)
        {
            // An empty array or an index past the end is logged and rejected.
            if (gameDatas.Length == 0 ||
                gameDatas.Length <= gameDataIndexToLoad)
            {
                Debug.LogErrorFormat("Cannot load game index={0} of {1}",
                    gameDataIndexToLoad,
                    gameDatas.Length);

                return false;
            }

            // A level index that is too large is rejected without a log message.
            return gameDatas[gameDataIndexToLoad].LevelDatasLength > levelDataIndexToLoad;
        }

        /// <summary>
        /// Checks whether the game data index and level index have a valid loading scene name or already loaded.
        /// </summary>
        /// <param name="gameDataIndexToLoad">The game to load.</param>
        /// <param name="levelDataIndexToLoad">The level to load.</param>
        /// <returns>True if it has a valid loading scene name or is already loaded.</returns>
        private bool DoesRequestedLevelHaveValidLoadingScene(int gameDataIndexToLoad,
            int levelDataIndexToLoad)
        {
            // Assumes both indices are already in range, as checked by IsGameDataOrLevelIndexValid
            // before this is called.
            var currentLoadingSceneName = gameDatas[gameDataIndexToLoad].levelDatas[levelDataIndexToLoad].loadingSceneName;

            // An empty loading scene name is accepted only when a loading menu is already showing,
            // because otherwise there is no scene to show.
            if (!string.IsNullOrEmpty(currentLoadingSceneName) ||
                ApplicationManager.UIManager.LoadingStatus.IsShowingMenu)
            {
                return true;
            }

            Debug.LogErrorFormat("Cannot load game index={0} level {1} for the loadingSceneName was empty and a loading scene was not already shown.",
                gameDataIndexToLoad,
                levelDataIndexToLoad);

            return false;
        }

        /// <summary>
        /// Fired when a new game data is about to be loaded, after the unload has been completed..
        /// </summary>
        private void UnLoadThenLoadGame()
        {
            // On the first load nothing is loaded yet, so the unload step is skipped.
            if (CurrentGameData != null)
            {
                // The private LoadGame is the unload callback, so the new level starts loading
                // only after the old one has finished unloading.
                UnloadGame(LoadGame);
            }
            else
            {
                LoadGame();
            }
        }

        /// <summary>
        /// Loads the game data at the current index from the current ApplicationManager game data.
        /// </summary>
        private void LoadGame()
        {
            gameDatas[ApplicationManager.ActiveLevel.GameIndex]
                .LoadGame(ApplicationManager, GameLevelLoaded, ApplicationManager.ActiveLevel.LevelIndex);
        }

        /// <summary>
        /// Fired when a new game level is loaded.
        /// </summary>
        /// <param name="gameData">The game data which was loaded.</param>
        private void GameLevelLoaded(GameData gameData)
        {
            // Set before the event, so listeners reading CurrentGameData see the new level.
            CurrentGameData = gameData;

            // The loading menu may close now; StartGame is the callback for when it does.
            ApplicationManager.UIManager.LoadingStatus.AllowLoadingMenuToClose(StartGame);

            NewGameLevelLoaded(CurrentGameData);
        }

        /// <summary>
        /// Fired when a new game level has finished being unloaded.
        /// </summary>
        /// <param name="gameData">The game data which was unloaded.</param>
        private void GameLevelUnLoaded(GameData gameData)
        {
            // Cleared before the callback, so a load started from the callback sees that no game
            // is loaded.
            CurrentGameData = null;

            // The callback may be null, as UnloadGame allows.
            if (unloadedFinished != null)
            {
                unloadedFinished();
            }
        }

        /// <summary>
        /// Starts the game.
        /// </summary>
        private void StartGame()
        {
        }

        /// <summary>
        /// The callback for the pending unload. Each UnloadGame call overwrites it.
        /// </summary>
        private Action unloadedFinished;
    }
}
