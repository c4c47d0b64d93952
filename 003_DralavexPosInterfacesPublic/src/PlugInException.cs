/*
 * An exception type for plug-in failures that keeps the three usual constructors and is marked
 * serializable.
 */
using System;

namespace Dralavex.Pos.Interfaces.Public
{
	[Serializable()]
	public class PlugInException : Exception
	{
		public PlugInException()
		{
		}

		public PlugInException(string message) : base(message)
		{
		}

		public PlugInException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
