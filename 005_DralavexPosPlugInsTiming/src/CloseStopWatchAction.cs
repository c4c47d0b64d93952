/*
 * Action under ActionId.StopWatchClose that, when executed, stops the given StopWatchForm and then
 * hides it; its icon is an embedded PNG.
 */
using System.Drawing;
using System.Reflection;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.PlugIns.Timing
{
    public class CloseStopWatchAction : ActionBase
    {
        public CloseStopWatchAction(StopWatchForm stopWatchForm, string name)
            : base(ActionId.StopWatchClose, name)
        {
            this.stopWatchForm = stopWatchForm;
            // The manifest resource name must match exactly, because an unmatched name gives a
            // null stream and construction then fails.
            this.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dralavex.Pos.PlugIns.Timing.Graphics.stopwatch_close.png"));
        }

        public override void Execute()
        {
            stopWatchForm.Stop();
            stopWatchForm.Hide();
        }

        private StopWatchForm stopWatchForm;
    }
}
