using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.UI
{
	/// <summary>
	/// Speed area of an instrument window, on a 54-pixel grid of three 18-pixel rows: the caption
	/// and activation curve, the maximum, and the minimum. In NiTi-safe mode the two value rows
	/// give way to a NiTi-safe notice.
	/// </summary>
	public class InstrumentWindowTop : UserControl
	{
		InstrumentWindowPanel panel1;
		Label lb_caption;
		Label lb_activationCurve;
		Label lb_maxHead;
		Label lb_maxSpeed;
		Label lb_minHead;
		Label lb_minSpeed;
		Label lb_nitiSafe;

		public ActivationCurve ActivationCurve {
			set {
				lb_activationCurve.Text = value.ToString();
			}
		}

		public string MinSpeed {
			set {
				lb_minSpeed.Text = value;
			}
		}

		public string MaxSpeed {
			set {
				lb_maxSpeed.Text = value;
			}
		}

		public void ShowNitiSafe(bool show)
		{
			lb_nitiSafe.Visible = show;
			lb_maxHead.Visible = !show;
			lb_maxSpeed.Visible = !show;
			lb_minHead.Visible = !show;
			lb_minSpeed.Visible = !show;
		}

		/// <summary>
		/// A scaler sets power, not speed, in the value rows; this switches the caption to match.
		/// </summary>
		public void UseScalerCaption()
		{
			lb_caption.Text = "Power";
		}

		public InstrumentWindowTop()
		{
			this.BackColor = Color.Transparent;
			this.Size = new Size(InstrumentWindowConstants.BoxWidth, 54);

			panel1 = new InstrumentWindowPanel ();
			lb_caption = NewLabel ("lb_caption", 0, 0, ContentAlignment.MiddleLeft);
			lb_activationCurve = NewLabel ("lb_activationCurve", 1, 0, ContentAlignment.MiddleRight);
			lb_maxHead = NewLabel ("lb_maxHead", 0, 1, ContentAlignment.MiddleLeft);
			lb_maxSpeed = NewLabel ("lb_maxSpeed", 1, 1, ContentAlignment.MiddleRight);
			lb_minHead = NewLabel ("lb_minHead", 0, 2, ContentAlignment.MiddleLeft);
			lb_minSpeed = NewLabel ("lb_minSpeed", 1, 2, ContentAlignment.MiddleRight);
			lb_nitiSafe = new Label ();

			panel1.Dock = DockStyle.Fill;
			panel1.Size = this.Size;

			lb_caption.Text = "Speed";
			lb_maxHead.Text = "Max";
			lb_minHead.Text = "Min";

			lb_nitiSafe.BackColor = Color.Transparent;
			lb_nitiSafe.Font = new Font(this.Font, FontStyle.Bold);
			lb_nitiSafe.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			lb_nitiSafe.Location = new Point(0, 18);
			lb_nitiSafe.Name = "lb_nitiSafe";
			lb_nitiSafe.Size = new Size(InstrumentWindowConstants.BoxWidth, 36);
			lb_nitiSafe.Text = "NiTi Safe";
			lb_nitiSafe.TextAlign = ContentAlignment.MiddleCenter;
			lb_nitiSafe.Visible = false;

			panel1.Controls.Add(lb_nitiSafe);
			panel1.Controls.Add(lb_caption);
			panel1.Controls.Add(lb_activationCurve);
			panel1.Controls.Add(lb_maxHead);
			panel1.Controls.Add(lb_maxSpeed);
			panel1.Controls.Add(lb_minHead);
			panel1.Controls.Add(lb_minSpeed);
			this.Controls.Add(panel1);
		}

		/// <summary>
		/// A label in the left or right half of one 18-pixel row.
		/// </summary>
		private Label NewLabel(string name, int column, int row, ContentAlignment alignment)
		{
			Label label = new Label ();
			label.BackColor = Color.Transparent;
			label.ForeColor = SkinLoader.CurrentSkinResources.ForeColor;
			label.Location = new Point(column * InstrumentWindowConstants.BoxWidth / 2, row * 18);
			label.Name = name;
			label.Padding = new Padding (2, 0, 2, 0);
			label.Size = new Size(InstrumentWindowConstants.BoxWidth / 2, 18);
			label.TextAlign = alignment;
			return label;
		}
	}
}
