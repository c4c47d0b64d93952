using System;

namespace Dralavex.Pos.Interfaces.Unit.References
{
    /// <summary>
    /// Names an action of a plug-in instance, by id or by unique name (the action's reference
    /// name). Id -1 is the built-in deactivate action.
    /// </summary>
    [Serializable]
    public class ActionReference
    {
        private PlugInInstanceReference plugIn;
        private int id;
        private bool usingId;
        private string uniqueName;

        public ActionReference(PlugInInstanceReference plugIn, int id)
        {
            this.plugIn = plugIn;
            this.id = id;
            this.usingId = true;
        }

        public ActionReference(PlugInInstanceReference plugIn, string uniqueName)
        {
            this.plugIn = plugIn;
            this.uniqueName = uniqueName;
            this.usingId = false;
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>True when Id names the action, false when UniqueName does.</summary>
        public bool UsingId
        {
            get { return usingId; }
            set { usingId = value; }
        }

        public string UniqueName
        {
            get { return uniqueName; }
        }
    }
}
