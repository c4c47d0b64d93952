/*
 * Seeds an MX motor value set from the program defaults and encodes it.
 */
using System;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the MX micro motor, with a default mode (speed or torque controlled).
    /// </summary>
    [Serializable]
    public class MotorMxProgram : MicroMotorProgramBase
    {
        public MotorMxMode DefaultMode { get; set; }

        public override void Initialize(CurrentValueSet currentValueSet)
        {
            MotorMxCurrentValueSet values = (MotorMxCurrentValueSet)currentValueSet;
            values.CurrentSpeedLevel = DefaultSpeedLevel;
            values.CurrentSprayLevel = DefaultSprayLevel;
            values.CurrentSpraySelect = DefaultSpraySelect;
            // Chip blow starts on only when it is on by default and not disabled: DefaultChipOn
            // true with ChipBlowDisabled true gives false.
            values.CurrentChipBlowStatus = DefaultChipOn && !ChipBlowDisabled;
            values.CurrentMode = DefaultMode;
            // Set last, after every value has been seeded.
            values.IsInitialized = true;
        }

        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            MotorMxCurrentValueSet values = (MotorMxCurrentValueSet)currentValueSet;
            // Only the chip-blow status comes from the live set; the current mode and levels are
            // not written by this method.
            EncodeMotor(buffer, offset, values.CurrentChipBlowStatus);
        }
    }
}
