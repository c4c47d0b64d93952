/*
 * Plays sounds through the Windows winmm PlaySound function. PlaySound(string) resolves the name
 * against the folder of the executing assembly and plays the file asynchronously, but only if the
 * file exists. PlaySoundEvent passes the name straight through as an alias. The folder is looked
 * up once and reused for every call.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Dralavex.Pos.PlugIns.Timing
{
	public class Sound
	{
		
		/// <summary>
		/// Flag values for the native call. They are combined with bitwise OR and cast to int
		/// before being passed.
		/// </summary>
		public enum SND : int
		{
			SND_SYNC = 0x0000,
			SND_ASYNC = 0x0001,
			SND_NODEFAULT = 0x0002,
			SND_MEMORY = 0x0004,
			SND_LOOP = 0x0008,
			SND_NOSTOP = 0x0010,
			SND_NOWAIT = 0x00002000,
			SND_ALIAS = 0x00010000,
			SND_ALIAS_ID = 0x00110000,
			SND_FILENAME = 0x00020000,
			SND_RESOURCE = 0x00040004,
			SND_PURGE = 0x0040,
			SND_APPLICATION = 0x0080,
		}

		[DllImport("winmm.dll", EntryPoint = "PlaySound", CharSet = CharSet.Auto)]
		private static extern int PlaySound(string pszSound, int hmod, int flags);

		/// <summary>
		/// Runs once, when the type is first used, so every later call reuses the same folder.
		/// </summary>
		private static string soundLibraryLocation = GetPath();
		
		private static string GetPath()
		{
			string myPath = Assembly.GetExecutingAssembly().Location;
			
			FileInfo fi = new FileInfo(myPath);

			return fi.Directory.ToString();
		}
		
		
		public static void PlaySound(string pszSound)
		{
			string soundFullPath = soundLibraryLocation + "\\" + pszSound;

			if (File.Exists(soundFullPath))
			{
				// SND_ASYNC returns at once. With SND_NOSTOP, the request is dropped if another
				// sound from this process is still playing. SND_NOWAIT returns at once if the
				// sound driver is busy.
				PlaySound(soundFullPath, 0, (int)(SND.SND_ASYNC | 
					SND.SND_NOSTOP | SND.SND_NOWAIT | SND.SND_FILENAME));
			}
		}

		public static void PlaySoundEvent(string pszSound)
		{
			// The name is a system sound alias, not a file in the sound folder.
			PlaySound(pszSound, 0, (int)
				(SND.SND_ASYNC | 
				 SND.SND_NOWAIT |
				 SND.SND_ALIAS));
		}
	}
}
