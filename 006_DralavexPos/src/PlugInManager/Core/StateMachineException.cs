/*
 * Exception type with only a parameterless constructor and no message.
 */
using System;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class StateMachineException : Exception
    {
        public StateMachineException() { }
    }
}
