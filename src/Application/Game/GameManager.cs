using System;
using System.Diagnostics;
using LannoLor.Application.Game.Scoring;
using LannoLor.Application.Input.ReticleSystem;
using LannoLor.Application.UI.Pausing;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.VR;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Manages the settings for level in game.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Fired when the game timer starts.
        /// </summary>
        public UnityEvent GameTimeStart;

        /// <summary>
        /// Emulates the the elapsed time.
        /// </summary>
        public UnityEvent<TimeSpan> GameTimeStop;

        /// <summary>
        /// Fired when the game timer is reset.
        /// </summary>
        public UnityEvent GameTimeReset;

        /// <summary>
        /// Initialized by the game in the GetScore method.
        /// </summary>
        internal Score Score;

        /// <summary>
        /// A reference to the ApplicationManager.
        /// </summary>
        internal static ApplicationManager applicationManager;

        /// <summary>
        /// Gets the current scoring scene name from load game level.
        /// </summary>
        protected string ScoringSceneName { get; private set; }

        /// <summary>
        /// Returns true when the game play is paused.
        /// </summary>
        public virtual bool IsPaused
        {
            get { return isPaused; }
            // GamePaused is raised only when the value changes; setting the same value twice
            // notifies once.
            internal set
            {
                if (isPaused == value)
                {
                    return;
                }

                // The field is assigned inside the call, so handlers already read the new
                // IsPaused.
                GamePaused(isPaused = value);
            }
        }

        /// <summary>
        /// Sets a private Reticle in the Level.
        /// </summary>
        public Reticle Reticle { get; private set; }

        /// <summary>
        /// Gets the game's stopwatch to measure the elapsed time. Server use only.
        /// </summary>
        public Stopwatch GameStopwatch
        {
            get { return gameStopwatch; }
            protected set { gameStopwatch = value; }
        }

        /// <summary>
        /// Gets a string formated with GameStopwatch.Elapsed .
        /// </summary>
        public string ElapsedTime
        {
            get
            {
                // Hours drops whole days, so past 24 hours the text wraps; milliseconds divided by
                // 10 gives hundredths, e.g. 1 h 2 min 3.456 s shows "01:02:03.45".
                return string.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    gameStopwatch.Elapsed.Hours, gameStopwatch.Elapsed.Minutes,
                    gameStopwatch.Elapsed.Seconds,
                    gameStopwatch.Elapsed.Milliseconds/10);
            }
        }

        /// <summary>
        /// Gets the ApplicationManager.
        /// </summary>
        public ApplicationManager ApplicationManager
        {
            get { return applicationManager; }
        }

        /// <summary>
        /// Gets the pause Settings.
        /// </summary>
        public Settings PauseSettings
        {
            get { return pauseSettings; }
        }

        /// <summary>
        /// Fired when the game is paused.
        /// </summary>
        public event Action<bool> GamePaused =
            pauseStatus =>
            {
                // Do nothing.
            };

        /// <summary>
        /// Starts the game timer. Server use only.
        /// </summary>
        public virtual void StartTimer()
        {
            gameStopwatch.Start();

            // A UnityEvent field holds no listeners unless it is assigned, so each event is
            // checked before it is invoked.
            if (GameTimeStart != null)
            {
                GameTimeStart.Invoke();
            }
        }

        /// <summary>
        /// Stops the game time. Server use only.
        /// </summary>
        public virtual void StopTimer()
        {
            gameStopwatch.Stop();

            // UnityEvent<T0> is abstract, so this field stays null unless code assigns a subclass
            // instance.
            if (GameTimeStop != null)
            {
                GameTimeStop.Invoke(gameStopwatch.Elapsed);
            }
        }

        /// <summary>
        /// Resets the game timer.
        /// </summary>
        public virtual void ResetTimer()
        {
            gameStopwatch.Reset();

            if (GameTimeReset != null)
            {
                GameTimeReset.Invoke();
            }
        }

        /// <summary>
        /// Allows the game to quit on its conditions and call the server to close the game.
        /// </summary>
        public virtual void GameQuit()
        {
            // Stops recursion of GameQuit() when calling ShowScoringMenu.
            if (calledGameQuit)
            {
                return;
            }

            // Nothing in this class clears the flag, so GameQuit reaches the scoring menu at most
            // once per GameManager.
            calledGameQuit = true;

            // ScoringSceneName is null before DoOnSceneLoaded and after ClearDoOnSceneLoaded.
            ApplicationManager.ScoringManager.ShowScoringMenu(ScoringSceneName);
        }

        /// <summary>
        /// Gets the single instance (per game) TScore instance.
        /// </summary>
        /// <typeparam name="TScore">The scoring tpe.</typeparam>
        /// <returns>The new instance of TScore.</returns>
        public TScore GetScore<TScore>()
            where TScore : Score, new()
        {
            // The first call fixes the score type: GetScore<A>() followed by GetScore<B>(), where
            // B does not derive from A, throws InvalidCastException.
            return (TScore) (Score ?? (Score = new TScore()));
        }

        /// <summary>
        /// Initializes the level for game play of the game designer's creation.
        /// Fired after the sources manager's LoadLevel is invoked.
        /// </summary>
        protected virtual void InitializeLevelElements()
        {
        }

        /// <summary>
        /// Fired when the loading scene has begun finished a count down.
        /// Note: Trigger the loading screen
        /// </summary>
        protected virtual void CountDownStarted()
        {
        }

        /// <summary>
        /// Fired when the loading scene has turned off and the ScoringMangers loading level has unloaded.
        /// </summary>
        protected virtual void BeginGame()
        {
        }

        /// <summary>
        /// Fired when the application's pause status has changed.
        /// </summary>
        /// <param name="pauseStatus">True if the game has paused.</param>
        protected virtual void OnApplicationPause(bool pauseStatus)
        {
            // The flag records only a stop caused by the pause, so a timer already stopped by
            // StopTimer stays stopped on resume.
            if (pauseStatus)
            {
                // |= keeps true across a second pause, when IsRunning is already false.
                timerStoppedByPause |= gameStopwatch.IsRunning;
                gameStopwatch.Stop();
            }
            else if (timerStoppedByPause)
            {
                timerStoppedByPause = false;
                gameStopwatch.Start();
            }
        }

        /// <summary>
        /// Fired from the ApplicationManger's DoOnDestroy that cleans up gameManager's objects.
        /// </summary>
        protected virtual void DoOnDestroy()
        {
            // Undoes the two subscriptions made when the loading screen finished turning off.
            applicationManager.ApplicationPause -= OnApplicationPause;
            applicationManager.DoOnDestroy -= DoOnDestroy;
        }

        protected virtual void Update()
        {
            
        }

        /// <summary>
        /// Clear the current level's game manager from the game's loading level flow.
        /// </summary>
        internal void ClearDoOnSceneLoaded()
        {
            // Reverses DoOnSceneLoaded, so the countdown and begin steps do not run for this
            // manager on a later load.
            ScoringSceneName = null;

            ApplicationManager.UIManager.LoadingStatus.WillBeginTurningOff -= DoWhenLoadingLevelWillBeginTurningOff;
            ApplicationManager.UIManager.LoadingStatus.FinishedTurningOff -= DoWhenLoadingLevelHasFinishedTurningOff;
        }


        /// <summary>
        /// Subscribes to the loading screens, package loader, and carries out beginning level actions.
        /// Fired when the level's scene has been loaded.
        /// </summary>
        internal void DoOnSceneLoaded(string scoringSceneName)
        {
            ScoringSceneName = scoringSceneName;

            // Subscribed before the level elements are set up, so the loading screen's callbacks
            // reach this manager.
            ApplicationManager.UIManager.LoadingStatus.WillBeginTurningOff += DoWhenLoadingLevelWillBeginTurningOff;
            ApplicationManager.UIManager.LoadingStatus.FinishedTurningOff += DoWhenLoadingLevelHasFinishedTurningOff;

            // Resets the VR tracking origin, so each level starts from the player's current head
            // pose.
            InputTracking.Recenter();

            InitializePauseMenu();

            InitializeLevelElements();
        }

        private void InitializePauseMenu()
        {
            // When the pause menu is not allowed, all three settings are set to null before they
            // are applied.
            ApplicationManager.UIManager.PauseMenu.ButtonSettings =
                pauseSettings.AllowPauseMenu
                    ? pauseSettings.ButtonSettings
                    : null;

            ApplicationManager.UIManager.PauseMenu.ButtonHoverSettings =
                pauseSettings.AllowPauseMenu
                    ? pauseSettings.ButtonHoverSettings
                    : null;

            ApplicationManager.UIManager.PauseMenu.MenuSettings =
                pauseSettings.AllowPauseMenu
                    ? pauseSettings.MenuSettings
                    : null;

            ApplicationManager.UIManager.PauseMenu.ApplyCurrentModeSettings();
        }

        private void DoWhenLoadingLevelWillBeginTurningOff()
        {
            // Unsubscribes itself, so CountDownStarted runs once per scene load.
            ApplicationManager.UIManager.LoadingStatus.WillBeginTurningOff -= DoWhenLoadingLevelWillBeginTurningOff;

            CountDownStarted();
        }

        private void DoWhenLoadingLevelHasFinishedTurningOff()
        {
            // Removes both handlers, including the countdown one in case that event never fired,
            // so BeginGame runs once per load.
            ApplicationManager.UIManager.LoadingStatus.WillBeginTurningOff -= DoWhenLoadingLevelWillBeginTurningOff;
            ApplicationManager.UIManager.LoadingStatus.FinishedTurningOff -= DoWhenLoadingLevelHasFinishedTurningOff;

            // Pause and destroy handling is hooked up only once the game begins, and only once per
            // load, because the handlers above are removed first.
            applicationManager.ApplicationPause += OnApplicationPause;
            applicationManager.DoOnDestroy += DoOnDestroy;

            // Without a prefab, Reticle stays null.
            if (reticlePrefab != null)
            {
                Reticle = Instantiate(reticlePrefab.gameObject).GetComponent<Reticle>();
                Reticle.ReticleInputModule = ApplicationManager.ReticleInputModule;
            }


            // Shown only after the reticle exists and the loading screen is off.
            ApplicationManager.UIManager.PauseMenu.Show = PauseSettings.AllowPauseMenu;

            BeginGame();
        }

        [SerializeField]
        [UsedImplicitlyAttribute]
        private Reticle reticlePrefab;

        [SerializeField] [UsedImplicitlyAttribute] private Settings pauseSettings = new Settings();

        /// <summary>
        /// Not running until StartTimer; OnApplicationPause only resumes a run that a pause
        /// stopped.
        /// </summary>
        private Stopwatch gameStopwatch = new Stopwatch();
        private bool calledGameQuit;
        private bool timerStoppedByPause;
        private bool isPaused;
    }
}
