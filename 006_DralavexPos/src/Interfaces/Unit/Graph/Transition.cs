using System;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.Interfaces.Unit.Graph
{
    /// <summary>
    /// A transition of a state. Container holds the action the transition was resolved to at run
    /// time; it is never stored with the graph.
    /// </summary>
    [Serializable]
    public abstract class Transition
    {
        [NonSerialized]
        private IAction container;

        public IAction Container
        {
            get { return container; }
            set { container = value; }
        }
    }
}
