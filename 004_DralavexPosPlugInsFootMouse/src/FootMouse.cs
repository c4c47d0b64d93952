/*
 * Runs the foot-control plug-in. The constructor registers a left-click and a right-click action,
 * and each calls back into MouseClick. MouseClick turns a button plus a press or release into one
 * mouse input, sent through NativeMethods at the current pointer position. Load and Unload
 * round-trip a Settings object through the host's configuration bytes, using defaults when no
 * bytes are given.
 */
using System.Reflection;
using System.Windows.Forms;
using System.Timers;

using Dralavex.Pos.Interfaces.Public;

using Dralavex.Pos.PlugIns.FootMouse.Actions;
using Dralavex.Pos.PlugIns.FootMouse.Services;

namespace Dralavex.Pos.PlugIns.FootMouse
{
    #region Enums

    /// <summary>
    /// Defines preset standards
    /// </summary>
    public enum SettingsStandard
    {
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
		Down = 0,
		Up = 1
	}

    #endregion

    /// <summary>
    /// Presses and releases the mouse buttons at the pointer from the unit's inputs.
    /// </summary>
    public class FootMousePlugIn : PlugInBase
    {
        #region Members

        private Settings settings;

        private bool leftButtonClicked;
        private bool rightButtonClicked;

        #endregion

        #region Constructor

        public FootMousePlugIn() : base(1, "DRALAVEX", "Foot mouse")
        {
            Description = "Mouse clicks from the foot control";
            // The host looks the actions up before it calls Load, so they are created here.
            Actions.Add(new MouseClickAction(this, MouseButtons.Left, ref leftButtonClicked, 1,
                "Left click", "Presses the left mouse button while the input is held"));
            // Each action gets its own button, its id (1 for left, 2 for right) and its own flag
            // field.
            Actions.Add(new MouseClickAction(this, MouseButtons.Right, ref rightButtonClicked, 2,
                "Right click", "Presses the right mouse button while the input is held"));
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sends the press or release of the mouse button at the pointer position.
        /// </summary>
        public void MouseClick(MouseButtons mouseButton, ButtonAction buttonAction)
        {
            NativeMethods.MouseFlags flags;

            // Only Right selects the right-button flags; every other button, including Middle,
            // falls through to the left-button flags.
            if (mouseButton == MouseButtons.Right)
            {
                flags = buttonAction == ButtonAction.Down ? NativeMethods.MouseFlags.RIGHTDOWN : NativeMethods.MouseFlags.RIGHTUP;
            }
            else
            {
                flags = buttonAction == ButtonAction.Down ? NativeMethods.MouseFlags.LEFTDOWN : NativeMethods.MouseFlags.LEFTUP;
            }
            // The input targets the pointer's current position with a wheel amount of 0.
            NativeMethods.DoMouseAction(flags, Cursor.Position, 0);
        }

        public override void Load(int id, byte[] configuration)
        {
            // With no stored bytes, the plug-in starts from the Standard defaults.
            if (configuration == null)
            {
                settings = new Settings(SettingsStandard.Standard);
            }
            else
            {
                // The cast throws InvalidCastException if the bytes hold some other type.
                settings = (Settings)SerializationUtillity.Deserialize(configuration, Assembly.GetExecutingAssembly());
            }
        }

        public override void Unload(ref byte[] configuration)
        {
            // Writes the current settings back through the ref parameter for the host to keep.
            configuration = SerializationUtillity.Serialize(settings);
        }

        #endregion
    }
}
