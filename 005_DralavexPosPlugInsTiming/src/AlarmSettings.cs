/*
 * Holds the settings for one countdown alarm: its length in seconds, a sound number, a window
 * location and three on/off flags. The constructor turns on auto-close and sound on the unit and
 * turns off the call. Clone copies every field into a new instance, so the copy can be changed
 * without touching the original. The type is marked serializable.
 */
using System;
using System.Drawing;
namespace Dralavex.Pos.PlugIns.Timing
{
	[Serializable()]
	public class AlarmSettings : ICloneable
	{
		private int seconds;
		private int soundNumber;
		private Point location;
		private bool autoCloseWindow;
		private bool playSoundOnUnit;
		private bool makeCall;
		
		public bool MakeCall
		{
			get { return makeCall; }
			set { makeCall = value; }
		}
		
		public bool PlaySoundOnUnit
		{
			get { return playSoundOnUnit; }
			set { playSoundOnUnit = value; }
		}
		public bool AutoCloseWindow
		{
			get { return autoCloseWindow; }
			set { autoCloseWindow = value; }
		}
		public Point Location
		{
			get { return location; }
			set { location = value; }
		}
		public int Seconds
		{
			get { return seconds; }
			set { seconds = value; }
		}
		public int SoundNumber
		{
			get { return soundNumber; }
			set { soundNumber = value; }
		}
		
		public AlarmSettings(int seconds, int sound)
		{
			this.seconds = seconds;
			this.soundNumber = sound;
			this.autoCloseWindow = true;
			this.playSoundOnUnit = true;
			this.makeCall = false;
		}
		
		#region ICloneable Members
		/// <summary>
		/// Point is a value type, so the location is copied and not shared with the original.
		/// </summary>
		public object Clone()
		{
			AlarmSettings settings = new AlarmSettings(this.seconds, this.soundNumber);
			settings.soundNumber = this.soundNumber;
			settings.autoCloseWindow = this.autoCloseWindow;
			settings.location = this.location;
			settings.playSoundOnUnit = this.playSoundOnUnit;
			settings.makeCall = this.makeCall;
			return settings;
		}

		#endregion
	}
}
