using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.PlugIns.Timing.Localization;

namespace Dralavex.Pos.PlugIns.Timing
{
	/// <summary>
	/// The countdown window of one timer button. It counts down from the set seconds on the
	/// TickGenerator's ticks and, at zero, sounds on the unit or on the PC, makes the assistance
	/// call and closes itself, as its AlarmSettings say.
	/// </summary>
	public class AlarmForm : XoForm
	{
		// PC sounds for SoundNumber 0 to 3, in the Sounds folder beside the plug-in.
		private static readonly string[] soundFiles = new string[] { "Sound1.wav", "Sound2.wav", "Sound3.wav", "Sound4.wav" };
		private const int NurseCallDuration = 3000;

		private System.Windows.Forms.Label timeLabel;
		private IXo4Unit xo4Unit;
		private AlarmSettings settings;
		private int number;
		private int screenIndex;
		private int remainingSeconds;
		private bool running;

		public IXo4Unit Xo4Unit
		{
			get { return xo4Unit; }
			set { xo4Unit = value; }
		}

		public AlarmForm(int number, int screenIndex)
		{
			this.number = number;
			this.screenIndex = screenIndex;
			this.ShowInTaskbar = false;
			this.InitializeComponent();
			this.Text = Strings.STR_STARTSTOP_ALARM + " " + (number + 1).ToString();
			// TickGenerator has no unregister, so the form registers once and ignores ticks while
			// it is not running.
			TickGenerator.Register(new EventHandler(TickGenerator_Tick));
		}

		/// <summary>
		/// Shows the window and counts down from settings.Seconds.
		/// </summary>
		public void Start(AlarmSettings settings)
		{
			this.settings = settings;
			this.remainingSeconds = settings.Seconds;
			ShowTime();
			this.running = true;
			Show();
		}

		/// <summary>
		/// A window without a position yet (0, 0) is placed on load, when its size is known: at the
		/// right edge of its screen, left of the stopwatch, timer 1 nearest to it.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (Location == Point.Empty)
			{
				Screen screen = Screen.AllScreens[screenIndex < Screen.AllScreens.Length ? screenIndex : 0];
				Location = new Point(screen.WorkingArea.Right - (number + 2) * (Width + 1),
					screen.WorkingArea.Bottom - Height - 88 - 2 - 213 - 50);
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// True from Start until zero or Stop.
		/// </summary>
		public bool IsRunning
		{
			get { return running; }
		}

		/// <summary>
		/// Plays the alarm's sound on the unit or on the PC, as its settings say.
		/// </summary>
		public static void PlaySound(IXo4Unit xo4Unit, AlarmSettings settings)
		{
			// The unit knows sounds 1 to 6; SoundNumber runs from 0.
			if (settings.PlaySoundOnUnit)
			{
				xo4Unit.PlaySound(settings.SoundNumber + 1);
			}
			else
			{
				Sound.PlaySound(Strings.SOUNDS_FOLDER + soundFiles[settings.SoundNumber]);
			}
		}

		public void Stop()
		{
			this.running = false;
			Hide();
		}

		private void ShowTime()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(" {0,2:00}:{1,2:00} ", this.remainingSeconds / 60, this.remainingSeconds % 60);
			this.timeLabel.Text = stringBuilder.ToString();
		}

		private void TickGenerator_Tick(object sender, EventArgs e)
		{
			if (!this.running)
			{
				return;
			}

			this.remainingSeconds--;
			ShowTime();

			if (this.remainingSeconds <= 0)
			{
				this.running = false;

				PlaySound(xo4Unit, settings);

				if (settings.MakeCall)
				{
					xo4Unit.NurseCall.MakeNurseCall(NurseCallDuration);
				}

				if (settings.AutoCloseWindow)
				{
					Hide();
				}
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Closing only stops and hides the window, so the next start can show it again.
			e.Cancel = true;
			Stop();

			base.OnClosing(e);
		}

		protected override void OnResize(EventArgs e)
		{
			if (this.timeLabel != null)
			{
				this.timeLabel.Height = 30;
				this.timeLabel.Width = 130;
				this.timeLabel.Left = (this.Width - 130) / 2;
				this.timeLabel.Top = 20 + (this.Height - 20 - 30) / 2;
			}

			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			using (SolidBrush background = new SolidBrush(SkinLoader.CurrentSkinResources.InstrumentWindowBackgroundColor))
			using (SolidBrush boxBackground = new SolidBrush(SkinLoader.CurrentSkinResources.InstrumentWindowBoxBackgroundColor))
			using (Pen border = new Pen(SkinLoader.CurrentSkinResources.InstrumentWindowBorderColor, 2))
			{
				g.FillRectangle(background, 0, 0, this.Width, this.Height);
				g.FillRectangle(boxBackground, (this.Width - 132) / 2, 20 + (this.Height - 20 - 40) / 2, 132, 40);
				g.DrawRectangle(border, (this.Width - 132) / 2, 20 + (this.Height - 20 - 40) / 2, 132, 40);
			}
			base.OnPaint(e);
		}

		private void InitializeComponent()
		{
			this.timeLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.timeLabel.BackColor = System.Drawing.Color.White;
			this.timeLabel.Font = new Font("Microsoft Sans Serif", 18, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.timeLabel.Location = new System.Drawing.Point(2, 22);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(156, 36);
			this.timeLabel.Text = "00:00";
			this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(156, 88);
			this.CloseButton = true;
			this.Controls.Add(this.timeLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AlarmForm";
			this.Padding = new System.Windows.Forms.Padding(2, 22, 2, 2);
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
