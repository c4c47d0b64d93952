/*
 * Plain holder that pairs a ScanLayer with a CommLayer in two public, writable fields.
 */
namespace Dralavex.Pos.Xo4Unit.Layers
{
	public class Connection
	{
		public ScanLayer ScanLayer;
		public CommLayer CommLayer;

		public Connection(ScanLayer scanLayer, CommLayer commLayer)
		{
			this.ScanLayer = scanLayer;
			this.CommLayer = commLayer;
		}
	}

}
