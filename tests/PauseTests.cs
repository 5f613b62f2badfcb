/*
 * Drives the example through the test Player and checks pausing: the back key, the Resume
 * countdown, pauses coming from the host application, the level's pause settings, and how the
 * pause menu's PlayerSpace trails the head camera. Each test builds a fresh Player, which resets
 * the host and loads the ApplicationManager scene, so no state carries over between tests. Most
 * tests reach a level through PlayLevel, which waits 10 seconds, gazes at Play and then waits 14
 * more. Time only moves when a test calls Run, Host.Run or Host.Frame, so each assertion sees
 * exactly the simulated time that has passed.
 */
using Chronos;
using LannoLor.Application.Time;
using LannoLor.Application.UI;
using LannoLor.Application.UI.Pausing;
using StandIn;
using UnityEngine;
using UnityEngine.VR;
using Xunit;

namespace LannoLor.Tests
{
    public class PauseTests
    {
        /// <summary>
        /// Expected Status strings inside the first game's level; the two differ only in whether
        /// the pause menu is open.
        /// </summary>
        private const string LevelPaused = "scenes: ApplicationManager, Level | game 1 level 0 | pause menu open | language English";
        private const string LevelPlaying = "scenes: ApplicationManager, Level | game 1 level 0 | pause menu closed | language English";

