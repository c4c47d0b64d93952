/*
 * Builds a turbine strip that is one small box high and BoxWidth wide, holding only the water and
 * air boxes, both exposed as read-only properties. They occupy the second and third grid columns
 * (x 48 and 96) and leave the first empty, matching their columns in the motor layout.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
	public class InstrumentWindowBottomTurbine : UserControl
	{
		Panel panel;

		WaterSmallBoxControl waterSmallBox;
		AirSmallBoxControl airSmallBox;

		public WaterSmallBoxControl WaterSmallBox { get { return waterSmallBox; } }
		public AirSmallBoxControl AirSmallBox { get { return airSmallBox; } }

		public InstrumentWindowBottomTurbine()
		{
			Width = InstrumentWindowConstants.BoxWidth;
			// Only one row is needed here, so the height is a single 40-pixel box.
			Height = InstrumentWindowConstants.SmallBoxSize.Height;
			BackColor = Color.Transparent;

			panel = new Panel();
			panel.Dock = DockStyle.Fill;
			panel.BackColor = Color.Transparent;

			waterSmallBox = new WaterSmallBoxControl();
			waterSmallBox.Top = 0;
			waterSmallBox.Left = InstrumentWindowConstants.SmallBoxSize.Width + InstrumentWindowConstants.SmallBoxSpacing;

			airSmallBox = new AirSmallBoxControl();
			airSmallBox.Top = 0;
			airSmallBox.Left = 2 * InstrumentWindowConstants.SmallBoxSize.Width + 2 * InstrumentWindowConstants.SmallBoxSpacing;

			panel.Controls.Add(airSmallBox);
			panel.Controls.Add(waterSmallBox);

			Controls.Add(panel);
		}
	}
}
