using System;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph.Intermediate
{
    /// <summary>
    /// The graph a context uses to navigate between its plug-ins while none is active (activate,
    /// next, previous, shortcuts).
    /// </summary>
    [Serializable]
    public class IntermediateGraph : Graph<IntermediateState>
    {
        public IntermediateGraph(UnitReference unit) : base(unit)
        {
        }

        /// <summary>Appends an already built state.</summary>
        public void AddState(IntermediateState state)
        {
            States.Add(state);
        }
    }
}
