using System;
using Dralavex.Pos.Interfaces.Unit;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// One input of the unit (a foot-control or joystick direction, its release, an instrument
    /// event). The instances are the statics of Xo4UnitInputSet; Id is the index in that set.
    /// </summary>
    [Serializable]
    public class Xo4UnitInput : IUnitInput
    {
        private int id;
        private string name;
        private string friendlyName;
        private bool released;

        internal Xo4UnitInput(int id, string name, string friendlyName, bool released)
        {
            this.id = id;
            this.name = name;
            this.friendlyName = friendlyName;
            this.released = released;
        }

        public int Id
        {
            get { return id; }
        }

        /// <summary>The name plug-in descriptors use for the input.</summary>
        internal string Name
        {
            get { return name; }
        }

        /// <summary>Shared by an input and its release.</summary>
        public string FriendlyName
        {
            get { return friendlyName; }
        }

        public bool Released
        {
            get { return released; }
        }

        /// <summary>The unit reports every input as pressed or released.</summary>
        public UnitInputType Type
        {
            get { return UnitInputType.Digital; }
        }
    }
}
