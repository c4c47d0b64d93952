/*
 * A button action that pauses the given StopWatchForm's timer. The window stays visible and keeps
 * its count, so a later start continues from that count.
 */
using System.Drawing;
using Dralavex.Pos.Interfaces.Public;
using System.Reflection;

namespace Dralavex.Pos.PlugIns.Timing
{
	public class StopStopWatchAction : ActionBase
	{
		private StopWatchForm stopWatchForm;
	
		public StopStopWatchAction(StopWatchForm stopWatchForm, string name)
			: base((int)ActionType.StopStopWatch, name)
		{
			this.stopWatchForm = stopWatchForm;
			this.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dralavex.Pos.PlugIns.Timing.Graphics.51-Stopwatch-stop-bedre.png"));
		}

		public override void Execute()
		{
			stopWatchForm.Stop();
		}		
	}
}
