/*
 * Stores a predefined instrument program's name, given at construction and settable afterwards.
 */
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;

namespace Dralavex.Pos.Application
{
    public class PredefinedInstrumentProgram
    {
        public string Name
        {
            get;
            set;
        }

        public PredefinedInstrumentProgram(string name)
        {
            this.Name = name;
        }

        public PlugInGraph GetGraph()
        {
            return null;
        }
    }

}
