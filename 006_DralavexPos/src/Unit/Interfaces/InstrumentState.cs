namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// State of the instrument holders: resting, or which instrument type is forward. The value is
    /// the active-instrument byte of the unit's status packet (the type code of the forward
    /// instrument, 0 when all rest). Scan-layer and standalone names are aliases of these states;
    /// a syringe (code 7) and unknown codes count as resting.
    /// </summary>
    public enum InstrumentState
    {
        RESTING = 0,
        Idle = RESTING,
        STANDBY = RESTING,
        EMPTY = RESTING,
        Running = RESTING,

        MOTOR_FORWARD = 1,
        Touch1 = MOTOR_FORWARD,
        MICROMOTOR = MOTOR_FORWARD,

        SURGE_FORWARD = 2,
        Error = SURGE_FORWARD,
        ODONTOSURGE = SURGE_FORWARD,

        LAMP_FORWARD = 3,
        AskingForProgram = LAMP_FORWARD,
        LC_LAMP = LAMP_FORWARD,

        TURBINE_FORWARD = 4,
        Touch2 = TURBINE_FORWARD,
        TURBINE_ONLY = TURBINE_FORWARD,

        SCALER_FORWARD = 5,
        Touch3 = SCALER_FORWARD,
        SCALER = SCALER_FORWARD,

        CAMERA_FORWARD = 6,
        UpdatingParameters = CAMERA_FORWARD,
        CAMERA = CAMERA_FORWARD,

        MOTOR_OSSEO_FORWARD = 9,
        NetworkError = MOTOR_OSSEO_FORWARD,
        OSSEO = MOTOR_OSSEO_FORWARD,

        MOTOR_MX_FORWARD = 10,
        UpdatingProgram = MOTOR_MX_FORWARD,
        MICROMOTOR_MX = MOTOR_MX_FORWARD
    }
}
