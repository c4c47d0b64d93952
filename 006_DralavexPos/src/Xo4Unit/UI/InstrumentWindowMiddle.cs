/*
 * Shows an instrument's details as text over a background image in a fixed-size control, 54 pixels
 * high and split into three rows. Each public property reads or writes one label's text directly.
 * The constructor lays out the rows: manufacturer at the top right, head name and name on the left
 * and right of the middle row, and head gear ratio and gear ratio sharing the bottom row.
 */
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Application.UI;
using Dralavex.Pos.UserInterface.Common;


namespace Dralavex.Pos.Xo4Unit.UI
{
	public class InstrumentWindowMiddle : UserControl
	{
		InstrumentWindowPanel panel1;
		Label lb_headName;
		Label lb_name;
		Label lb_manufaturer;
		Label lb_headGearRatio;
		Label lb_gearRatio;

		public string Manufacturer {
			get {
				return lb_manufaturer.Text;
			}
			set {
				lb_manufaturer.Text = value;
			}
		}

		public string HeadGearRatio {
			get {
				return lb_headGearRatio.Text;
			}
			set {
				// Only the exact string "1:1" is blanked, so the getter then returns an empty
				// string rather than "1:1". Any other value, such as "1:01", is shown as given.
				if (value == "1:1") {
					lb_headGearRatio.Text = "";
					return;
				}
				lb_headGearRatio.Text = value;

			}
		}

		public string HeadName {
			get {
				return lb_headName.Text;
			}
			set {
				lb_headName.Text = value;
			}
		}

		/// <summary>
		/// This shadows the control's own Name. Code holding the object as this type reads and
		/// writes lb_name's text, while code holding it as a Control gets the control's name
		/// instead.
		/// </summary>
		public string Name {
			get {
				return lb_name.Text;
			}
			set {
				lb_name.Text = value;
			}
		}

		public string GearRatio {
			get {
				return lb_gearRatio.Text;
			}
			set {
				lb_gearRatio.Text = value;
			}
		}

		public InstrumentWindowMiddle()
		{
			this.BackColor = Color.Transparent;
			// With a height of 54, each row is 54 / 3 = 18 pixels tall, so the rows start at y =
			// 0, 18 and 36.
			this.Size = new Size(InstrumentWindowConstants.BoxWidth, 54);

			panel1 = new InstrumentWindowPanel ();
			lb_headName = new Label ();
			lb_name = new Label ();
			lb_manufaturer = new Label ();
			lb_headGearRatio = new Label ();
			lb_gearRatio = new Label ();

			panel1.BackgroundImage = EmbeddedGraphics.GetImage ("handpiece.png");
			panel1.BackgroundImageLayout = ImageLayout.None;
			panel1.Dock = DockStyle.Fill;
			panel1.Size = new Size (InstrumentWindowConstants.BoxWidth, 54);

			lb_headName.BackColor = Color.Transparent;
			lb_headName.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_headName.Location = new Point(0, panel1.Height / 3);
			lb_headName.Name = "lb_headName";
			// The head name takes only its text's width, so the name label beneath it shows beside it.
			lb_headName.AutoSize = true;
			// AutoSize would otherwise shrink the height to fit the text. This minimum keeps the
			// row 18 pixels tall, so the centred text lines up with lb_name.
			lb_headName.MinimumSize = new Size (0, panel1.Height /3);
			lb_headName.TabIndex = 0;
			lb_headName.TextAlign = ContentAlignment.MiddleLeft;
			lb_headName.Padding = new Padding (2, 0, 0, 0);

			lb_headGearRatio.BackColor = Color.Transparent;
			lb_headGearRatio.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_headGearRatio.Location = new Point(0, 2 * (panel1.Height / 3));
			lb_headGearRatio.Name = "lb_headGearRatio";
			// The half width splits the bottom row with lb_gearRatio. With an odd BoxWidth, the
			// integer division leaves one pixel uncovered at the right edge.
			lb_headGearRatio.Size = new Size (panel1.Width/2, panel1.Height/3);
			lb_headGearRatio.TabIndex = 3;
			lb_headGearRatio.TextAlign = ContentAlignment.MiddleLeft;
			lb_headGearRatio.Padding = new Padding (2, 0, 0, 0);

			lb_manufaturer.BackColor = Color.Transparent;
			lb_manufaturer.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_manufaturer.Location = new Point(panel1.Width/ 2, 0);
			lb_manufaturer.Name = "lb_manufaturer";
			lb_manufaturer.Size = new Size (panel1.Width / 2, panel1.Height / 3);
			lb_manufaturer.TabIndex = 2;
			lb_manufaturer.Text = "W&H";
			lb_manufaturer.TextAlign = ContentAlignment.MiddleRight;
			// With this set, an ampersand in the text is drawn as itself instead of marking an
			// access key and being hidden.
			lb_manufaturer.UseMnemonic = false;
			lb_manufaturer.Padding = new Padding (0, 0, 2, 0);

			// This label spans the full middle row beneath lb_headName. The two stay readable
			// only while the right-aligned name and the left-aligned head name are short enough
			// not to meet.
			lb_name.BackColor = Color.Transparent;
			lb_name.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_name.Location = new Point(0, panel1.Height/3);
			lb_name.Name = "lb_name";
			lb_name.Size = new Size (panel1.Width, panel1.Height / 3);
			lb_name.TabIndex = 1;
			lb_name.Text = "WS-75 E/KM";
			lb_name.TextAlign = ContentAlignment.MiddleRight;
			lb_name.Padding = new Padding (0, 0, 2, 0);

			lb_gearRatio.BackColor = Color.Transparent;
			lb_gearRatio.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_gearRatio.Location = new Point(panel1.Width / 2, 2 * (panel1.Height/3));
			lb_gearRatio.Name = "lb_gearRatio";
			lb_gearRatio.Size = new Size (panel1.Width / 2, panel1.Height / 3);
			lb_gearRatio.TabIndex = 4;
			lb_gearRatio.Text = "20:1";
			lb_gearRatio.TextAlign = ContentAlignment.MiddleRight;
			lb_gearRatio.Padding = new Padding (0, 0, 2, 0);

			// Later additions sit lower in z-order, so lb_headName is drawn above lb_name where
			// they overlap; a transparent label shows the panel there, not the label beneath.
			panel1.Controls.Add(lb_gearRatio);
			panel1.Controls.Add(lb_headGearRatio);
			panel1.Controls.Add(lb_manufaturer);
			panel1.Controls.Add(lb_headName);
			panel1.Controls.Add(lb_name);
			// The panel is docked to fill the control, so it follows any resize, but the label
			// positions stay fixed at their constructor values.
			this.Controls.Add(panel1);
		}
	}
}
