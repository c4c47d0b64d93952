using System;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph.Context
{
    /// <summary>
    /// The top-level graph of a unit: one state per context (e.g. an instrument lifted), moved
    /// through by the unit's instrument inputs.
    /// </summary>
    [Serializable]
    public class ContextGraph : Graph<ContextState>
    {
        public ContextGraph(UnitReference unit) : base(unit)
        {
        }

        /// <summary>
        /// Creates a state with its own empty intermediate graph and appends it. The first state
        /// added becomes the initial state.
        /// </summary>
        public ContextState AddState(string name)
        {
            ContextState state = new ContextState(this, name);
            States.Add(state);
            if (InitialState == null)
            {
                InitialState = state;
            }
            return state;
        }

        /// <summary>The first state with the name, or null.</summary>
        public ContextState FindState(string name)
        {
            foreach (ContextState state in States)
            {
                if (state.Name == name)
                {
                    return state;
                }
            }
            return null;
        }
    }
}