        [Fact]
        public void TheBackKeyOpensThePauseMenuAndThenLeavesForHome()
        {
            var player = new Player();
            player.PlayLevel();
            var level = player.Level;
            var gamePaused = false;
            // Keeps the last value the event raised, so the assertion below checks that GamePaused
            // fired with true and not only that IsPaused is set.
            level.GamePaused += paused => gamePaused = paused;
            var animator = Player.Find<Animator>("PauseMenu");

            player.Key("Escape");

            Assert.Equal(LevelPaused, player.Status);
            Assert.True(level.IsPaused && gamePaused);
            Assert.True(player.App.TimeManager.GetClockController<ChronosClockController>().GamePaused);
            // Pausing freezes the Root clock: its local time scale is 0 here and returns to 1 once
            // the level is left.
            Assert.Equal(0f, Player.Find<Timekeeper>("Clock").Clock("Root").localTimeScale);
            Assert.True(animator.GetBool(Animator.StringToHash("MenuOn")));
            Assert.False(animator.GetBool(Animator.StringToHash("ButtonOn")));

            // A second back key while the menu is open leaves the level, and the 10 seconds let
            // the Home scene load before the status is read.
            player.Key("Escape");
            player.Run(10);

            Assert.Equal("scenes: ApplicationManager, Home | game 0 level 0 | pause menu closed | language English", player.Status);
            Assert.Equal(1f, Player.Find<Timekeeper>("Clock").Clock("Root").localTimeScale);
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void ResumingCountsDownThenTheGameRunsAgain()
        {
            var player = new Player();
            player.PlayLevel();
            player.Key("Escape");

            player.Look("Resume");
            // One second after gazing at Resume the menu is still open; play resumes only after
            // four seconds in total.
            player.Run(1);
            Assert.Equal(LevelPaused, player.Status);
            player.Run(3);

            Assert.Equal(LevelPlaying, player.Status);
            Assert.False(player.Level.IsPaused);
            Assert.Equal(1f, Player.Find<Timekeeper>("Clock").Clock("Root").localTimeScale);
        }

        [Fact]
        public void TheApplicationPausingOpensThePauseMenuWhereItShows()
        {
            var player = new Player();
            // At home, a host pause and resume must not open the pause menu. Inside a level the
            // same pause opens it, and it stays open after the host resumes.
            player.Run(10);
            Host.Pause(true);
            Host.Pause(false);
            Assert.False(player.App.UIManager.IsPauseMenuOpen);

            player.Look("Play");
            player.Run(14);
            Host.Pause(true);
            Assert.Equal(LevelPaused, player.Status);
            Host.Pause(false);
            player.Run(1);

            Assert.Equal(LevelPaused, player.Status);
        }

        [Fact]
        public void TheBackKeySendsTheAppToTheBackgroundOnlyFromHome()
        {
            var player = new Player();
            player.Run(10);

            player.Key("Escape");
            // At home, Escape moves the activity's task to the back once. In a level whose pause
            // menu is disallowed, Escape neither moves it again, so the count stays 1, nor pauses
            // the game.
            Assert.Equal(1, com.unity3d.player.UnityPlayer.currentActivity.MovedTaskToBack);

            player.Look("Play");
            player.Run(14);
            player.Level.PauseSettings.AllowPauseMenu = false;
            player.Key("Escape");

            Assert.Equal(1, com.unity3d.player.UnityPlayer.currentActivity.MovedTaskToBack);
            Assert.Equal(LevelPlaying, player.Status);
        }

        [Fact]
        public void PauseModesApplyTheLevelsSettingsAndLeavingPutsTheDefaultsBack()
        {
            var player = new Player();
            player.PlayLevel();
            var pauseMenu = player.App.UIManager.PauseMenu;
            // The level's menu settings take effect only once the mode becomes Menu; the maximum
            // is not set here and is expected to read 100.
            player.Level.PauseSettings.MenuSettings.MinDegreesOffCamera = 30f;
            player.Level.PauseSettings.MenuSettings.ButtonLocalPosition = new Vector3(0f, -2f, 0f);

            pauseMenu.Mode = PauseMode.Menu;
            Assert.Equal(30f, pauseMenu.PlayerSpace.MinDegreesOffCamera);
            Assert.Equal(100f, pauseMenu.PlayerSpace.MaxDegreesOffCamera);
            Assert.Equal(new Vector3(0f, -2f, 0f), Player.Find<Transform>("PauseButton").localPosition);

            // Back in the default scene the menu returns to its defaults, 24 degrees and a button
            // at y -0.75, and stays in the ApplicationManager scene instead of unloading with the
            // level.
            player.App.LoadDefaultScene();
            player.Run(10);

            Assert.Equal(24f, pauseMenu.PlayerSpace.MinDegreesOffCamera);
            Assert.Equal(new Vector3(0f, -0.75f, 0f), Player.Find<Transform>("PauseButton").localPosition);
            Assert.Equal("ApplicationManager", pauseMenu.gameObject.scene.name);
        }

        [Fact]
        public void PlayerSpaceFollowsTheCameraWithinItsDegrees()
        {
            var player = new Player();
            player.Run(1);
            var pauseMenu = player.App.UIManager.PauseMenu;
            pauseMenu.Mode = PauseMode.Menu;
            var space = pauseMenu.transform;

            // A 150 degree yaw passes the 100 degree maximum, so the menu is dragged along until
            // it sits 100 degrees off the camera.
            Turn(0f, 150f, 0f);
            Assert.Equal(100f, Quaternion.Angle(space.rotation, Camera.main.transform.rotation), 1);

            space.rotation = Quaternion.identity;
            // A 10 degree turn stays inside the 24 degree minimum, so the menu does not move.
            Turn(0f, 10f, 0f);
            Assert.Equal(0f, Quaternion.Angle(space.rotation, Quaternion.identity), 1);

            // With yaw 60 and roll 30 the angle must lie between the 24 degree minimum and 59. The
            // menu drops the roll until MatchCameraZAxisOrientation is set.
            Turn(0f, 60f, 30f);
            var angle = Quaternion.Angle(space.rotation, Camera.main.transform.rotation);
            Assert.InRange(angle, 24f, 59f);
            Assert.Equal(0f, space.eulerAngles.z, 1);

            pauseMenu.PlayerSpace.MatchCameraZAxisOrientation = true;
            Turn(0f, 60f, 30f);
            Assert.NotEqual(0f, space.eulerAngles.z, 1);

            // A PlayerSpace given its own TargetCamera follows that camera's position, here the
            // rig at z 5. Once that camera is destroyed, it falls back to Camera.main within 0.05
            // seconds.
            var rig = new GameObject("Rig");
            rig.transform.position = new Vector3(0f, 0f, 5f);
            var target = new GameObject("TargetCamera").AddComponent<Camera>();
            target.transform.SetParent(rig.transform, false);
            var follower = new GameObject("Follower").AddComponent<PlayerSpace>();
            follower.TargetCamera = target;
            Turn(0f, 0f, 0f);
            Assert.Equal(new Vector3(0f, 0f, 5f), follower.transform.position);
            Object.Destroy(target.gameObject);
            Host.Run(0.05f);
            Assert.Equal(Camera.main.transform.position, follower.transform.position);
        }

        /// <summary>
        /// Sets the head node's pose from Euler angles, then advances one 60 Hz frame so followers
        /// update against the new camera rotation.
        /// </summary>
        private static void Turn(float x, float y, float z)
        {
            Host.SetNodePose(VRNode.Head, Vector3.zero, Quaternion.Euler(x, y, z));
            Host.Frame(1f / 60f);
        }
    }
}
