using System;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Speed and spray settings shared by the motor and turbine programs: a minimum speed and a
    /// maximum per speed level, water per spray level, air, chip blow and the defaults.
    /// </summary>
    [Serializable]
    public abstract class HandpieceProgramBase : InstrumentProgramBase
    {
        public int MinimumSpeed { get; set; }

        public int MaximumSpeedLevel1 { get; set; }

        public int MaximumSpeedLevel2 { get; set; }

        public int MaximumSpeedLevel3 { get; set; }

        public ActivationCurve ActivationCurve { get; set; }

        public int SprayWaterLevel1 { get; set; }

        public int SprayWaterLevel2 { get; set; }

        public int SprayWaterLevel3 { get; set; }

        public int SprayAir { get; set; }

        public bool SprayDisabled { get; set; }

        public bool ChipBlowDisabled { get; set; }

        public bool DefaultChipOn { get; set; }

        public SpeedLevel DefaultSpeedLevel { get; set; }

        public SprayLevel DefaultSprayLevel { get; set; }

        public SprayLevel DefaultSpraySelect { get; set; }

        /// <summary>
        /// Speeds are divided by speedDivisor (the motors send tens of rpm); level 3 is the
        /// highest speed.
        /// </summary>
        protected void EncodeSpeedAndSpray(byte[] buffer, int offset, int speedDivisor, bool chipBlow)
        {
            Write(buffer, offset, DataPosition.MAX_SPEED, MaximumSpeedLevel3 / speedDivisor);
            Write(buffer, offset, DataPosition.MED_SPEED, MaximumSpeedLevel2 / speedDivisor);
            Write(buffer, offset, DataPosition.MIN_SPEED, MaximumSpeedLevel1 / speedDivisor);
            Write(buffer, offset, DataPosition.MIN, MinimumSpeed / speedDivisor);
            Write(buffer, offset, DataPosition.MAX_SPRAY, SprayDisabled ? 0 : SprayWaterLevel3);
            Write(buffer, offset, DataPosition.MED_SPRAY, SprayDisabled ? 0 : SprayWaterLevel2);
            Write(buffer, offset, DataPosition.MIN_SPRAY, SprayDisabled ? 0 : SprayWaterLevel1);
            Write(buffer, offset, DataPosition.AIR, SprayAir);
            Write(buffer, offset, DataPosition.CHIP, chipBlow ? 1 : 0);
            Write(buffer, offset, DataPosition.ACTIVATION_CURVE, (int)ActivationCurve);
        }
    }

    /// <summary>
    /// Micro-motor settings: torque limit (Ncm at the motor) and the contra-angle.
    /// </summary>
    [Serializable]
    public abstract class MicroMotorProgramBase : HandpieceProgramBase
    {
        public bool TorqueLimited { get; set; }

        /// <summary>65535 stands for "not limited".</summary>
        public double Torque { get; set; }

        public ContraAngle ContraAngle { get; set; }

        public string DrillName { get; set; }

        public bool UsePeristalticPump { get; set; }

        public bool FourStatesDisabled { get; set; }

        /// <summary>
        /// Torque goes in hundredths of Ncm, TorqueConstants.MaxTorque when not limited.
        /// </summary>
        protected void EncodeMotor(byte[] buffer, int offset, bool chipBlow)
        {
            EncodeSpeedAndSpray(buffer, offset, 10, chipBlow);
            Write(buffer, offset, DataPosition.FOUR_STATES, FourStatesDisabled ? 0 : 1);
            Write(buffer, offset, DataPosition.TORQUE, TorqueLimited ? (int)Math.Round(Torque * 100) : TorqueConstants.MaxTorque);
        }
    }
}
