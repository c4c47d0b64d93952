/*
 * A button action that shows the given StopWatchForm and starts its one-second timer. The form
 * comes from the caller, so a stop action can drive the same instance. Start does not reset the
 * count, so it resumes from the current value.
 */
using Dralavex.Pos.Interfaces.Public;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.PlugIns.Timing
{
	public class StartStopWatchAction : ActionBase
	{
		private StopWatchForm stopWatchForm;

		public StartStopWatchAction(StopWatchForm stopWatchForm, string name)
			: base((int)ActionType.StartStopWatch, name)
		{
			this.stopWatchForm = stopWatchForm;
			this.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dralavex.Pos.PlugIns.Timing.Graphics.50-Stopwatch-start.png"));
		}

		public override void Execute()
		{
			stopWatchForm.Start();
		}
	}
}
