/*
 * A point-of-sale action that toggles a countdown alarm window. Each action owns its own
 * AlarmForm, built from its number and screen index. Execute stops that form if it is running and
 * otherwise starts it with the current settings. The settings stay null until SetAlarmSettings is
 * called, and Execute passes them to Start as they are. The button image is an icon with the
 * configured delay drawn beneath it as mm:ss.
 */
using System.Text;
using Dralavex.Pos.Interfaces.Public;
using System.Drawing.Text;
using System.Drawing;
using System.Reflection;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.PlugIns.Timing
{
	public class StartStopTimerAction : ActionBase
	{
		private int number;
		private Image basicImage;
		private AlarmSettings settings;
		private AlarmForm alarmForm;

		public IXo4Unit Xo4Unit
		{
			get
			{
				return this.alarmForm.Xo4Unit;
			}
			set
			{
				this.alarmForm.Xo4Unit = value;
			}
		}

		public void SetAlarmSettings(AlarmSettings settings)
		{
			this.settings = settings;
			// Redraws the button so its label matches the new delay.
			this.Image = CreateImage(basicImage, settings.Seconds);
		}

		public Point Location
		{
			get
			{
				return alarmForm.Location;
			}
		}

		public AlarmForm AlarmForm
		{
			get
			{
				return alarmForm;
			}
		}

		public StartStopTimerAction(int number, int actionId, string name, int screenIndex)
			: base(actionId, name)
		{
			// number is zero-based, so number 0 gives "Start/stop timer 1".
			this.ReferenceName = "Start/stop timer " + (number + 1).ToString();
			this.number = number;
			this.alarmForm = new AlarmForm(number, screenIndex);
			this.basicImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dralavex.Pos.PlugIns.Timing.Graphics.48-Timer-start.png"));
			this.Image = CreateImage(basicImage, 0);
		}

		public override void Execute()
		{
			if (alarmForm.IsRunning)
			{
				alarmForm.Stop();
			}
			else
			{
				alarmForm.Start(this.settings);
			}
		}
		
		private static Image CreateImage(Image image, int delay)
		{
					
			// For example, a delay of 125 gives minutes 2 and seconds 5, drawn as " 02:05 ".
			// Minutes do not wrap into hours, so 3600 gives " 60:00 ".
			int seconds = delay % 60;
			int minutes = delay / 60;
			
			Bitmap bitmap = new Bitmap(32, 32);
			Graphics  graphics = Graphics.FromImage(bitmap);
			graphics.FillRectangle(Brushes.Transparent, 0, 0, 32, 32);
			// The icon is scaled into the top part of the 32x32 bitmap. This leaves the 11-pixel
			// strip from y=21 free for the time text.
			graphics.DrawImage(image, 6, 2, 20, 19);
			
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Alignment = StringAlignment.Center;

			Rectangle rectangle = new Rectangle(0, 21, 32, 11);

			StringBuilder stringBuilder = new StringBuilder();


			stringBuilder.AppendFormat(" {0,2:00}:{1,2:00} ", minutes, seconds);
			
			graphics.FillRectangle(Brushes.White, rectangle);
			graphics.DrawString(stringBuilder.ToString(), new Font("Microsoft Sans Serif", 7), Brushes.Black, rectangle, format);


			return bitmap;
		}
	}
}
