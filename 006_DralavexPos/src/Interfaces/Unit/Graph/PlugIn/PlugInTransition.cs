using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph.PlugIn
{
    /// <summary>
    /// A plug-in transition: the actions an input runs, in order, and the state it leads to.
    /// It fires on press and on release.
    /// </summary>
    [Serializable]
    public class PlugInTransition : Transition
    {
        private PlugInGraph graph;
        private PlugInState targetState;
        private List<ActionReference> actions = new List<ActionReference>();

        public PlugInTransition(PlugInGraph graph, PlugInState targetState)
        {
            this.graph = graph;
            this.targetState = targetState;
        }

        public PlugInTransition(PlugInGraph graph, PlugInState targetState, ActionReference action)
            : this(graph, targetState)
        {
            actions.Add(action);
        }

        public List<ActionReference> Actions
        {
            get { return actions; }
        }

        public PlugInState TargetState
        {
            get { return targetState; }
            set { targetState = value; }
        }

        public bool FireOnRelease
        {
            get { return true; }
        }
    }
}
