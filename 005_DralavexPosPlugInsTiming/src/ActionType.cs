namespace Dralavex.Pos.PlugIns.Timing
{
	/// <summary>
	/// Ids of the plug-in's actions; they are stored with the user's bindings, so they must never
	/// change. Timer n (0 to 3) has id StartStopTimer1 + n.
	/// </summary>
	public enum ActionType
	{
		StartStopTimer1 = 1,
		StartStopTimer2 = 2,
		StartStopTimer3 = 3,
		StartStopTimer4 = 4,
		StartStopWatch = 5,
		StopStopWatch = 6
	}
}
