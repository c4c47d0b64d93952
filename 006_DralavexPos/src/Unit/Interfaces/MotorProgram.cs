/*
 * Seeds a micro-motor value set from the program defaults, including auto stop, and writes chip
 * blow and auto stop into the buffer at offset.
 */
using System;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the micro motor, with auto stop.
    /// </summary>
    [Serializable]
    public class MotorProgram : MicroMotorProgramBase
    {
        public bool AutoStopDisabled { get; set; }

        public bool DefaultAutoStopOn { get; set; }

        public override void Initialize(CurrentValueSet currentValueSet)
        {
            MotorCurrentValueSet values = (MotorCurrentValueSet)currentValueSet;
            values.CurrentSpeedLevel = DefaultSpeedLevel;
            values.CurrentSprayLevel = DefaultSprayLevel;
            values.CurrentSpraySelect = DefaultSpraySelect;
            values.CurrentChipBlowStatus = DefaultChipOn && !ChipBlowDisabled;
            // Same rule as chip blow: DefaultAutoStopOn true with AutoStopDisabled true starts
            // with auto stop off.
            values.CurrentAutoStopStatus = DefaultAutoStopOn && !AutoStopDisabled;
            values.IsInitialized = true;
        }

        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            MotorCurrentValueSet values = (MotorCurrentValueSet)currentValueSet;
            EncodeMotor(buffer, offset, values.CurrentChipBlowStatus);
            // AutoStopDisabled is checked again here, so a status switched on after Initialize
            // still encodes as 0 while auto stop is disabled; enabled and on encodes as 1.
            Write(buffer, offset, DataPosition.AUTO_STOP, values.CurrentAutoStopStatus && !AutoStopDisabled ? 1 : 0);
        }
    }
}
