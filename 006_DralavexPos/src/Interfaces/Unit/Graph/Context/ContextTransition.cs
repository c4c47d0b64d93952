/*
 * A Transition that records which ContextState it leads to; the target is set once in the
 * constructor and only read afterwards.
 */
using System;

namespace Dralavex.Pos.Interfaces.Unit.Graph.Context
{
    /// <summary>A move to another context.</summary>
    [Serializable]
    public class ContextTransition : Transition
    {
        private ContextState targetState;

        public ContextTransition(ContextState targetState)
        {
            this.targetState = targetState;
        }

        public ContextState TargetState
        {
            get { return targetState; }
        }
    }
}
