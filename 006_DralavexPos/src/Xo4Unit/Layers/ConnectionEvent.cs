/*
 * Three connection events the unit reports, numbered 0 to 2 by default in listed order.
 */
namespace Dralavex.Pos.Xo4Unit.Layers
{
    /// <summary>
    /// Events reported about the connection to the unit.
    /// </summary>
    public enum ConnectionEvent
    {
        ConnectionLost,
        ConnectionReady,
        ConnectionReestablished
    }
}
