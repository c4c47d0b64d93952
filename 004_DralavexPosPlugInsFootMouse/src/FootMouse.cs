using System.Windows.Forms;
using System.Timers;

using Dralavex.Pos.Interfaces.Public;

using Dralavex.Pos.PlugIns.FootMouse.Actions;

namespace Dralavex.Pos.PlugIns.FootMouse
{
    #region Enums

    /// <summary>
    /// Defines preset standards
    /// </summary>
    public enum SettingsStandard
    {
        /// <summary>
        /// The Settings(SettingsStandard) constructor switches on this value.
        /// </summary>
        Standard
    }

	public enum MotionDirection
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3
	}

	public enum ButtonAction
	{
		/// <summary>
		/// Down and Up map to the press and release that MouseClickAction sends.
		/// </summary>
		Down = 0,
		Up = 1
	}

    #endregion
}
