using System;
using LannoLor.Application.Scenes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Loads and unloads the level's scene data and initializes its Scene Manager for game functions.
    /// </summary>
    [Serializable]
    internal sealed class LevelData
    {
        /// <summary>
        /// Gets the GameManager from the SceneManager once the level has been loaded.
        /// </summary>
        internal GameManager GameManager { get; private set; }

        /// <summary>
        /// Loads the contained scene data name with the SceneManager and starts its process.
        /// </summary>
        /// <param name="applicationManager">The application's root game object.</param>
        /// <param name="levelLoaded">Notification when the contained scene data has finished being loaded. Initialization will occur before this occurrence.</param>
        internal void LoadLevel(ApplicationManager applicationManager, Action<LevelData> levelLoaded)
        {
            // Loading is asynchronous, so the caller's action is kept until FinishedLoading calls
            // it.
            levelLoadedAction = levelLoaded;

            // SceneLoaded initializes the level's GameManager. FinishedLoading releases the
            // process and notifies the caller.
            sceneProcess = new SceneLoadingProcess(applicationManager, sceneName, true, SceneLoaded, FinishedLoading);
        }

        /// <summary>
        /// Unloads the contained scene data name with the SceneManager and starts its process.
        /// </summary>
        /// <param name="applicationManager">The application's root game object.</param>
        /// <param name="gameLevelUnloaded">Notification when the contained scene data has finished being unloaded.</param>
        internal void UnLoadLevel(ApplicationManager applicationManager, Action<LevelData> gameLevelUnloaded)
        {
            gameLevelUnloadedAction = gameLevelUnloaded;

            // GameManager is null if the scene had none or the level was never loaded.
            if (GameManager != null)
            {
                GameManager.ClearDoOnSceneLoaded();
            }

            sceneProcess = new SceneUnloadingProcess(applicationManager, sceneName, null,
                FinishedUnloading);
        }

        /// <summary>
        /// (Server) Fired when the contained scene data has been loaded.
        /// </summary>
        /// <param name="scene">The scene.</param>
        private void FinishedLoading(Scene scene)
        {
            // The finished process is disposed and released before the caller is notified.
            // levelLoadedAction is always set by LoadLevel.
            sceneProcess.Dispose();
            sceneProcess = null;

            levelLoadedAction(this);
        }

        /// <summary>
        /// (Server) Fired when the contained scene data has been unloaded.
        /// </summary>
        /// <param name="scene">The scene.</param>
        private void FinishedUnloading(Scene scene)
        {
            sceneProcess.Dispose();
            sceneProcess = null;

            gameLevelUnloadedAction(this);
        }

        /// <summary>
        /// Fired when the scene data has finish being loaded.
        /// </summary>
        /// <param name="scene">The scene.</param>
        private void SceneLoaded(Scene scene)
        {
            InitializeLevelElements(scene.GetRootGameObjects());
        }

        /// <summary>
        /// Initializes the level elements so it's ready for game play.
        /// </summary>
        /// <param name="rootGameObjects">The scene data's root game objects.</param>
        private void InitializeLevelElements(GameObject[] rootGameObjects)
        {
            // Finds the game manager in all the root game objects in the scene.
            GameManager = null;
            // The loop does not stop at the first match. Every root holding a GameManager gets
            // DoOnSceneLoaded, and the last one found is kept.
            for (var index = 0; index < rootGameObjects.Length; index++)
            {
                GameManager gm;
                // The true argument makes the search include inactive children.
                if ((gm = rootGameObjects[index].GetComponentInChildren<GameManager>(true)) != null)
                {
                    (GameManager = gm).DoOnSceneLoaded(scoringSceneName);
                }
            }
        }

        /// <summary>
        /// Runtime state only; it is not saved with the serialized level data.
        /// </summary>
        [NonSerialized] private Action<LevelData> levelLoadedAction;
        [NonSerialized] private Action<LevelData> gameLevelUnloadedAction;

        [NonSerialized] private SceneProcess sceneProcess;

        /// <summary>
        /// The splash screen (loading scene) of the level's scene.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] internal string loadingSceneName = "LoadGame";

        /// <summary>
        /// The level or mission a player will play.
        /// </summary>
        /// <note>
        /// Note: Scene name should match a scene name included in the project's scene folder.
        /// For example: "test1". The first character needs to be lowercase. The name tag
        /// is also case-sensitive.
        /// </note>
        [SerializeField] [UsedImplicitlyAttribute] internal string sceneName = string.Empty;

        /// <summary>
        /// The Endgame scene name which displays the score at the end of game play for a level.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] internal string scoringSceneName = "EndGame";
    }
}
