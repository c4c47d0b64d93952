using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.Interfaces.Unit.Graph
{
    /// <summary>
    /// A state graph for one unit. States are kept in the order they were added. Everything a
    /// graph holds is serializable, so Clone is a deep copy made by serializing the graph.
    /// </summary>
    [Serializable]
    public abstract class Graph : ICloneable
    {
        private UnitReference unit;

        protected Graph(UnitReference unit)
        {
            this.unit = unit;
        }

        public UnitReference Unit
        {
            get { return unit; }
        }

        public IUnitInputSet UnitInputSet
        {
            get { return unit.UnitInputSet; }
        }

        /// <summary>The states of the graph, the same list the derived graph exposes typed.</summary>
        public IReadOnlyList<State> States
        {
            get { return StateList; }
        }

        protected abstract IReadOnlyList<State> StateList { get; }

        /// <summary>
        /// A deep copy. Transition containers are not copied; the receiver binds them again.
        /// </summary>
        public object Clone()
        {
            return SerializationUtillity.Deserialize(SerializationUtillity.Serialize(this));
        }
    }

    /// <summary>
    /// A graph whose states are of one kind. InitialState is a stored reference: setting it does
    /// not add the state to States.
    /// </summary>
    [Serializable]
    public abstract class Graph<TState> : Graph where TState : State
    {
        private List<TState> states = new List<TState>();
        private TState initialState;

        protected Graph(UnitReference unit) : base(unit)
        {
        }

        public new List<TState> States
        {
            get { return states; }
        }

        protected override IReadOnlyList<State> StateList
        {
            get { return states; }
        }

        public TState InitialState
        {
            get { return initialState; }
            set { initialState = value; }
        }
    }
}
