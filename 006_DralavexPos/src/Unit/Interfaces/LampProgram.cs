using System;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the curing lamp: exposure time and an optional soft start before it, in seconds.
    /// Soft start is on until DisableSoftstart is called.
    /// </summary>
    [Serializable]
    public class LampProgram : InstrumentProgramBase
    {
        private bool softstart = true;

        public int ExposureTime { get; set; }

        public int SoftstartTime { get; set; }

        public bool Softstart
        {
            get { return softstart; }
        }

        public void DisableSoftstart()
        {
            softstart = false;
        }

        public override void Initialize(CurrentValueSet currentValueSet)
        {
            currentValueSet.IsInitialized = true;
        }

        /// <summary>
        /// The exposure time goes in the primary (speed) field, the soft start time in MIN.
        /// </summary>
        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            Write(buffer, offset, DataPosition.MAX_SPEED, ExposureTime);
            Write(buffer, offset, DataPosition.MIN, softstart ? SoftstartTime : 0);
        }
    }
}
