/*
 * One shared WinForms timer is started in the static constructor and fires every 1000 ms. On each
 * tick it calls every registered handler with a null sender. Callers can add handlers but have no
 * way to remove them.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Dralavex.Pos.PlugIns.Timing
{
	/// <summary>
	/// TickGenerator generates Tick each second. Client must register to receive tick.
	/// </summary>
	public class TickGenerator
	{
		private static System.Windows.Forms.Timer timer;
		private static ArrayList clients;

		/// <summary>
		/// Static constructor.
		/// </summary>
		static TickGenerator()
		{
			timer = new System.Windows.Forms.Timer();
			clients = new ArrayList();
			timer.Interval = 1000;
			timer.Tick += new System.EventHandler(OnTimer);
			timer.Start();
		}

		public static void Register(EventHandler handler)
		{
			clients.Add(handler);
		}

		private static void OnTimer(object sender, System.EventArgs e)
		{
			// Looping over a ToArray snapshot lets the list change during the loop, as when the
			// null removal below runs.
			foreach(EventHandler handler in clients.ToArray())
			{
			    if (handler != null)
			    {
			        handler(null, new EventArgs());
			    }
			    else
			    {
			        // A null passed to Register is dropped on the next tick.
			        clients.Remove(handler);
			    }
			}
		}
	}
}
