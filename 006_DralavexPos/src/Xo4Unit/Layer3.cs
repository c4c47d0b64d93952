using System;
using Dralavex.Pos.Unit.Interfaces;


namespace Dralavex.Pos.Xo4Unit
{
    /// <summary>
    /// Defines delegate to be used on instrument state change event.
    /// </summary>
    public delegate void InstrumentStateChangedEventHandler(InstrumentState state, int position);

    /// <summary>
    /// Delegate to be used by plugin manager - plugglable into Layer3.cs - state Chair states
    /// </summary>
    public delegate void ChairStateChanged(bool chairMoving, bool backrestMoving);

    /// <summary>
    /// Delegate used in Input events
    /// </summary>
    public delegate void ScanLayerInputEventHandler(UnitInput input, bool released);
}
