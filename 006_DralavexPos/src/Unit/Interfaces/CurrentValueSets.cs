/*
 * Each subclass reports a fixed Instrument through InstrumentType and carries only the live fields
 * its instrument uses, so program classes cast the base set to their own subclass before seeding
 * or encoding it.
 */
using System;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// The live settings of one instrument program at one position (speed level, spray and the
    /// switches the user toggles). A program's Initialize seeds them from its defaults.
    /// </summary>
    [Serializable]
    public abstract class CurrentValueSet
    {
        /// <summary>
        /// The program classes cast rather than check this value, so passing the wrong subclass to
        /// a program's Initialize or Encode throws InvalidCastException.
        /// </summary>
        public abstract Instrument InstrumentType { get; }

        /// <summary>Set once a program has seeded the values.</summary>
        public bool IsInitialized { get; internal set; }
    }

    /// <summary>
    /// Micro-motor set; the only one with an auto-stop status, which MotorProgram seeds from its
    /// defaults and writes to the buffer.
    /// </summary>
    [Serializable]
    public class MotorCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.Motor; }
        }

        /// <summary>
        /// Until Initialize runs, the level properties hold their enum's default value and the bool
        /// ones are false.
        /// </summary>
        public SpeedLevel CurrentSpeedLevel { get; set; }

        public SprayLevel CurrentSprayLevel { get; set; }

        public SprayLevel CurrentSpraySelect { get; set; }

        public bool CurrentChipBlowStatus { get; set; }

        public bool CurrentAutoStopStatus { get; set; }
    }

    /// <summary>
    /// Same fields as the micro-motor set, except that a mode replaces auto stop; MotorMxProgram
    /// seeds the mode from DefaultMode.
    /// </summary>
    [Serializable]
    public class MotorMxCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.MotorMx; }
        }

        public SpeedLevel CurrentSpeedLevel { get; set; }

        public SprayLevel CurrentSprayLevel { get; set; }

        public SprayLevel CurrentSpraySelect { get; set; }

        public bool CurrentChipBlowStatus { get; set; }

        public MotorMxMode CurrentMode { get; set; }
    }

    /// <summary>
    /// Holds only speed level and spray select; OsseoMotorProgram seeds these two and encodes chip
    /// blow from its own defaults.
    /// </summary>
    [Serializable]
    public class OsseoMotorCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.OsseoMotor; }
        }

        public SpeedLevel CurrentSpeedLevel { get; set; }

        public SprayLevel CurrentSpraySelect { get; set; }
    }

    [Serializable]
    public class TurbineCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.Turbine; }
        }

        public SpeedLevel CurrentSpeedLevel { get; set; }

        public SprayLevel CurrentSprayLevel { get; set; }

        public SprayLevel CurrentSpraySelect { get; set; }

        public bool CurrentChipBlowStatus { get; set; }
    }

    /// <summary>
    /// Scaler set with no chip-blow status; ScalerProgram seeds its three values but encodes from
    /// program fields only.
    /// </summary>
    [Serializable]
    public class ScalerCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.Scaler; }
        }

        public SpeedLevel CurrentSpeedLevel { get; set; }

        public SprayLevel CurrentSprayLevel { get; set; }

        public SprayLevel CurrentSpraySelect { get; set; }
    }

    /// <summary>
    /// Lamp, camera, surge and the no-instrument case hold no live values; these sets only report
    /// their type.
    /// </summary>
    [Serializable]
    public class LampCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.Lamp; }
        }
    }

    [Serializable]
    public class CameraCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.Camera; }
        }
    }

    [Serializable]
    public class SurgeCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.Surge; }
        }
    }

    [Serializable]
    public class NoInstrumentCurrentValueSet : CurrentValueSet
    {
        public override Instrument InstrumentType
        {
            get { return Instrument.NoInstrument; }
        }
    }
}
