using System;

namespace Dralavex.Pos.Services.Settings
{
    /// <summary>
    /// Delegate function to retrieve a setting.
    /// </summary>
    public delegate object GetSettingDelegate(string name);
}
