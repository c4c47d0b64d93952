using System;

namespace Dralavex.Pos.Interfaces.Unit.References
{
    /// <summary>
    /// The action of an intermediate transition: a built-in action by id (-2 activate, -3 next,
    /// -4 previous) or a shortcut to a plug-in instance (ActionId -5).
    /// </summary>
    [Serializable]
    public class IntermediateActionReference
    {
        private int actionId;
        private PlugInInstanceReference plugInReference;

        public IntermediateActionReference(int actionId)
        {
            this.actionId = actionId;
        }

        public IntermediateActionReference(PlugInInstanceReference plugInReference)
        {
            this.actionId = -5;
            this.plugInReference = plugInReference;
        }

        public bool IsShortCut
        {
            get { return plugInReference != null; }
        }

        public int ActionId
        {
            get { return actionId; }
        }

        public PlugInInstanceReference PlugInReference
        {
            get { return plugInReference; }
        }
    }
}
