/*
 * Exception type for persistence failures, with a parameterless constructor and one carrying a
 * message.
 */
using System;

namespace Dralavex.Pos.Application.Persistence
{
    public class PersistenceException : ApplicationException
    {
        public PersistenceException() 
            : base()
        {
        }

        public PersistenceException(string message) : base(message)
        {
        }
    }
}
