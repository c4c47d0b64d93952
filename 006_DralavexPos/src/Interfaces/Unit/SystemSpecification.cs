using Dralavex.Pos.Interfaces.Unit.Graph.Context;

namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// What a unit offers the plug-in manager: its inputs and its default context graph.
    /// </summary>
    public class SystemSpecification
    {
        private IUnitInputSet inputSet;
        private ContextGraph contextGraph;

        public SystemSpecification(IUnitInputSet inputSet, ContextGraph contextGraph)
        {
            this.inputSet = inputSet;
            this.contextGraph = contextGraph;
        }

        public ContextGraph ContextGraph
        {
            get { return contextGraph; }
        }
    }
}
