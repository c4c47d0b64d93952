/*
 * Shows the automatic-mode status as two stacked labels inside the base panel. Callers use either
 * Set with an AutoModeStatusEnum value or SetAsUnknown. Both overwrite both labels, so the last
 * call decides the display.
 */
using System;
using System.Windows.Forms;

namespace Dralavex.Pos.Xo4Unit.UI
{
	public class TorqueFeatureSmallBox : SmallBoxControl
	{
		Label lb_top;
		Label lb_bottom;

		public TorqueFeatureSmallBox()
		{
			lb_top = new Label();
			// Each label gets half of 40, which is 20 pixels. Docked top and bottom, together they
			// cover the box height.
			lb_top.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
			lb_top.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lb_top.ForeColor = Dralavex.Pos.UserInterface.Common.SkinLoader.CurrentSkinResources.ForeColor;
			lb_top.Dock = DockStyle.Top;
			lb_bottom = new Label();
			lb_bottom.Height = InstrumentWindowConstants.SmallBoxSize.Height / 2;
			lb_bottom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lb_bottom.ForeColor = Dralavex.Pos.UserInterface.Common.SkinLoader.CurrentSkinResources.ForeColor;
			lb_bottom.Dock = DockStyle.Bottom;

			panel.Controls.Add(lb_top);
			panel.Controls.Add(lb_bottom);
		}

		/// <summary>
		/// Putting "?" on top separates an unknown status from the blank display used for Normal.
		/// </summary>
		public void SetAsUnknown()
		{
			lb_top.Text = "?";
			lb_bottom.Text = "";
		}

		/// <summary>
		/// Only the three enabled auto modes and NiTiSafe produce text. Normal and every disabled
		/// mode blank both labels, so those statuses look identical.
		/// </summary>
		public void Set(AutoModeStatusEnum status)
		{
			switch (status)
			{
				case AutoModeStatusEnum.AutoForwardEnabled:
					lb_top.Text = "AUTO";
					lb_bottom.Text = "FWRD.";
					break;
				case AutoModeStatusEnum.AutoForwardDisabled:
					lb_top.Text = "";
					lb_bottom.Text = "";
					break;
				case AutoModeStatusEnum.AutoReverseEnabled:
					lb_top.Text = "AUTO";
					lb_bottom.Text = "REV.";
					break;
				case AutoModeStatusEnum.AutoReverseDisabled:
					lb_top.Text = "";
					lb_bottom.Text = "";
					break;
				case AutoModeStatusEnum.AutoStopEnabled:
					lb_top.Text = "AUTO";
					lb_bottom.Text = "STOP";
					break;
				case AutoModeStatusEnum.AutoStopDisabled:
					lb_top.Text = "";
					lb_bottom.Text = "";
					break;
				case AutoModeStatusEnum.Normal:
					lb_top.Text = "";
					lb_bottom.Text = "";
					break;
				case AutoModeStatusEnum.NiTiSafe:
					lb_top.Text = "NiTi";
					lb_bottom.Text = "SAFE";
					break;
				// A value not listed above, such as an undefined integer cast to the enum, throws
				// and leaves the previous text in place.
				default:
					throw new NotSupportedException();
			}
		}
	}
}
