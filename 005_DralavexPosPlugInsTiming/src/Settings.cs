/*
 * Serializable holder for four alarm configurations and the stopwatch window position, with
 * defaults set in the constructor. Clone builds a fresh Settings and then overwrites its defaults
 * with all five fields of this instance.
 */
using System;

namespace Dralavex.Pos.PlugIns.Timing
{
	[Serializable()]
	public class Settings : ICloneable  
   {
        public Settings()
        {
            // The first arguments step by 60 (60, 120, 180, 240) and the second arguments run from
            // 0 to 3, one pair per alarm.
            alarmSettings1 = new AlarmSettings(60, 0);
            alarmSettings2 = new AlarmSettings(120, 1);
            alarmSettings3 = new AlarmSettings(180, 2);
            alarmSettings4 = new AlarmSettings(240, 3);
            // The default location is (-1, -1) rather than Point.Empty, which is (0, 0).
            stopWatchLocation = new System.Drawing.Point(-1, -1);
        }

        #region ICloneable Members

        public object Clone()
        {
            // The default AlarmSettings objects built here are all replaced by the five
            // assignments that follow.
            Settings clonedSettings = new Settings();
            clonedSettings.alarmSettings1 = this.alarmSettings1;
            clonedSettings.alarmSettings2 = this.alarmSettings2;
            clonedSettings.alarmSettings3 = this.alarmSettings3;
            clonedSettings.alarmSettings4 = this.alarmSettings4;
            clonedSettings.stopWatchLocation = this.stopWatchLocation;
            return clonedSettings;
        }

        #endregion

        public System.Drawing.Point StopWatchLocation
        {
            get { return stopWatchLocation; }
            set { stopWatchLocation = value; }
        }

        public AlarmSettings AlarmSettings1
        {
            get { return alarmSettings1; }
            set { alarmSettings1 = value; }
        }

        public AlarmSettings AlarmSettings2
        {
            get { return alarmSettings2; }
            set { alarmSettings2 = value; }
        }

        public AlarmSettings AlarmSettings3
        {
            get { return alarmSettings3; }
            set { alarmSettings3 = value; }
        }

        public AlarmSettings AlarmSettings4
        {
            get { return alarmSettings4; }
            set { alarmSettings4 = value; }
        }

        /// <summary>
        /// These fields back the properties one to one, and the setters store whatever they are
        /// given without checks.
        /// </summary>
        private AlarmSettings alarmSettings1;
        private AlarmSettings alarmSettings2;
        private AlarmSettings alarmSettings3;
        private AlarmSettings alarmSettings4;
        private System.Drawing.Point stopWatchLocation;
    }
}
