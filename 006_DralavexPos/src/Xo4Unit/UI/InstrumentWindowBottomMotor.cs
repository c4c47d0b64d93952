/*
 * Builds the motor instrument view as six small status boxes in a grid of three columns and two
 * rows, and exposes each box through a read-only property so callers can update it later. Every
 * position comes from SmallBoxSize (40) and SmallBoxSpacing (8): columns sit at x 0, 48 and 96,
 * and rows at y 0 and 48.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
	public class InstrumentWindowBottomMotor : UserControl
	{
		/// <summary>
		/// Fills this control, and all six boxes are added to it rather than to the control itself.
		/// </summary>
		Panel panel;

		DrillSmallBoxControl drillSmallBox;
		TorqueFeatureSmallBox torqueFeatureSmallBox;
		TorqueSmallBoxControl torqueSmallBox;
		WaterSmallBoxControl waterSmallBox;
		AirSmallBoxControl airSmallBox;
		PeristalticPumpSmallBoxControl peristalticPumpSmallBox;

		public DrillSmallBoxControl DrillSmallBox { get { return drillSmallBox; } }
		public TorqueSmallBoxControl TorqueSmallBox { get { return torqueSmallBox; } }
		public PeristalticPumpSmallBoxControl PeristalticPumpSmallBox { get { return peristalticPumpSmallBox; } }
		public TorqueFeatureSmallBox TorqueFeatureSmallBox { get { return torqueFeatureSmallBox; } }
		public WaterSmallBoxControl WaterSmallBox { get { return waterSmallBox; } }
		public AirSmallBoxControl AirSmallBox { get { return airSmallBox; } }

		public InstrumentWindowBottomMotor()
		{
			BackColor = Color.Transparent;
			// The fixed 88 equals two 40-pixel rows plus one 8-pixel gap under the current
			// constants. It does not change when those constants change.
			Size = new Size(
				InstrumentWindowConstants.BoxWidth,
				88);

			panel = new Panel();
			panel.BackColor = Color.Transparent;
			panel.BorderStyle = BorderStyle.None;
			panel.Dock = DockStyle.Fill;

			drillSmallBox = new DrillSmallBoxControl();
			drillSmallBox.Location = new Point(0, 0);

			peristalticPumpSmallBox = new PeristalticPumpSmallBoxControl();
			peristalticPumpSmallBox.Left = 0;
			// The second row starts at 40 + 8 = 48, directly below the drill box.
			peristalticPumpSmallBox.Top = InstrumentWindowConstants.SmallBoxSize.Height + InstrumentWindowConstants.SmallBoxSpacing;

			torqueFeatureSmallBox = new TorqueFeatureSmallBox();
			torqueFeatureSmallBox.Left = InstrumentWindowConstants.SmallBoxSize.Width + InstrumentWindowConstants.SmallBoxSpacing;
			torqueFeatureSmallBox.Top = 0;

			torqueSmallBox = new TorqueSmallBoxControl();
			// The third column is at 2 × (40 + 8) = 96, and 96 + 40 = 136, which equals BoxWidth.
			// The grid therefore spans the full width.
			torqueSmallBox.Location = new Point(2 * InstrumentWindowConstants.SmallBoxSize.Width + 2 * InstrumentWindowConstants.SmallBoxSpacing, 0);

			waterSmallBox = new WaterSmallBoxControl();
			waterSmallBox.Location = new Point(InstrumentWindowConstants.SmallBoxSize.Width + InstrumentWindowConstants.SmallBoxSpacing, InstrumentWindowConstants.SmallBoxSize.Height + InstrumentWindowConstants.SmallBoxSpacing);

			airSmallBox = new AirSmallBoxControl();
			airSmallBox.Location = new Point(2 * InstrumentWindowConstants.SmallBoxSize.Width + 2 * InstrumentWindowConstants.SmallBoxSpacing, InstrumentWindowConstants.SmallBoxSize.Height + InstrumentWindowConstants.SmallBoxSpacing);

			// Each box is placed by explicit coordinates with no docking, so the order of these
			// Add calls affects only z-order, not position.
			panel.Controls.Add(drillSmallBox);
			panel.Controls.Add(peristalticPumpSmallBox);
			panel.Controls.Add(torqueSmallBox);
			panel.Controls.Add(waterSmallBox);
			panel.Controls.Add(airSmallBox);
			panel.Controls.Add(torqueFeatureSmallBox);

			Controls.Add(panel);
		}
	}
}
