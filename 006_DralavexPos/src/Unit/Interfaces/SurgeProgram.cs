using System;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the surgery instrument: its output mode and how it is activated.
    /// </summary>
    [Serializable]
    public class SurgeProgram : InstrumentProgramBase
    {
        public enum SurgeModes
        {
            Off,
            Cut,
            Coag
        }

        public enum ActivationMethods
        {
            FootPedal
        }

        public SurgeModes Mode { get; set; }

        public ActivationMethods ActivationMethod { get; set; }

        public override void Initialize(CurrentValueSet currentValueSet)
        {
            currentValueSet.IsInitialized = true;
        }

        /// <summary>
        /// The mode goes in the primary (speed) field.
        /// </summary>
        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            Write(buffer, offset, DataPosition.MAX_SPEED, (int)Mode);
        }
    }
}
