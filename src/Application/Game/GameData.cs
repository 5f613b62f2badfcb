using System;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// A game: its levels, and the one of them that is loaded.
    /// </summary>
    [Serializable]
    internal sealed class GameData
    {
        /// <summary>
        /// Gets the level that was last loaded.
        /// </summary>
        internal LevelData ActiveLevelData { get; private set; }

        /// <summary>
        /// Gets the number of levels.
        /// </summary>
        internal int LevelDatasLength
        {
            // Valid level indexes for LoadGame run from 0 to this count minus one.
            get { return levelDatas.Length; }
        }

        /// <summary>
        /// Loads a level of this game.
        /// </summary>
        /// <param name="applicationManager">The application's root game object.</param>
        /// <param name="gameLoaded">Notification when the level has finished being loaded.</param>
        /// <param name="levelIndex">The level to load.</param>
        internal void LoadGame(ApplicationManager applicationManager, Action<GameData> gameLoaded, int levelIndex)
        {
            // The completion lambda reads this field when it fires, so a second LoadGame before
            // the first finishes gets both notifications sent to the newer callback.
            gameLoadedAction = gameLoaded;

            (ActiveLevelData = levelDatas[levelIndex]).LoadLevel(applicationManager, levelData => gameLoadedAction(this));
        }

        /// <summary>
        /// Unloads the active level of this game.
        /// </summary>
        /// <param name="applicationManager">The application's root game object.</param>
        /// <param name="gameUnloaded">Notification when the level has finished being unloaded.</param>
        internal void UnloadGame(ApplicationManager applicationManager, Action<GameData> gameUnloaded)
        {
            gameUnloadedAction = gameUnloaded;

            // ActiveLevelData is null until LoadGame has run, so unloading first throws
            // NullReferenceException.
            ActiveLevelData.UnLoadLevel(applicationManager, levelData => gameUnloadedAction(this));
        }

        /// <summary>
        /// Kept out of serialization; they only live for the current load or unload.
        /// </summary>
        [NonSerialized] private Action<GameData> gameLoadedAction;
        [NonSerialized] private Action<GameData> gameUnloadedAction;

        /// <summary>
        /// The levels of the game.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] internal LevelData[] levelDatas = new LevelData[0];
    }
}
