namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Instrument type. The value is the type code the unit uses in the holder bytes of its status
    /// packet and in the program packet. Device, program-transfer and standalone names are aliases
    /// of the nine types, so every path reaches the same switch cases.
    /// </summary>
    public enum Instrument
    {
        NoInstrument = 0,
        None = NoInstrument,
        NONE = NoInstrument,

        Motor = 1,
        MOTOR = Motor,
        MICRO_MOTOR = Motor,
        Torque = Motor,
        Chair = Motor,

        Surge = 2,
        ODONTOSURGE = Surge,
        OPLamp = Surge,

        Lamp = 3,
        LAMP = Lamp,
        LC_LAMP = Lamp,
        ISD = Lamp,
        OPTable = Lamp,

        Turbine = 4,
        TURBINE = Turbine,
        Sonic = Turbine,
        Cassette = Turbine,

        Scaler = 5,
        SCALER = Scaler,
        Piezo = Scaler,
        CardioGauge = Scaler,

        Camera = 6,
        CAMERA = Camera,
        RaytoSonic = Camera,

        OsseoMotor = 9,
        MOTOR_OSSEO = OsseoMotor,
        OSSEO = OsseoMotor,
        SmallSyringe = OsseoMotor,
        PersonalMemory = OsseoMotor,

        MotorMx = 10,
        MOTOR_MX = MotorMx,
        MICRO_MOTOR_MX = MotorMx,
        MediumSyringe = MotorMx,
        Laser = MotorMx
    }
}
