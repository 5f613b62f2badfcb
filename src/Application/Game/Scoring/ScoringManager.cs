/*
 * Drives the score screen shown between levels. ShowScoringMenu saves the finished level's score
 * and loads the named scoring scene; a chain of callbacks then plays the menu's transition in,
 * unloads the game, and lets the menu transition out. ReturnHome, NextGame and Retry each
 * subscribe a one-shot handler before loading a level, and when that level reports loaded the
 * scoring scene is unloaded. sceneProcess holds first the loading process and then the unloading
 * process, and it is cleared only when unloading ends.
 */
namespace LannoLor.Application.Game.Scoring
{
    using LannoLor.Application.Scenes;
    using LannoLor.Application.UI.Scoring;
    using Input.ReticleSystem;
    using JetBrains.Annotations;
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The manager that takes care of the score menus.
    /// </summary>
    [Serializable]
    public sealed class ScoringManager : BaseManager
    {
        #region Fields
        [SerializeField]
        [UsedImplicitly]
        private Reticle reticlePrefab;
        private SceneProcess sceneProcess;
        private Score lastScore;
        private ScoringMenu scoringMenu;
        #endregion

        #region Properties
        /// <summary>
        /// Stays true from a successful ShowScoringMenu until the scoring scene has finished
        /// unloading.
        /// </summary>
        internal bool IsPerformingSceneProcess
        {
            get
            {
                return this.sceneProcess != null;
            }
        }

        /// <summary>
        /// True from when the loaded scene's ScoringMenu is found until the menu is about to turn
        /// off.
        /// </summary>
        internal bool IsShowingMenu
        {
            get
            {
                return this.scoringMenu != null;
            }
        }
        #endregion

        #region Methods
        public TScore GetLastScore<TScore>() where TScore : Score
        {
            // The as cast gives null when nothing was saved or the saved score is not a TScore.
            return this.lastScore as TScore;
        }

        public void ShowScoringMenu(string scoringMenuName)
        {
            // Because sceneProcess stays set after loading, this rejects a second request while
            // the scene loads, is shown or unloads.
            if (this.IsPerformingSceneProcess || this.IsShowingMenu)
            {
                Debug.LogErrorFormat("The scoring scene is already {0}",
                                     this.IsPerformingSceneProcess ? "loading." : "loaded.");
                return;
            }
            // The score is read now, before FinishedTransitionIn unloads the game data.
            this.SaveLastLevelsScore();
            this.sceneProcess = new SceneLoadingProcess(this.ApplicationManager, scoringMenuName,
                false, null, this.TransitionSceneFinishedLoading);
        }

        internal override void OnAwake(ApplicationManager applicationManager)
        {
            base.OnAwake(applicationManager);
        }

        internal void ReturnHome()
        {
            // NextSceneLoaded removes itself when called, so this subscription fires once.
            this.ApplicationManager.GameDataLoader.NewGameLevelLoaded += this.NextSceneLoaded;
            const int SUB_MENU_INDEX_HOME = 0;
            const int LEVEL_INDEX_HOME = 0;
            this.ApplicationManager.LoadGame(SUB_MENU_INDEX_HOME, LEVEL_INDEX_HOME);
        }

        internal void NextGame()
        {
            int subMenuIndex;
            int levelIndex;
            if (!this.ApplicationManager.GameDataLoader.GetNextGame(out subMenuIndex, out levelIndex))
            {
                // With no next game, nothing is subscribed or loaded and the menu stays open.
                return;
            }
            this.ApplicationManager.GameDataLoader.NewGameLevelLoaded += this.NextSceneLoaded;
            this.ApplicationManager.LoadGame(subMenuIndex, levelIndex);
        }

        internal void Retry()
        {
            this.ApplicationManager.GameDataLoader.NewGameLevelLoaded += this.NextSceneLoaded;
            this.ApplicationManager.RetryLevel();
        }

        private void TransitionSceneFinishedLoading(Scene scene)
        {
            this.scoringMenu = scene.GetRootComponentInChildren<ScoringMenu>();
            this.scoringMenu.TransitionIn(this.ApplicationManager, this.FinishedTransitionIn);
        }

        private void FinishedTransitionIn()
        {
            // The game is unloaded only once the menu is fully shown, and the menu may close only
            // once that unload completes.
            this.ApplicationManager.GameDataLoader.UnloadGame(this.AllowScoreMenuToClose);
        }

        private void AllowScoreMenuToClose()
        {
            this.scoringMenu.AllowTransitionOut(this.WillBeginTurningOff,
                                         this.FinishedTurningOff);
        }

        private void WillBeginTurningOff()
        {
            // IsShowingMenu turns false as soon as the menu starts turning off, before it
            // finishes.
            this.scoringMenu = null;
        }

        private void FinishedTurningOff()
        {
        }

        private void TransitionSceneFinishedUnLoading(Scene scene)
        {
            this.DisposeSceneProcess();
        }

        private void NextSceneLoaded(GameData gameData)
        {
            this.ApplicationManager.GameDataLoader.NewGameLevelLoaded -= this.NextSceneLoaded;
            this.Close();
        }

        private void Close()
        {
            // The name is read before disposing so the unload targets the scene that was loaded.
            string sceneName = this.sceneProcess.SceneName;
            this.sceneProcess.Dispose();
            this.sceneProcess = new SceneUnloadingProcess(this.ApplicationManager, sceneName,
                                                          null, this.TransitionSceneFinishedUnLoading);
        }

        private void DisposeSceneProcess()
        {
            if (this.sceneProcess == null)
            {
                return;
            }
            this.sceneProcess.Dispose();
            this.sceneProcess = null;
        }

        private void SaveLastLevelsScore()
        {
            GameData gameData = this.ApplicationManager.GameDataLoader.CurrentGameData;
            this.lastScore = null;
            this.lastScore = gameData.ActiveLevelData.GameManager.Score;
        }
        #endregion
    }
}
