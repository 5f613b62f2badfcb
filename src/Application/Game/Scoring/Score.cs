namespace LannoLor.Application.Game.Scoring
{
    /// <summary>
    /// All games for this SDK must have a type that derives from Score.
    /// </summary>
    public abstract class Score
    {
        /// <summary>
        /// Hides constructor.
        /// </summary>
        protected Score()
        {
            // Hide constructor.
        }
    }
}
