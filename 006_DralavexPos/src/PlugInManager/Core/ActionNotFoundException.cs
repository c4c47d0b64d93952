/*
 * Exception carrying the ActionReference that could not be resolved, so a handler can read which
 * action was asked for.
 */
using System;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.Interfaces.Unit.References;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class ActionNotFoundException : Exception
    {
        private ActionReference actionReference;

        public ActionReference ActionReference
        {
            get { return actionReference; }
        }

        /// <summary>
        /// No message is passed to the base exception, so Message holds the default text.
        /// </summary>
        public ActionNotFoundException( ActionReference actionReference )
        {
            this.actionReference = actionReference;
        }
    }
}
