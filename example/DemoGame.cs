using LannoLor.Application.Game;
using LannoLor.Application.Game.Scoring;

namespace LannoLor.Example
{
    /// <summary>
    /// The example game's score.
    /// </summary>
    internal sealed class DemoScore : Score
    {
    }

    /// <summary>
    /// The example game's level: it keeps its score and times the play from its beginning.
    /// </summary>
    internal sealed class DemoGameManager : GameManager
    {
        protected override void BeginGame()
        {
            GetScore<DemoScore>();
            StartTimer();
        }
    }
}
