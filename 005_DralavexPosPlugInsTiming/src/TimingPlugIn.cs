using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.PlugIns.Timing.Localization;

namespace Dralavex.Pos.PlugIns.Timing
{
	/// <summary>
	/// Four start/stop timer buttons, each with its own countdown window, and a stopwatch window
	/// with start, stop, reset and close buttons. Keeps the alarm settings and the window
	/// positions in the data the host stores.
	/// </summary>
	public class TimingPlugIn : PlugInBase
	{
		private Settings settings;
		private StopWatchForm stopWatchForm;
		private StartStopTimerAction[] timers = new StartStopTimerAction[4];
		private IXo4Unit xo4Unit;

		public TimingPlugIn() : base(1, "DRALAVEX", Strings.STR_TITLE)
		{
			HasOptions = true;
			// The host looks the actions up before it calls Load, so they are created here.
			this.stopWatchForm = new StopWatchForm();

			for (int i = 0; i < timers.Length; i++)
			{
				timers[i] = new StartStopTimerAction(i, (int)ActionType.StartStopTimer1 + i,
					Strings.STR_STARTSTOP_ALARM + " " + (i + 1).ToString(), stopWatchForm.ScreenIndex);
				Actions.Add(timers[i]);
			}

			Actions.Add(new StartStopWatchAction(stopWatchForm, Strings.STR_START_STOPWATCH));
			Actions.Add(new StopStopWatchAction(stopWatchForm, Strings.STR_STOP_STOPWATCH));
			Actions.Add(new ResetStopWatchAction(stopWatchForm, Strings.STR_RESET_STOPWATCH));
			Actions.Add(new CloseStopWatchAction(stopWatchForm, Strings.STR_CLOSE_STOPWATCH));
		}

		private AlarmSettings[] AllAlarmSettings
		{
			get { return new AlarmSettings[] { settings.AlarmSettings1, settings.AlarmSettings2, settings.AlarmSettings3, settings.AlarmSettings4 }; }
		}

		/// <summary>
		/// Settings that cannot be read are reported and replaced by the defaults.
		/// </summary>
		public override void Load(int id, byte[] configuration)
		{
			try
			{
				if (configuration == null)
				{
					settings = new Settings();
				}
				else
				{
					settings = (Settings)SerializationUtillity.Deserialize(configuration, Assembly.GetExecutingAssembly());
				}
			}
			catch (Exception ex)
			{
				ShowSerializationError(ex);
				settings = new Settings();
			}

			xo4Unit = ServiceManager.Get("XO_CARE_XO_4_UNIT_CONTROLLER").Get() as IXo4Unit;
			AlarmSettings[] alarmSettings = AllAlarmSettings;

			for (int i = 0; i < timers.Length; i++)
			{
				timers[i].SetAlarmSettings(alarmSettings[i]);
				timers[i].Xo4Unit = xo4Unit;
				timers[i].AlarmForm.Location = alarmSettings[i].Location;
			}

			// (-1, -1) means the stopwatch has no position of its own yet.
			stopWatchForm.Location = settings.StopWatchLocation;
			if (settings.StopWatchLocation != new Point(-1, -1))
			{
				stopWatchForm.SetAlternativeLocation(settings.StopWatchLocation);
			}
		}

		/// <summary>
		/// The "Timer setup" dialog on copies of the timers' settings, so a running timer keeps its
		/// own; after OK the timers take the copies.
		/// </summary>
		public override void ShowOptions()
		{
			AlarmSettings[] edited = Array.ConvertAll(AllAlarmSettings, alarm => (AlarmSettings)alarm.Clone());

			using (ConfigTimingForm form = new ConfigTimingForm(edited, xo4Unit))
			{
				if (form.ShowDialog() != DialogResult.OK)
				{
					return;
				}
			}

			settings.AlarmSettings1 = edited[0];
			settings.AlarmSettings2 = edited[1];
			settings.AlarmSettings3 = edited[2];
			settings.AlarmSettings4 = edited[3];
			for (int i = 0; i < timers.Length; i++)
			{
				timers[i].SetAlarmSettings(edited[i]);
			}
		}

		/// <summary>
		/// Keeps the window positions, then stops and hides the windows.
		/// </summary>
		public override void Unload(ref byte[] configuration)
		{
			AlarmSettings[] alarmSettings = AllAlarmSettings;

			for (int i = 0; i < timers.Length; i++)
			{
				alarmSettings[i].Location = timers[i].Location;
				timers[i].AlarmForm.Stop();
			}

			settings.StopWatchLocation = stopWatchForm.Location;
			stopWatchForm.Stop();
			stopWatchForm.Hide();

			try
			{
				configuration = SerializationUtillity.Serialize(settings);
			}
			catch (Exception ex)
			{
				ShowSerializationError(ex);
			}
		}

		private static void ShowSerializationError(Exception ex)
		{
			MessageBox.Show(string.Format(Strings.STR_SERIALIZATION_ERROR_MESSAGE, ex.Message),
				Strings.STR_SERIALIZATION_ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
