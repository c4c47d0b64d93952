/*
 * A topmost window that counts seconds upward. A one-second WinForms Timer increments currentValue
 * and rewrites the label as mm:ss. Start runs the timer and shows the window, Stop pauses it, and
 * Reset stops it and zeroes the count. Closing the window hides it instead of disposing it, so the
 * same instance can be shown again. On load the window is placed either near the bottom-right of
 * the chosen screen's working area or at a location set earlier through SetAlternativeLocation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.PlugIns.Timing
{
	public class StopWatchForm : XoForm
	{
		private System.Windows.Forms.Label timeLabel;
		
		private static Color XoLightGreen = Color.FromArgb(178, 199, 187);
		private static Color XoDarkGreen = Color.FromArgb(94, 139, 113);
		private static Color XoOrange = Color.FromArgb(248, 102, 19);

		private System.ComponentModel.Container components = null;
		private StringBuilder stringBuilder;
		private Timer timer;
		/// <summary>
		/// Whole seconds counted since the last Reset. Only timer ticks increase it.
		/// </summary>
		private int currentValue;
		private int screenIndex;

		private bool useAlternativeLocation;
		private Point alternativeLocation;

		public StopWatchForm()
		{
			this.stringBuilder = new StringBuilder();
			
			this.ShowInTaskbar = false;
			this.InitializeComponent();
			this.timer = new Timer();
			// Each tick adds one second. A WinForms Timer ticks on the UI thread, so the handler
			// can update the label directly.
			this.timer.Interval = 1000;
			this.timer.Tick += new EventHandler(timer_Tick);
		}

		public void Reset()
		{
			this.timer.Stop();

			this.currentValue = 0;
			
			StringBuilder stringBuilder = new StringBuilder();
			
			
			// Uses the same format as timer_Tick, so a reset shows " 00:00 ".
			stringBuilder.AppendFormat(" {0,2:00}:{1,2:00} ", this.currentValue / 60, this.currentValue % 60);
			this.timeLabel.Text = stringBuilder.ToString();
		}

		public void Start()
		{
			this.timer.Start();
			Show();
		}

		public void Stop()
		{
			this.timer.Stop();		
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Cancelling the close keeps the form alive. Hiding it and stopping the timer makes it
			// look closed, while the count is kept until Reset.
			e.Cancel = true;
			Hide();

			Stop();
			
			base.OnClosing (e);
		}

		public void SetAlternativeLocation(Point p)
		{
			this.useAlternativeLocation = true;
			this.alternativeLocation = p;
		}

		protected override void OnLoad(EventArgs e)
		{
			RefreshPosition();
			base.OnLoad (e);
		}

		public void RefreshPosition()
		{
			if (!this.useAlternativeLocation)
			{
				// The right edge sits 1 pixel inside the working area. The top sits the fixed
				// offsets above the bottom: with a working-area bottom of 1040 and a height of 88,
				// Top = 1040 - 88 - 353 = 599.
				this.Left = Screen.AllScreens[ScreenIndex].WorkingArea.Right - this.Width - 1;
				this.Top = Screen.AllScreens[ScreenIndex].WorkingArea.Bottom - this.Height - 88 - 2 - 213 - 50;
			}
			else
			{
				// RefreshPosition runs on load or when called directly. Calling
				// SetAlternativeLocation alone does not move a window that is already shown.
				Location = alternativeLocation;
			}
		}
		
		public int ScreenIndex
		{
			get
			{
				// The index is checked on every read because the number of screens can change
				// after it was stored. An out-of-range index falls back to 0.
				if (this.screenIndex < 0 || this.screenIndex >= Screen.AllScreens.Length)
				{
					this.screenIndex = 0;
				}
				return this.screenIndex;
			}
			set
			{
				if (value < 0 || value >= Screen.AllScreens.Length)
				{
					this.screenIndex = 0;
				}
				else
				{
					this.screenIndex = value;
				}
			}
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		
		protected override void OnResize(EventArgs e)
		{
			// This guard covers an OnResize call that comes before InitializeComponent has created
			// the label.
			if (this.timeLabel != null)
			{
				this.timeLabel.Height = 30;
				this.timeLabel.Width = 130;
				this.timeLabel.Left = (this.Width - 130) / 2;
				// The 130x30 label is centred horizontally and, vertically, in the area below the
				// 20-pixel top strip. With Height 88, Top = 20 + 38/2 = 39.
				this.timeLabel.Top = 20 + (this.Height - 20 - 30) / 2;
			}
			
			base.OnResize (e);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			using (SolidBrush background = new SolidBrush(SkinLoader.CurrentSkinResources.InstrumentWindowBackgroundColor))
			using (SolidBrush boxBackground = new SolidBrush(SkinLoader.CurrentSkinResources.InstrumentWindowBoxBackgroundColor))
			using (Pen border = new Pen(SkinLoader.CurrentSkinResources.InstrumentWindowBorderColor, 2))
			{
				g.FillRectangle(background, 0, 0, this.Width, this.Height);
				// The box is drawn around the label's centre, 1 pixel wider on each side and 5
				// pixels taller above and below, so a border shows around the label.
				g.FillRectangle(boxBackground, (this.Width - 132) / 2, 20 + (this.Height - 20 - 40) / 2, 132, 40);
				g.DrawRectangle(border, (this.Width - 132) / 2, 20 + (this.Height - 20 - 40) / 2, 132, 40);
			}
			base.OnPaint (e);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// OnResize replaces the label size and position set here whenever the form resizes.
		/// </summary>
		private void InitializeComponent()
		{
			this.timeLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// timeLabel
			// 
			this.timeLabel.BackColor = System.Drawing.Color.White;
			this.timeLabel.Font = new Font("Microsoft Sans Serif", 18, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.timeLabel.Location = new System.Drawing.Point(2, 22);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(156, 36);
			this.timeLabel.TabIndex = 1;
			this.timeLabel.Text = "00:00";
			this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// StopWatchForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(156, 88);
			this.CloseButton = true;
			this.Controls.Add(this.timeLabel);
			this.Location = new Point(-1, -1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StopWatchForm";
			this.Padding = new System.Windows.Forms.Padding(2, 22, 2, 2);
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.Text = "";

			this.Controls.SetChildIndex(this.timeLabel, 0);

			this.ResumeLayout(false);
		}
		#endregion

		private void timer_Tick(object sender, EventArgs e)
		{
			this.currentValue++;
			
			StringBuilder stringBuilder = new StringBuilder();
			
			// For example, 125 seconds shows " 02:05 ". Minutes do not wrap into hours, so 3600
			// shows " 60:00 ".
			stringBuilder.AppendFormat(" {0,2:00}:{1,2:00} ", this.currentValue / 60, this.currentValue % 60);
			this.timeLabel.Text = stringBuilder.ToString();
			this.timer.Start();
		}
	}
}
