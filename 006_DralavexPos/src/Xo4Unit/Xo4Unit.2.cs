using System;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit
{
    /// <summary>
    /// Delegate used in Input events
    /// </summary>
    public delegate void InputEventHandler(UnitInput input, bool released);

    /// <summary>
    /// Kind of connection used to reach the unit.
    /// </summary>
    public enum ConnectionType
    {
        SerialPort,
        Ethernet
    }
}
