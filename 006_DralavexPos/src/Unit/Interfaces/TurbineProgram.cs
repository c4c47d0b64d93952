/*
 * Seeds a turbine value set from the program defaults and encodes speed and spray together with
 * its live chip-blow status.
 */
using System;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the turbine; its speeds are percentages.
    /// </summary>
    [Serializable]
    public class TurbineProgram : HandpieceProgramBase
    {
        public override void Initialize(CurrentValueSet currentValueSet)
        {
            TurbineCurrentValueSet values = (TurbineCurrentValueSet)currentValueSet;
            values.CurrentSpeedLevel = DefaultSpeedLevel;
            values.CurrentSprayLevel = DefaultSprayLevel;
            values.CurrentSpraySelect = DefaultSpraySelect;
            // Chip blow starts on only when DefaultChipOn is true and ChipBlowDisabled is false.
            values.CurrentChipBlowStatus = DefaultChipOn && !ChipBlowDisabled;
            values.IsInitialized = true;
        }

        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            TurbineCurrentValueSet values = (TurbineCurrentValueSet)currentValueSet;
            // The chip-blow status comes from the live set, so a change made after Initialize
            // reaches the buffer.
            EncodeSpeedAndSpray(buffer, offset, 1, values.CurrentChipBlowStatus);
        }
    }
}
