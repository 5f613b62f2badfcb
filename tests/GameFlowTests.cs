/*
 * Drives the example application's scene flow through a Player. The tests cover starting a game
 * through the loading screen, refusing unknown games, quitting to the score screen and using its
 * buttons, going home from a game's own loading scene, and pausing the level timer. Most checks
 * compare player.Status, which lists the loaded scenes, the active game and level, the pause menu
 * state and the language. Most tests end by asserting that no error was logged.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using LannoLor.Application.Input.ReticleSystem;
using LannoLor.Application.UI.Loading;
using LannoLor.Application.UI.Scoring;
using LannoLor.Example;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace LannoLor.Tests
{
    public class GameFlowTests
    {
        [Fact]
        public void PlayLoadsTheGameLevelThroughTheLoadingScreen()
        {
            var player = new Player();
            player.Run(10);
            // This reference is kept so the loop can tell when the home level object is destroyed
            // by the scene change.
            var home = player.Level;

            player.Look("Play");
            var sawLoadingScreenAlone = false;
            // Frames are stepped until the home level reference compares equal to null, for at
            // most 600 frames (10 s at 60 Hz). The flag records whether, in that frame, only
            // ApplicationManager and LoadGame were loaded.
            for (var frame = 0; frame < 600 && home != null; frame++)
            {
                Host.Frame(1f / 60f);
                sawLoadingScreenAlone |= home == null && player.Status.StartsWith("scenes: ApplicationManager, LoadGame |", StringComparison.Ordinal);
            }

            // Fourteen more seconds let the loading screen finish and the game level start.
            player.Run(14);

            Assert.True(sawLoadingScreenAlone);
            Assert.Equal("scenes: ApplicationManager, Level | game 1 level 0 | pause menu closed | language English", player.Status);
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
            Assert.IsType<DemoGameManager>(player.Level);
            Assert.NotNull(player.Level.Reticle);
            Assert.IsType<DemoScore>(player.Level.Score);
            Assert.True(player.Level.GameStopwatch.IsRunning);
            Assert.True(player.App.UIManager.PauseMenu.Show);
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void AGameThatDoesNotExistIsRefused()
        {
            var player = new Player();
            player.Run(10);

            // Game index 2 is refused with the single logged error. The second request adds no
            // error, and after both the status still shows the home level.
            player.App.LoadGame(2, 0);
            player.App.LoadGame(1, 2);
            player.Run(3);

            Assert.Equal(new[] { "Cannot load game index=2 of 2" }, player.Errors);
            Assert.Equal("scenes: ApplicationManager, Home | game 0 level 0 | pause menu closed | language English", player.Status);
        }

        [Fact]
        public void GameQuitShowsTheScoreScreenAndKeepsTheScore()
        {
            var player = new Player();
            player.PlayLevel();
            var level = player.Level;

            // The second GameQuit adds no error and no extra scene change. The EndGame scene keeps
            // the level's score as the last DemoScore.
            level.GameQuit();
            level.GameQuit();
            player.Run(3);

            Assert.Equal("scenes: ApplicationManager, EndGame | game 1 level 0 | pause menu closed | language English", player.Status);
            Assert.Same(level.Score, player.App.ScoringManager.GetLastScore<DemoScore>());
            Assert.NotNull(Player.Find<ScoringMenu>("ScoringMenu").Reticle);
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void TheScoreScreenRetriesGoesOnAndGoesHome()
        {
            var player = new Player();
            player.PlayLevel();

            // Each step names the score-screen button to look at, then the expected game and
            // level. The pair "0 level 0" means the Home scene; every other pair means the Level
            // scene.
            foreach (var step in new[] { "Retry:1 level 0", "Next:1 level 1", "Next:1 level 0", "Home:0 level 0" })
            {
                // Each round first quits the current level so that the score screen is showing.
                player.QuitLevel();
                player.Look(step.Split(':')[0]);
                player.Run(16);

                var expected = step.Split(':')[1] == "0 level 0" ? "ApplicationManager, Home" : "ApplicationManager, Level";
                Assert.Equal("scenes: " + expected + " | game " + step.Split(':')[1] + " | pause menu closed | language English", player.Status);
                Assert.NotNull(player.Level.Reticle);
            }

            Assert.Empty(player.Errors);
        }

        [Fact]
        public void GetNextGameGoesFromTheLastLevelToTheNextGameAndFailsWhenNoLevelIsActive()
        {
            var player = new Player();
            player.Run(10);
            var loader = player.App.GameDataLoader;
            var active = player.App.ActiveLevel;
            int game, level;

            // From game 0 level 0 the next is game 1 level 0.
            active.GameIndex = 0;
            active.LevelIndex = 0;
            Assert.True(loader.GetNextGame(out game, out level));
            Assert.Equal(new[] { 1, 0 }, new[] { game, level });

            // A level index of -1 makes GetNextGame return false, set both outputs to -1 and log
            // one error.
            active.LevelIndex = -1;
            Assert.False(loader.GetNextGame(out game, out level));
            Assert.Equal(new[] { -1, -1 }, new[] { game, level });
            Assert.Single(player.Errors);
        }

        [Fact]
        public void HomeFromALoadingScreenUnloadsTheLevelAndLoadsHome()
        {
            var player = new Player();
            // Registered as game 1 level 0's loading scene, so after Play it is loaded next to the
            // Level scene instead of LoadGame.
            Host.RegisterScene("TestLoading", () =>
            {
                var loadingMenu = new GameObject("TestLoadingMenu").AddComponent<TestLoadingMenu>();
                Host.Set(loadingMenu, "reticlePrefab", Scenes.ReticlePrefab());
                Host.Set(loadingMenu, "reticleCamera", new GameObject("Camera").AddComponent<Camera>());
                Host.Set(loadingMenu, "playerSpace", new GameObject("PlayerSpace").AddComponent<Application.UI.PlayerSpace>());
            });
            player.App.GameDataLoader.gameDatas[1].levelDatas[0].loadingSceneName = "TestLoading";
            player.Run(10);

            player.Look("Play");
            player.Run(3);
            var menu = Player.Find<TestLoadingMenu>("TestLoadingMenu");
            Assert.Equal("scenes: ApplicationManager, TestLoading, Level | game 1 level 0 | pause menu closed | language English", player.Status);
            Assert.NotNull(menu.Reticle);

            // Home from the loading menu calls OnFinishedGoingHome, unloads the level and loads
            // the home level with its reticle.
            menu.Home();
            player.Run(3);

            Assert.True(menu.WentHome);
            Assert.Equal("scenes: ApplicationManager, Home | game 0 level 0 | pause menu closed | language English", player.Status);
            Assert.NotNull(player.Level.Reticle);
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void TheLevelTimerReportsAndStopsWhileTheApplicationPauses()
        {
            var player = new Player();
            player.PlayLevel();
            var level = player.Level;
            var events = string.Empty;
            var stopped = TimeSpan.Zero;
            level.GameTimeStart.AddListener(() => events += "start ");
            level.GameTimeReset.AddListener(() => events += "reset ");

            // Stopping first and giving GameTimeStop a fresh event means the listener below only
            // sees the final stop.
            level.StopTimer();
            level.GameTimeStop = new TimeSpanEvent();
            level.GameTimeStop.AddListener(elapsed => stopped = elapsed);
            level.ResetTimer();
            level.StartTimer();
            Thread.Sleep(20);
            // While Host reports the application paused, the stopwatch's elapsed time is frozen;
            // unpausing sets it running again.
            Host.Pause(true);
            var paused = level.GameStopwatch.Elapsed;
            Thread.Sleep(20);
            Assert.Equal(paused, level.GameStopwatch.Elapsed);
            Host.Pause(false);
            Assert.True(level.GameStopwatch.IsRunning);
            level.StopTimer();

            // Reset and start each fire once. The stop event carries the stopwatch's final elapsed
            // time, and ElapsedTime shows hours, minutes, seconds and two digits of fraction.
            Assert.Equal("reset start ", events);
            Assert.Equal(level.GameStopwatch.Elapsed, stopped);
            Assert.Matches(new Regex(@"^00:00:00\.\d\d$"), level.ElapsedTime);
            Assert.True(stopped >= paused);

            // A pause cycle after StopTimer does not restart the stopped stopwatch.
            Host.Pause(true);
            Host.Pause(false);
            Assert.False(level.GameStopwatch.IsRunning);
        }

        [Fact]
        public void ALevelWithoutAReticleBeginsAndShowsThePauseMenu()
        {
            var player = new Player();
            // Replacing the Level scene with one that holds only a DemoGameManager leaves the
            // level without a reticle. It still starts its timer and shows the pause menu.
            Host.RegisterScene(Scenes.Level, () => new GameObject("GameManager").AddComponent<DemoGameManager>());

            player.PlayLevel();

            Assert.Null(player.Level.Reticle);
            Assert.True(player.Level.GameStopwatch.IsRunning);
            Assert.True(player.App.UIManager.PauseMenu.Show);
        }

        /// <summary>
        /// A concrete UnityEvent&lt;TimeSpan&gt; subclass, used to replace GameTimeStop.
        /// </summary>
        private sealed class TimeSpanEvent : UnityEvent<TimeSpan> { }

        /// <summary>A game's loading menu: it shows and closes at once, and can be told to go home.</summary>
        internal sealed class TestLoadingMenu : LoadingMenu
        {
            /// <summary>
            /// Set by OnFinishedGoingHome, so the test can see that going home finished.
            /// </summary>
            internal bool WentHome;

            protected override void OnFinishedGoingHome() => WentHome = true;

            /// <summary>
            /// Each frame advances the transition handshake by at most one step. It first finishes
            /// the transition in; then, once going home and allowed, it starts the transition out
            /// and later finishes it.
            /// </summary>
            private void Update()
            {
                if (WaitingToTransitionIn) SendFinishedTransitionIn();
                else if (GoingHome && CanTransitionOut && WaitingToStartTransitionOut) SendStartedTransitionOut();
                else if (WaitingToFinishTransitionOut && !WaitingToStartTransitionOut) SendFinishedTransitionOut();
            }
        }
    }
}
