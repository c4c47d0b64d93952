namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// Mode of the MX micro motor. A program's default mode (Speed, Torque) is taken over as the
    /// current mode (Normal, Reverse): a torque-limited program reverses at its limit.
    /// </summary>
    public enum MotorMxMode
    {
        Normal = 0,
        Speed = Normal,

        Forward = 1,

        Reverse = 2,
        Torque = Reverse
    }
}
