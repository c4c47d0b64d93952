using System;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.PlugIns.Timing.Localization;

namespace Dralavex.Pos.PlugIns.Timing
{
	/// <summary>
	/// "Timer setup": one group per timer with its alarm value in seconds, its sound (with Play),
	/// whether the unit plays it, whether the window closes at the end and whether the assistance
	/// is called. It edits the settings it is given, so it is given copies, kept only after OK.
	/// </summary>
	public class ConfigTimingForm : Form
	{
		private AlarmSettings[] alarmSettings;
		private IXo4Unit xo4Unit;
		private NumericUpDown[] values;
		private ComboBox[] sounds;
		private CheckBox[] playSoundOnUnit;
		private CheckBox[] closeWindow;
		private CheckBox[] makeCall;

		public ConfigTimingForm(AlarmSettings[] alarmSettings, IXo4Unit xo4Unit)
		{
			this.alarmSettings = alarmSettings;
			this.xo4Unit = xo4Unit;
			this.values = new NumericUpDown[alarmSettings.Length];
			this.sounds = new ComboBox[alarmSettings.Length];
			this.playSoundOnUnit = new CheckBox[alarmSettings.Length];
			this.closeWindow = new CheckBox[alarmSettings.Length];
			this.makeCall = new CheckBox[alarmSettings.Length];

			string[] groupNames = { Strings.STR_FORM_CONFIG_TIMING_GROUP_ALARM_1, Strings.STR_FORM_CONFIG_TIMING_GROUP_ALARM_2,
				Strings.STR_FORM_CONFIG_TIMING_GROUP_ALARM_3, Strings.STR_FORM_CONFIG_TIMING_GROUP_ALARM_4 };

			this.Text = Strings.STR_FORM_CONFIG_TIMING_CAPTION;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ClientSize = new Size(560, 390);

			for (int i = 0; i < alarmSettings.Length; i++)
			{
				GroupBox group = new GroupBox();
				group.Text = groupNames[i];
				group.Bounds = new Rectangle(10 + (i % 2) * 275, 10 + (i / 2) * 170, 265, 160);

				values[i] = new NumericUpDown();
				values[i].Name = "value" + (i + 1);
				values[i].Bounds = new Rectangle(110, 20, 70, 20);
				values[i].Minimum = 1;
				values[i].Maximum = 99 * 60 + 59;
				values[i].Value = Math.Max(values[i].Minimum, Math.Min(values[i].Maximum, alarmSettings[i].Seconds));

				sounds[i] = new ComboBox();
				sounds[i].Name = "sound" + (i + 1);
				sounds[i].DropDownStyle = ComboBoxStyle.DropDownList;
				sounds[i].Bounds = new Rectangle(110, 48, 90, 21);
				sounds[i].Items.AddRange(new object[] { Strings.SOUND_01, Strings.SOUND_02, Strings.SOUND_03, Strings.SOUND_04 });
				sounds[i].SelectedIndex = alarmSettings[i].SoundNumber;

				Button play = new Button();
				play.Name = "play" + (i + 1);
				play.Text = Strings.STR_FORM_CONFIG_TIMING_BTN_PLAY;
				play.Bounds = new Rectangle(205, 47, 50, 23);
				int number = i;
				play.Click += delegate { Play(number); };

				playSoundOnUnit[i] = NewCheckBox("playSoundOnUnit" + (i + 1), Strings.STR_FORM_CONFIG_TIMING_CHECK_PLAY_SOUND, 78, alarmSettings[i].PlaySoundOnUnit);
				closeWindow[i] = NewCheckBox("closeWindow" + (i + 1), Strings.STR_FORM_CONFIG_TIMING_CHECK_CLOSE_WINDOW, 102, alarmSettings[i].AutoCloseWindow);
				makeCall[i] = NewCheckBox("makeCall" + (i + 1), Strings.STR_FORM_CONFIG_TIMING_MAKE_ASSISTANT_CALL, 126, alarmSettings[i].MakeCall);

				group.Controls.Add(NewLabel(Strings.STR_FORM_CONFIG_TIMING_LBL_VALUE, 22));
				group.Controls.Add(values[i]);
				group.Controls.Add(NewLabel(Strings.STR_FORM_CONFIG_TIMING_LBL_SOUND, 51));
				group.Controls.Add(sounds[i]);
				group.Controls.Add(play);
				group.Controls.Add(playSoundOnUnit[i]);
				group.Controls.Add(closeWindow[i]);
				group.Controls.Add(makeCall[i]);
				this.Controls.Add(group);
			}

			Button ok = new Button();
			ok.Name = "ok";
			ok.Text = Strings.STR_FORM_CONFIG_TIMING_BTN_OK;
			ok.Bounds = new Rectangle(380, 355, 80, 25);
			ok.Click += delegate
			{
				for (int i = 0; i < alarmSettings.Length; i++)
				{
					Store(i);
				}
				DialogResult = DialogResult.OK;
			};

			Button cancel = new Button();
			cancel.Name = "cancel";
			cancel.Text = Strings.STR_FORM_CONFIG_TIMING_BTN_CANCEL;
			cancel.Bounds = new Rectangle(470, 355, 80, 25);
			cancel.DialogResult = DialogResult.Cancel;

			this.Controls.Add(ok);
			this.Controls.Add(cancel);
			this.AcceptButton = ok;
			this.CancelButton = cancel;
		}

		private static Label NewLabel(string text, int top)
		{
			Label label = new Label();
			label.Text = text;
			label.Bounds = new Rectangle(10, top, 95, 20);
			return label;
		}

		private static CheckBox NewCheckBox(string name, string text, int top, bool isChecked)
		{
			CheckBox checkBox = new CheckBox();
			checkBox.Name = name;
			checkBox.Text = text;
			checkBox.Bounds = new Rectangle(10, top, 245, 22);
			checkBox.Checked = isChecked;
			return checkBox;
		}

		private void Store(int i)
		{
			alarmSettings[i].Seconds = (int)values[i].Value;
			alarmSettings[i].SoundNumber = sounds[i].SelectedIndex;
			alarmSettings[i].PlaySoundOnUnit = playSoundOnUnit[i].Checked;
			alarmSettings[i].AutoCloseWindow = closeWindow[i].Checked;
			alarmSettings[i].MakeCall = makeCall[i].Checked;
		}

		/// <summary>
		/// Plays the group's sound as the timer plays it at zero.
		/// </summary>
		private void Play(int i)
		{
			Store(i);
			AlarmForm.PlaySound(xo4Unit, alarmSettings[i]);
		}
	}
}
