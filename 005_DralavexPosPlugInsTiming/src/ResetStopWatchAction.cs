/*
 * Action under ActionId.StopWatchReset whose execution only calls Reset on the StopWatchForm
 * passed at construction; unlike the close action, it neither stops nor hides the form.
 */
using System.Drawing;
using System.Reflection;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.PlugIns.Timing
{
    public class ResetStopWatchAction : ActionBase
    {
        public ResetStopWatchAction(StopWatchForm stopWatchForm, string name)
            : base(ActionId.StopWatchReset, name)
        {
            this.stopWatchForm = stopWatchForm;
            // Each instance loads its own copy of the embedded icon.
            this.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dralavex.Pos.PlugIns.Timing.Graphics.52-Stopwatch-reset.png"));
        }

        public override void Execute()
        {
            stopWatchForm.Reset();
        }

        private StopWatchForm stopWatchForm;
    }
}
