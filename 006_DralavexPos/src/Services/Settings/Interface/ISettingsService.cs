using System;

namespace Dralavex.Pos.Services.Settings.Interface
{
	/// <summary>
	/// Settings exposed to the unit and plug-ins as "XO_CARE_SETTINGS_SERVICE"; the caller converts
	/// the result.
	/// </summary>
	public interface ISettingsService
	{
		object Get(string name);
	}
}
