namespace LannoLor.Application
{
	/// <summary>
	/// The game and level being played; negative until the first one is loaded.
	/// </summary>
	public sealed class ActiveLevel
	{
		/// <summary>
		/// RetryLevel reloads from these two, so before any load it passes -1 and -1.
		/// </summary>
		public int GameIndex { get; internal set; } = -1;

		public int LevelIndex { get; internal set; } = -1;
	}
}
