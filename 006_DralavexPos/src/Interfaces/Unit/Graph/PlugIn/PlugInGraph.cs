using System;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph.PlugIn
{
    /// <summary>
    /// The graph of one plug-in instance in a context: which inputs run which of its actions.
    /// </summary>
    [Serializable]
    public class PlugInGraph : Graph<PlugInState>
    {
        private PlugInInstanceReference plugIn;
        private bool isDefault;
        private bool initializeFromDescriptor;

        public PlugInGraph(UnitReference unit, PlugInInstanceReference plugIn) : base(unit)
        {
            this.plugIn = plugIn;
        }

        public PlugInInstanceReference PlugIn
        {
            get { return plugIn; }
        }

        /// <summary>The plug-in selected by default in its context.</summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        /// <summary>
        /// Set when the initial state is still to be filled from the plug-in descriptor's default
        /// map; the plug-in controller clears it after the first attempt.
        /// </summary>
        public bool InitializeFromDescriptor
        {
            get { return initializeFromDescriptor; }
            set { initializeFromDescriptor = value; }
        }

        /// <summary>Creates a state, appends it and returns it.</summary>
        public PlugInState AddState(string name)
        {
            PlugInState state = new PlugInState(this, name);
            States.Add(state);
            return state;
        }
    }
}
