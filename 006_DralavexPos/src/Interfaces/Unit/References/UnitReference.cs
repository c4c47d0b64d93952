using System;

namespace Dralavex.Pos.Interfaces.Unit.References
{
    /// <summary>
    /// Names the unit a graph is made for (matched against the unit names in plug-in descriptors)
    /// and carries its input set, which sizes every transition map of the graph.
    /// </summary>
    [Serializable]
    public class UnitReference
    {
        private string name;
        private string version;
        private IUnitInputSet unitInputSet;

        public UnitReference(string name, string version, IUnitInputSet unitInputSet)
        {
            this.name = name;
            this.version = version;
            this.unitInputSet = unitInputSet;
        }

        public string Name
        {
            get { return name; }
        }

        public IUnitInputSet UnitInputSet
        {
            get { return unitInputSet; }
        }
    }
}
