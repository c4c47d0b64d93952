using System;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Live values of the active instrument as the unit reports them: torque in hundredths of Ncm
    /// (TorqueConstants.MaxTorque when not limited), speeds in tens of rpm for the motors.
    /// </summary>
    [Serializable]
    public class InstrumentData
    {
        public int TorqueLevel { get; set; }

        public int CurrentAirLevel { get; set; }

        public int CurrentWaterLevel { get; set; }

        public int CurrentMaxSpeedLevel { get; set; }

        public int CurrentMinSpeedLevel { get; set; }

        public ActivationCurve ActivationCurve { get; set; }
    }
}
