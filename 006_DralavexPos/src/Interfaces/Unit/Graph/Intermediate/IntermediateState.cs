using System;

namespace Dralavex.Pos.Interfaces.Unit.Graph.Intermediate
{
    [Serializable]
    public class IntermediateState : State<IntermediateTransition>
    {
        private IntermediateGraph root;

        /// <summary>Creates the state for the graph; it does not add itself to it.</summary>
        public IntermediateState(IntermediateGraph root, string name) : base(name, root.UnitInputSet)
        {
            this.root = root;
        }

        /// <summary>Stores a new transition to target under the input and returns it.</summary>
        public IntermediateTransition AddTransition(IUnitInput input, IntermediateState target)
        {
            IntermediateTransition transition = new IntermediateTransition(root, target);
            TransitionMap[input] = transition;
            return transition;
        }
    }
}
