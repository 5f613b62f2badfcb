/*
 * Checks that a fresh start reaches the home level cleanly and that quitting unloads every scene
 * without logging an error.
 */
using StandIn;
using UnityEngine.SceneManagement;
using Xunit;

namespace LannoLor.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartBringsUpTheHomeLevel()
        {
            var player = new Player();

            // Ten seconds give the home level time to load and the loading screen time to finish.
            player.Run(10);

            Assert.Equal("scenes: ApplicationManager, Home | game 0 level 0 | pause menu closed | language English", player.Status);
            Assert.Equal("GameManager", player.Level.name);
            Assert.NotNull(player.Level.Reticle);
            Assert.False(player.App.UIManager.LoadingStatus.IsLoadingOrShowing);
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void QuittingTearsEveryManagerDownWithoutAnError()
        {
            var player = new Player();
            player.Run(10);

            // Quit is expected to unload all scenes, leaving none.
            Host.Quit();

            Assert.Equal(0, SceneManager.sceneCount);
            Assert.Empty(player.Errors);
        }
    }
}
