/*
 * Seeds the osseo value set's speed level and spray select from the program defaults and encodes
 * chip blow from the program settings.
 */
using System;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the osseo (implant) motor, with the NiTi-safe mode.
    /// </summary>
    [Serializable]
    public class OsseoMotorProgram : MicroMotorProgramBase
    {
        public bool NiTiSafeEnabled { get; set; }

        public NitiSafeMode NiTiSafeMode { get; set; }

        public override void Initialize(CurrentValueSet currentValueSet)
        {
            OsseoMotorCurrentValueSet values = (OsseoMotorCurrentValueSet)currentValueSet;
            values.CurrentSpeedLevel = DefaultSpeedLevel;
            values.CurrentSpraySelect = DefaultSpraySelect;
            values.IsInitialized = true;
        }

        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            // The value set is not read: chip blow is DefaultChipOn && !ChipBlowDisabled every
            // time, since this set has no chip-blow status.
            EncodeMotor(buffer, offset, DefaultChipOn && !ChipBlowDisabled);
        }
    }
}
