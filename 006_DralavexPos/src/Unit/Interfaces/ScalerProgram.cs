/*
 * Seeds a scaler value set with the default speed, spray level and spray select, and writes the
 * program's power limits, irrigation amounts and activation curve into the buffer at offset.
 */
using System;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Program of the scaler: power per level (percent) and irrigation per spray level.
    /// </summary>
    [Serializable]
    public class ScalerProgram : InstrumentProgramBase
    {
        public int MinimumPower { get; set; }

        public int MaximumPowerLevel1 { get; set; }

        public int MaximumPowerLevel2 { get; set; }

        public int MaximumPowerLevel3 { get; set; }

        public ActivationCurve ActivationCurve { get; set; }

        public int IrrigationLevel1 { get; set; }

        public int IrrigationLevel2 { get; set; }

        public int IrrigationLevel3 { get; set; }

        public bool UsePeristalticPump { get; set; }

        public bool SprayDisabled { get; set; }

        public SpeedLevel DefaultSpeedLevel { get; set; }

        public SprayLevel DefaultSprayLevel { get; set; }

        public SprayLevel DefaultSpraySelect { get; set; }

        public override void Initialize(CurrentValueSet currentValueSet)
        {
            ScalerCurrentValueSet values = (ScalerCurrentValueSet)currentValueSet;
            values.CurrentSpeedLevel = DefaultSpeedLevel;
            values.CurrentSprayLevel = DefaultSprayLevel;
            values.CurrentSpraySelect = DefaultSpraySelect;
            values.IsInitialized = true;
        }

        /// <summary>
        /// Power goes in the speed fields and irrigation in the spray fields.
        /// </summary>
        public override void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset)
        {
            // Level 3 goes to the MAX field and level 1 to MIN, so the levels map from highest to
            // lowest; the current value set is not read, only program properties.
            Write(buffer, offset, DataPosition.MAX_SPEED, MaximumPowerLevel3);
            Write(buffer, offset, DataPosition.MED_SPEED, MaximumPowerLevel2);
            Write(buffer, offset, DataPosition.MIN_SPEED, MaximumPowerLevel1);
            // MinimumPower fills the MIN field, separate from MIN_SPEED above.
            Write(buffer, offset, DataPosition.MIN, MinimumPower);
            // With SprayDisabled all three irrigation fields get 0; otherwise, for example, an
            // IrrigationLevel2 of 40 is written to MED_SPRAY as 40.
            Write(buffer, offset, DataPosition.MAX_SPRAY, SprayDisabled ? 0 : IrrigationLevel3);
            Write(buffer, offset, DataPosition.MED_SPRAY, SprayDisabled ? 0 : IrrigationLevel2);
            Write(buffer, offset, DataPosition.MIN_SPRAY, SprayDisabled ? 0 : IrrigationLevel1);
            // The enum's underlying integer is written, so renumbering or reordering
            // ActivationCurve members changes the encoded value.
            Write(buffer, offset, DataPosition.ACTIVATION_CURVE, (int)ActivationCurve);
        }
    }
}
