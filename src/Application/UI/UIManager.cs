/*
 * Coordinates pausing, the pause menu and the transition object for the application. OnAwake hooks
 * the application manager's start, pause and destroy events and records the active scene as home.
 * OnStart subscribes to level load and unload notices and the back key. The current game manager
 * follows level loads and is cleared on unload. IsPauseMenuOpen spreads a change to the game
 * manager, the time controller and the pause menu, each only where its state differs. DoOnDestroy
 * removes every subscription made.
 */
using System;

using LannoLor.Application.Game;
using LannoLor.Application.Input.KeyCodeInputs;
using LannoLor.Application.UI.Loading;
using LannoLor.Application.UI.Pausing;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor.Application.UI
{
    [Serializable]
    internal sealed class UIManager : BaseManager
    {
        /// <summary>
        /// Backs IsPauseMenuOpen; writing it directly skips updating the game manager, time
        /// controller and menu.
        /// </summary>
        internal bool isPauseMenuOpen;

        [SerializeField]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private PauseMenu pauseMenu = default;
#pragma warning restore 0414

        /// <summary>
        /// Captured in OnAwake; the transition object and pause menu are moved into this scene.
        /// </summary>
        private Scene applicationManagerScene;
        private GameManager currentGameManager;
        /// <summary>
        /// Owned here: replacing it destroys the previous object.
        /// </summary>
        private GameObject transitionGameObject;

        internal LoadingStatus LoadingStatus { get; private set; }

        internal GameObject TransitionGameObject
        {
            get => transitionGameObject;
            set
            {
                // Assigning the current object again is ignored, so it is not destroyed.
                if (transitionGameObject == value)
                    return;

                if (transitionGameObject != null)
                {
                    // Destroys the old object before storing the new one; assigning null just
                    // destroys the current one.
                    UnityEngine.Object.Destroy(transitionGameObject);

                    transitionGameObject = null;
                }

                transitionGameObject = value;

                if (transitionGameObject == null)
                    return;

                SceneManager.MoveGameObjectToScene(transitionGameObject, applicationManagerScene);
            }
        }

        public GameManager CurrentGameManager
        {
            get => currentGameManager;
            set
            {
                if (currentGameManager == value)
                    return;

                currentGameManager = value;

                // Any change, including clearing to null, unpauses the time controller.
                ApplicationManager.TimeManager.Controller.GamePaused = false;
            }
        }

        internal bool IsPauseMenuOpen
        {
            get => isPauseMenuOpen;
            set
            {
                if (isPauseMenuOpen == value)
                    return;

                isPauseMenuOpen = value;

                // The game manager's pause follows only when it allows a pause menu; the time
                // controller and menu follow regardless.
                if (CurrentGameManager != null && CurrentGameManager.PauseSettings.AllowPauseMenu)
                {
                    if (CurrentGameManager.IsPaused != value)
                        CurrentGameManager.IsPaused = value;
                }

                if (ApplicationManager.TimeManager.Controller.GamePaused != value)
                    ApplicationManager.TimeManager.Controller.GamePaused = value;

                if (PauseMenu.Open != value)
                    PauseMenu.Open = value;
            }
        }

        internal PauseMenu PauseMenu => pauseMenu;

        #region New Methods

        internal override void OnAwake(ApplicationManager applicationManager)
        {
            base.OnAwake(applicationManager);

            PauseMenu.ApplicationManager = ApplicationManager;
            // Show gates whether the menu may open at all: DisplayPauseScreen and the back key
            // both ignore a hidden menu.
            PauseMenu.Show = false;

            ApplicationManager.OnStart += OnStart;

            ApplicationManager.ApplicationPause += OnApplicationPause;

            ApplicationManager.DoOnDestroy += DoOnDestroy;

            applicationManagerScene = SceneManager.GetActiveScene();

            // A differently named scene only logs; the recorded scene is still used.
            if (!string.Equals(applicationManagerScene.name, "ApplicationManager", StringComparison.Ordinal))
                Debug.LogErrorFormat("Expected the initial scene to be \"{0}\"", "ApplicationManager");

            // Disposed and cleared again in DoOnDestroy.
            LoadingStatus = new LoadingStatus(ApplicationManager);
        }

        private void OnStart()
        {
            ApplicationManager.GameDataLoader.NewGameLevelLoaded += OnNewGameLevelLoaded;
            ApplicationManager.GameDataLoader.GameLevelWillUnLoaded += OnGameLevelWillUnLoaded;

            ApplicationManager.InputManager.GetInput<BackKeyInput>().Pressed += BackButtonInputPressed;
        }

        private void BackButtonInputPressed()
        {
            // Without a pausable game or a shown menu, the back key only acts on GameIndex 0,
            // moving the Android activity to the background through UnityPlayer.currentActivity.
            if (CurrentGameManager == null || !CurrentGameManager.PauseSettings.AllowPauseMenu || !PauseMenu.Show)
            {
                if (ApplicationManager.ActiveLevel.GameIndex == 0)
                {
                    var currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    currentActivity.Call<bool>("moveTaskToBack", true);
                }

                return;
            }

            // First press opens the pause menu; a press while it is open loads the default scene.
            if (!IsPauseMenuOpen)
                IsPauseMenuOpen = true;
            else
                ApplicationManager.LoadDefaultScene();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only pausing opens the screen; resuming leaves it as it is.
            if (pauseStatus)
                DisplayPauseScreen();
        }

        private void DoOnDestroy()
        {
            LoadingStatus.Dispose();

            LoadingStatus = null;

            ApplicationManager.InputManager.GetInput<BackKeyInput>().Pressed -= BackButtonInputPressed;

            ApplicationManager.GameDataLoader.NewGameLevelLoaded -= OnNewGameLevelLoaded;
            ApplicationManager.GameDataLoader.GameLevelWillUnLoaded -= OnGameLevelWillUnLoaded;

            ApplicationManager.OnStart -= OnStart;

            ApplicationManager.ApplicationPause -= OnApplicationPause;

            ApplicationManager.DoOnDestroy -= DoOnDestroy;
        }

        private void OnGameLevelWillUnLoaded(GameData gameData)
        {
            // Clears all three mode settings, then applies them so the menu reflects the reset.
            pauseMenu.ButtonSettings = null;
            pauseMenu.ButtonHoverSettings = null;

            pauseMenu.MenuSettings = null;

            pauseMenu.ApplyCurrentModeSettings();

            // Returns the pause menu to the home scene so unloading the level's scene does not
            // take it along.
            SceneManager.MoveGameObjectToScene(pauseMenu.gameObject, applicationManagerScene);

            // Another level's manager unloading leaves the current one and the pause state
            // untouched.
            if (gameData.ActiveLevelData.GameManager != CurrentGameManager)
                return;

            // Cleared first, so closing the pause menu next no longer touches the old manager's
            // IsPaused.
            CurrentGameManager = null;

            IsPauseMenuOpen = false;
        }

        private void OnNewGameLevelLoaded(GameData gameData)
        {
            CurrentGameManager = gameData.ActiveLevelData.GameManager;
        }

        private void DisplayPauseScreen()
        {
            if (!PauseMenu.Show)
                return;

            // Sets Open directly, so isPauseMenuOpen and the game and time pause states stay
            // unchanged.
            PauseMenu.Open = true;
        }

        #endregion
    }
}
