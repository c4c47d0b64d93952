using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Dralavex.Pos.Application
{
	/// <summary>
	/// Wraps the Win32 PlaySound call; sound files are resolved relative to this assembly's folder.
	/// </summary>
	public class Sound
	{
		private enum SND : int
		{
			SND_ASYNC = 0x0001,
			SND_NOSTOP = 0x0010,
			SND_NOWAIT = 0x00002000,
			SND_FILENAME = 0x00020000,
		}

		[DllImport("winmm.dll", EntryPoint = "PlaySound", CharSet = CharSet.Auto)]
		private static extern int PlaySound(string pszSound, int hmod, int falgs);

		private static string soundLibraryLocation = GetPath();

		private static string GetPath()
		{
			string myPath = Assembly.GetExecutingAssembly().Location;

			FileInfo fi = new FileInfo(myPath);

			return fi.Directory.ToString();
		}

		public static void PlaySound(string pszSound)
		{
			// Missing files are skipped silently instead of letting PlaySound fall back to a
			// default sound.
			string soundFullPath = Path.Combine(soundLibraryLocation, pszSound);

			if (File.Exists(soundFullPath))
			{
				try
				{
					// Asynchronous with NOSTOP, so a sound already playing is not interrupted and
					// the caller never blocks.
					PlaySound(soundFullPath, 0, (int)(SND.SND_ASYNC |
						SND.SND_NOSTOP | SND.SND_NOWAIT | SND.SND_FILENAME));
				}
				catch (DllNotFoundException)
				{
					// No winmm (Mono outside Windows): the sound is skipped.
				}
			}
		}
	}
}
