namespace Dralavex.Pos.PlugIns.Timing
{
	/// <summary>
	/// Ids of the stopwatch actions that take a plain int; they follow on ActionType's ids.
	/// </summary>
	public static class ActionId
	{
		public const int StopWatchReset = 7;
		public const int StopWatchClose = 8;
	}
}
