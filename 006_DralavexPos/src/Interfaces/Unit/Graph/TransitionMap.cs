using System;
using System.Collections.Generic;

namespace Dralavex.Pos.Interfaces.Unit.Graph
{
    /// <summary>
    /// The transitions of one state, with a slot for every input of the unit's input set; an
    /// unused input's slot holds null. Inputs are matched by Id, so a map still finds its inputs
    /// after it was serialized or cloned. A released input uses the slot of its pressed input.
    /// </summary>
    [Serializable]
    public class TransitionMap
    {
        private IUnitInputSet unitInputSet;
        private Transition[] content;

        public TransitionMap(IUnitInputSet unitInputSet)
        {
            this.unitInputSet = unitInputSet;
            this.content = new Transition[unitInputSet.Count];
        }

        /// <summary>
        /// The transition of the input, or null when the input is unused. An input that is not in
        /// the unit's input set throws KeyNotFoundException.
        /// </summary>
        public Transition this[IUnitInput input]
        {
            get { return content[IndexOf(input)]; }
            set { content[IndexOf(input)] = value; }
        }

        /// <summary>All inputs of the unit's input set, in set order.</summary>
        public IUnitInput[] Keys
        {
            get
            {
                IUnitInput[] keys = new IUnitInput[content.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = unitInputSet.Get(i);
                }
                return keys;
            }
        }

        /// <summary>A copy of the slots, nulls included.</summary>
        public Transition[] Values
        {
            get { return (Transition[])content.Clone(); }
        }

        /// <summary>The slots themselves; slot i belongs to UnitInputSet.Get(i).</summary>
        public Transition[] Content
        {
            get { return content; }
        }

        /// <summary>Clears the input's slot; the input stays a key.</summary>
        public void Remove(IUnitInput input)
        {
            content[IndexOf(input)] = null;
        }

        private int IndexOf(IUnitInput input)
        {
            IUnitInput pressed = unitInputSet.GetPressed(input);
            for (int i = 0; i < content.Length; i++)
            {
                if (unitInputSet.Get(i).Id == pressed.Id)
                {
                    return i;
                }
            }
            throw new KeyNotFoundException(string.Format("Input {0} is not in the unit's input set", input.Id));
        }
    }

    /// <summary>
    /// A map whose transitions are of one kind.
    /// </summary>
    [Serializable]
    public class TransitionMap<TTransition> : TransitionMap where TTransition : Transition
    {
        public TransitionMap(IUnitInputSet unitInputSet) : base(unitInputSet)
        {
        }

        public new TTransition this[IUnitInput input]
        {
            get { return (TTransition)base[input]; }
            set { base[input] = value; }
        }
    }
}
