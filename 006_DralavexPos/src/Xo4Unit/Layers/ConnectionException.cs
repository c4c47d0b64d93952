using System;

namespace Dralavex.Pos.Xo4Unit.Layers
{
	/// <summary>
	/// Thrown inside the comm layer when a connection cannot be opened or waited for; Connect
	/// turns it into a false result.
	/// </summary>
	public class ConnectionException : Exception
	{
		public ConnectionException(string message) : base(message)
		{
		}
	}
}
