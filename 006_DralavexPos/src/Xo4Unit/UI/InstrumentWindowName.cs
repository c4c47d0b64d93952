/*
 * Builds a box-wide, 40-pixel-high name area on an InstrumentWindowPanel that holds three labels.
 * ShowFillLabel makes either the bold fill label or the top and bottom pair visible.
 */
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Xo4Unit.UI
{
	/// <summary>
	/// Name area of an instrument window: either one name filling the box (ShowFillLabel), or a
	/// top line (e.g. the treatment) over a bottom line (e.g. the program).
	/// </summary>
	public class InstrumentWindowName : UserControl
	{
		InstrumentWindowPanel panel1;
		Label lb_top;
		Label lb_bottom;
		Label lb_fill;

		/// <summary>
		/// The text setters only store text, so text set on a hidden label appears once
		/// ShowFillLabel reveals that label.
		/// </summary>
		public string TopLabel {
			set {
				lb_top.Text = value;
			}
		}

		public string BottomLabel {
			set {
				lb_bottom.Text = value;
			}
		}

		public string FillLabel {
			set {
				lb_fill.Text = value;
			}
		}

		/// <summary>
		/// True shows FillLabel alone; false shows TopLabel over BottomLabel.
		/// </summary>
		public bool ShowFillLabel {
			set {
				lb_fill.Visible = value;
				lb_top.Visible = !value;
				lb_bottom.Visible = !value;
			}
		}

		public InstrumentWindowName()
		{
			this.BackColor = Color.Transparent;
			this.Size = new Size(InstrumentWindowConstants.BoxWidth, 40);

			panel1 = new InstrumentWindowPanel ();
			lb_top = new Label ();
			lb_bottom = new Label ();
			lb_fill = new Label ();

			panel1.Dock = DockStyle.Fill;
			// Sized now, before docking takes effect, because the label sizes below are computed
			// once from panel1's width and height.
			panel1.Size = this.Size;

			lb_top.BackColor = Color.Transparent;
			// Colours come from the skin that is current at construction; a later skin change does
			// not recolour an existing control.
			lb_top.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_top.Location = new Point(0, 2);
			lb_top.Name = "lb_top";
			// A height of 40 gives two 18-pixel lines, the top one at y 2 and the bottom one at y
			// 20.
			lb_top.Size = new Size(panel1.Width, panel1.Height / 2 - 2);
			lb_top.TextAlign = ContentAlignment.MiddleCenter;
			// Off, so an ampersand in a name shows as itself instead of underlining the next
			// letter.
			lb_top.UseMnemonic = false;
			lb_top.Visible = false;

			lb_bottom.BackColor = Color.Transparent;
			lb_bottom.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_bottom.Location = new Point(0, panel1.Height / 2);
			lb_bottom.Name = "lb_bottom";
			lb_bottom.Size = new Size(panel1.Width, panel1.Height / 2 - 2);
			lb_bottom.TextAlign = ContentAlignment.MiddleCenter;
			lb_bottom.UseMnemonic = false;
			lb_bottom.Visible = false;

			lb_fill.BackColor = Color.Transparent;
			lb_fill.Font = new Font(this.Font, FontStyle.Bold);
			lb_fill.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_fill.Location = new Point(0, 0);
			lb_fill.Name = "lb_fill";
			lb_fill.Size = panel1.Size;
			lb_fill.TextAlign = ContentAlignment.MiddleCenter;
			// Stays visible while the two lines start hidden, so a new control behaves as if
			// ShowFillLabel were true.
			lb_fill.UseMnemonic = false;

			panel1.Controls.Add(lb_fill);
			panel1.Controls.Add(lb_top);
			panel1.Controls.Add(lb_bottom);
			this.Controls.Add(panel1);
		}
	}
}
