using System;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph.Intermediate
{
    /// <summary>
    /// An intermediate transition: one built-in action or a shortcut (Action, may be null) and the
    /// state navigation moves to (null keeps the current state).
    /// </summary>
    [Serializable]
    public class IntermediateTransition : Transition
    {
        private IntermediateGraph graph;
        private IntermediateState targetState;
        private IntermediateActionReference action;

        public IntermediateTransition(IntermediateGraph graph, IntermediateState targetState)
        {
            this.graph = graph;
            this.targetState = targetState;
        }

        public IntermediateActionReference Action
        {
            get { return action; }
            set { action = value; }
        }

        public IntermediateState TargetState
        {
            get { return targetState; }
        }
    }
}
