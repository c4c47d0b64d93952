namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// What the osseo motor does at the torque limit in NiTi-safe mode; Safe is the auto-reverse
    /// mode.
    /// </summary>
    public enum NitiSafeMode
    {
        AutoStop = 0,

        AutoReverse = 1,
        Safe = AutoReverse
    }
}
