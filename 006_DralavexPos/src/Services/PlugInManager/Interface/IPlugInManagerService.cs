using System;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;

namespace Dralavex.Pos.Services.PlugInManager.Interface
{
	/// <summary>
	/// Plug-in graph access exposed to plug-ins as "XO_CARE_PLUG_IN_MANAGER_SERVICE"; the id is the
	/// one a plug-in receives in Load.
	/// </summary>
	public interface IPlugInManagerService
	{
		PlugInGraph GetPlugInGraphObject(int plugInId);

		void ReplacePlugInGraphObject(int plugInId, PlugInGraph pig);
	}
}
