/*
 * Scoring screen buttons that each block further presses, then hand the choice to the scoring
 * manager.
 */
using JetBrains.Annotations;

namespace LannoLor.Application.UI.Scoring
{
    public class ScoringMenu : TransitionMenuWithInput
    {
        #region Instance Methods

        [UsedImplicitly]
        public void Home()
        {
            ButtonsAllowed = false;

            ApplicationManager.ScoringManager.ReturnHome();
        }

        [UsedImplicitly]
        public void NextGame()
        {
            ButtonsAllowed = false;
            // Unlike Home, Retry and NextGame also hide the menu before forwarding.
            Showing = false;

            ApplicationManager.ScoringManager.NextGame();
        }

        [UsedImplicitly]
        public void Retry()
        {
            ButtonsAllowed = false;
            Showing = false;

            ApplicationManager.ScoringManager.Retry();
        }

        #endregion
    }
}
