/*
 * Thrown by CheckForValidity when a plug-in state graph is incomplete.
 */
using System;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class IncompleteGraphException : Exception
    {
        public IncompleteGraphException(string message) : base(message) { }
    }
}
