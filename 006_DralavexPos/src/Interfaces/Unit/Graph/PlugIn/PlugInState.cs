using System;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph.PlugIn
{
    [Serializable]
    public class PlugInState : State<PlugInTransition>
    {
        private PlugInGraph graph;
        private TransitionMap<PlugInTransition> defaultTransitionMap;

        /// <summary>Creates the state for the graph; it does not add itself to it.</summary>
        public PlugInState(PlugInGraph graph, string name) : base(name, graph.UnitInputSet)
        {
            this.graph = graph;
        }

        /// <summary>Transitions that apply when the state's own map has none; null when unset.</summary>
        public TransitionMap<PlugInTransition> DefaultTransitionMap
        {
            get { return defaultTransitionMap; }
        }

        /// <summary>Stores under the input a transition that runs the action and stays in this state.</summary>
        public PlugInTransition AddTransition(IUnitInput input, ActionReference action)
        {
            PlugInTransition transition = new PlugInTransition(graph, this, action);
            TransitionMap[input] = transition;
            return transition;
        }
    }
}
