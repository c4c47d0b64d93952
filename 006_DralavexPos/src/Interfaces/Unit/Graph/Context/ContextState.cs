using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;

namespace Dralavex.Pos.Interfaces.Unit.Graph.Context
{
    /// <summary>Called with the information of the context being loaded, entered or left.</summary>
    public delegate void ContextStateEventHandler(ref ContextStateInfo info);

    /// <summary>
    /// A context: its plug-ins, the intermediate graph used to navigate between them, and the
    /// transitions to other contexts. The three static handlers are the unit's hooks, called by
    /// the context controllers; they are not part of any graph.
    /// </summary>
    [Serializable]
    public class ContextState : State<ContextTransition>
    {
        public static ContextStateEventHandler ContextEnter;
        public static ContextStateEventHandler ContextExit;
        public static ContextStateEventHandler ContextLoad;

        private IntermediateGraph intermediateGraph;
        private List<PlugInGraph> plugIns = new List<PlugInGraph>();

        /// <summary>Creates the state with an empty intermediate graph; it does not add itself.</summary>
        public ContextState(ContextGraph graph, string name) : base(name, graph.UnitInputSet)
        {
            this.intermediateGraph = new IntermediateGraph(graph.Unit);
        }

        public IntermediateGraph IntermediateGraph
        {
            get { return intermediateGraph; }
            set { intermediateGraph = value; }
        }

        public List<PlugInGraph> PlugIns
        {
            get { return plugIns; }
        }

        public ContextTransition AddTransition(IUnitInput input, ContextState target)
        {
            ContextTransition transition = new ContextTransition(target);
            TransitionMap[input] = transition;
            return transition;
        }
    }
}
