/*
 * Base for small status boxes: fixes the size at SmallBoxSize and fills it with a panel that
 * subclasses add content to.
 */
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
	public class SmallBoxControl : UserControl
	{
		protected InstrumentWindowPanel panel;

		public SmallBoxControl()
		{
			Size = InstrumentWindowConstants.SmallBoxSize;
			panel = new InstrumentWindowPanel();
			panel.Dock = DockStyle.Fill;
			Controls.Add(panel);
		}
	}
}
