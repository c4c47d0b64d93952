using System;
using System.Collections.Generic;

namespace Dralavex.Pos.PlugInManager.Core
{
	/// <summary>
	/// Process-wide map from the id a plug-in receives in Load (its controller's hash code) to
	/// that controller, so the plug-in manager service can find a plug-in's graph by id.
	/// </summary>
	public class PlugInRegistry
	{
		private static PlugInRegistry instance = new PlugInRegistry();

		private Dictionary<int, PlugInController> controllers = new Dictionary<int, PlugInController>();

		public static PlugInRegistry Instance
		{
			get { return instance; }
		}

		public void Insert(PlugInController controller)
		{
			lock (controllers)
			{
				controllers[controller.GetHashCode()] = controller;
			}
		}

		public void Remove(PlugInController controller)
		{
			lock (controllers)
			{
				controllers.Remove(controller.GetHashCode());
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an id that is not registered.
		/// </summary>
		public PlugInController Get(int plugInId)
		{
			lock (controllers)
			{
				return controllers[plugInId];
			}
		}
	}
}
