/*
 * Builds a box-wide, 54-pixel-high area on an InstrumentWindowPanel with a large bold seconds line
 * over a soft-start note that shows only when Softstart is set to true.
 */
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Xo4Unit.UI
{
	/// <summary>
	/// Timing area of the lamp window: the exposure time in seconds and whether soft-start is on.
	/// </summary>
	public class InstrumentWindowTiming : UserControl
	{
		InstrumentWindowPanel panel1;
		Label lb_seconds;
		Label lb_softstart;

		public int Seconds {
			set {
				// Seconds 20 shows '20 s'; the label stays empty until this is first set.
				lb_seconds.Text = value.ToString() + " s";
			}
		}

		public bool Softstart {
			set {
				lb_softstart.Visible = value;
			}
		}

		public InstrumentWindowTiming()
		{
			this.BackColor = Color.Transparent;
			this.Size = new Size(InstrumentWindowConstants.BoxWidth, 54);

			panel1 = new InstrumentWindowPanel ();
			lb_seconds = new Label ();
			lb_softstart = new Label ();

			panel1.Dock = DockStyle.Fill;
			panel1.Size = this.Size;

			lb_seconds.BackColor = Color.Transparent;
			lb_seconds.Font = new Font(this.Font.FontFamily, 16F, FontStyle.Bold);
			lb_seconds.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_seconds.Location = new Point(0, 0);
			lb_seconds.Name = "lb_seconds";
			// 36 pixels for the seconds plus 18 for the note at y 36 fill the 54-pixel height.
			lb_seconds.Size = new Size(panel1.Width, 36);
			lb_seconds.TextAlign = ContentAlignment.MiddleCenter;

			lb_softstart.BackColor = Color.Transparent;
			lb_softstart.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_softstart.Location = new Point(0, 36);
			lb_softstart.Name = "lb_softstart";
			lb_softstart.Size = new Size(panel1.Width, 18);
			lb_softstart.Text = "Softstart";
			lb_softstart.TextAlign = ContentAlignment.MiddleCenter;
			lb_softstart.Visible = false;

			panel1.Controls.Add(lb_seconds);
			panel1.Controls.Add(lb_softstart);
			this.Controls.Add(panel1);
		}
	}
}
