using System.Diagnostics.CodeAnalysis;

namespace Dralavex.Pos.Xo4Unit
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class NurseCall : Dralavex.Pos.Unit.Interfaces.INurseCallController
    {
        private Xo4Unit unit;
        private bool nurseCallInProgress = false;
        private System.Timers.Timer nurseCallTimer;

        public NurseCall(Xo4Unit unit)
        {
            this.unit = unit;
        }

        //Apply nurse call to the unit for a specifiec amount of time
        public void MakeNurseCall(int ms)
        {
            // A call made while one is already running is ignored, not queued or extended; the
            // first call's duration stands.
            if (nurseCallInProgress) { return; }
            nurseCallInProgress = true;
            //This must be created each time the function is called, otherwise there will be a memory exception on the third execution (proper error or no error at all)
            nurseCallTimer = new System.Timers.Timer(ms);
            // The handler is attached to a fresh timer each time, and the timer ticks only once, so
            // it never fires twice for one call.
            nurseCallTimer.AutoReset = false;
            nurseCallTimer.Elapsed += new System.Timers.ElapsedEventHandler(nurseCallTimer_Elapsed);
            //Start the nurse call, and set the timer
            BeginNurseCall();
            nurseCallTimer.Start();
        }

        void nurseCallTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            nurseCallTimer.Stop();
            // The disable command is sent from the timer's thread, not the caller's.
            EndNurseCall();
            nurseCallTimer = null;
            // The flag is cleared last, so a new call cannot start before the disable command has
            // been queued.
            nurseCallInProgress = false;
        }

        
        #region INurseCallController Members

        public void BeginNurseCall()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.CallStart);
        }

        public void EndNurseCall()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)Layers.UnitCommand.CallStop);
        }

        #endregion
    }
}
