using Chronos;

namespace LannoLor.Application.Time
{
	/// <summary>
	/// Pauses the Chronos time while the game is paused.
	/// </summary>
	public sealed class ChronosClockController : ClockController
	{
		private bool gamePaused;

		public override bool GamePaused
		{
			get { return gamePaused; }
			// Stores the flag first, then sets the scale to 0 when paused and 1 otherwise. This
			// needs a Timekeeper on this object with a "Root" clock.
			set { GetComponent<Timekeeper>().Clock("Root").localTimeScale = (gamePaused = value) ? 0f : 1f; }
		}
	}
}
