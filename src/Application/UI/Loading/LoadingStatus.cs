/*
 * Shows a loading scene, removes it later and reports back through callbacks. When the scene is
 * loaded, its root TransitionMenu transitions in and calls the show action.
 * AllowLoadingMenuToClose lets the menu transition out, which raises WillBeginTurningOff. It then
 * swaps the loading process for an unloading one and raises FinishedTurningOff, and the close
 * action runs once the scene is unloaded.
 */
using System;
using LannoLor.Application.Scenes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor.Application.UI.Loading
{
    /// <summary>
    /// Controls the loading screen. Can load a menu with process indication and unload it.
    /// </summary>
    public sealed class LoadingStatus : IDisposable
    {
        TransitionMenu transitionMenu;
        bool disposed;
        SceneProcess sceneProcess;
        Action finishedSceneProcess;

        internal Action FinishedTurningOff = ActionExtensions.Default;
        internal Action WillBeginTurningOff = ActionExtensions.Default;

        ApplicationManager ApplicationManager { get; set; }
        /// <summary>
        /// Stays true while the loaded scene is showing, because the loading process is kept until
        /// the unload begins.
        /// </summary>
        internal bool IsPerformingSceneProcess { get { return sceneProcess != null; } }
        internal bool IsShowingMenu { get { return transitionMenu != null; } }
        internal bool IsLoadingOrShowing { get { return IsPerformingSceneProcess || IsShowingMenu; } }

        internal LoadingStatus(ApplicationManager applicationManager)
        {
            ApplicationManager = applicationManager;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ShowLoadingMenu(string loadingSceneName, [NotNull] Action loadingSceneIsShowingAction)
        {
            // A second request is refused until the previous scene has been fully unloaded.
            if (IsPerformingSceneProcess || IsShowingMenu)
            {
                Debug.LogErrorFormat("The loading scene is already {0}", IsPerformingSceneProcess ? "loading." : "loaded.");
                return;
            }

            finishedSceneProcess = loadingSceneIsShowingAction;
            sceneProcess = new SceneLoadingProcess(ApplicationManager, loadingSceneName, false, null, LoadingSceneFinishedLoading);
        }

        void LoadingSceneFinishedLoading(Scene scene)
        {
            transitionMenu = SceneExtensions.GetRootComponentInChildren<TransitionMenu>(scene);
            // The show action goes straight to the menu; the field is later overwritten when
            // closing is requested.
            transitionMenu.TransitionIn(ApplicationManager, finishedSceneProcess);
        }

        /// <summary>
        /// Call this only after the show action has run, because transitionMenu must be set.
        /// </summary>
        public void AllowLoadingMenuToClose([NotNull] Action loadingSceneIsNotShowingAction)
        {
            finishedSceneProcess = loadingSceneIsNotShowingAction;
            transitionMenu.AllowTransitionOut(SendWillBeginTurningOff, FinishedTurningOffAction);
        }

        void LoadingSceneFinishedUnLoading(Scene scene)
        {
            DisposeSceneProcess();
            // Runs the close action after the process is disposed, so IsLoadingOrShowing is
            // already false inside it.
            finishedSceneProcess();
        }

        /// <summary>
        /// Notifies when the loading scene is going to begin turning off.
        /// </summary>
        void SendWillBeginTurningOff()
        {
            // Clearing the reference first makes IsShowingMenu false before listeners run.
            transitionMenu = null;
            WillBeginTurningOff();
        }

        /// <summary>
        /// Notifies when the loading scene is done turning off.
        /// </summary>
        void FinishedTurningOffAction()
        {
            // Keep the name before disposing the loading process, then unload that same scene.
            var sceneName = sceneProcess.SceneName;
            sceneProcess.Dispose();
            sceneProcess = new SceneUnloadingProcess(ApplicationManager, sceneName, null, LoadingSceneFinishedUnLoading);
            FinishedTurningOff();
        }

        void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;

            // From the finalizer only the flag is set; the scene process is left alone.
            if (!disposing)
            {
                return;
            }

            DisposeSceneProcess();
        }

        void DisposeSceneProcess()
        {
            if (sceneProcess == null)
            {
                return;
            }

            sceneProcess.Dispose();
            sceneProcess = null;
        }

        ~LoadingStatus()
        {
            Dispose(false);
        }
    }
}
