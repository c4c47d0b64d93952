/*
 * Thrown when the loader yields no plug-in or a mapped action is null.
 */
using System;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class PlugInNotFoundException : Exception
    {
        public PlugInNotFoundException()
        {
        }
    }
}
