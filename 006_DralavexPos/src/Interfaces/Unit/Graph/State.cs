using System;

namespace Dralavex.Pos.Interfaces.Unit.Graph
{
    /// <summary>
    /// A named state and its transitions, one map slot per input of the unit.
    /// </summary>
    [Serializable]
    public abstract class State
    {
        private string name;
        private TransitionMap transitionMap;

        protected State(string name, TransitionMap transitionMap)
        {
            this.name = name;
            this.transitionMap = transitionMap;
        }

        public string Name
        {
            get { return name; }
        }

        public TransitionMap TransitionMap
        {
            get { return transitionMap; }
        }
    }

    /// <summary>
    /// A state whose transitions are of one kind; its map returns them typed.
    /// </summary>
    [Serializable]
    public abstract class State<TTransition> : State where TTransition : Transition
    {
        protected State(string name, IUnitInputSet unitInputSet)
            : base(name, new TransitionMap<TTransition>(unitInputSet))
        {
        }

        public new TransitionMap<TTransition> TransitionMap
        {
            get { return (TransitionMap<TTransition>)base.TransitionMap; }
        }
    }
}
