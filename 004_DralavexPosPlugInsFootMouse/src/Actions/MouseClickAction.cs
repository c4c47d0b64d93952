/*
 * Maps one host action onto holding a single mouse button: Execute sends a button-down through the
 * plug-in's MouseClick, and Release sends the matching button-up. Two flags gate these calls, so
 * repeated Execute calls while the button is held send one press, and a Release with no prior
 * press sends nothing. The constructor picks the reference-name suffix and the embedded button
 * image from the button.
 */
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.PlugIns.FootMouse.Actions
{
	/// <summary>
	/// Mouse click action class.
	/// </summary>
	public class MouseClickAction : ActionBase
	{

		#region Members

		FootMousePlugIn footMousePlugin;
		MouseButtons mouseButton;
		
		/// <summary>
		/// Set and cleared together with buttonAlreadyClicked, so both are true from a sent press
		/// until its release.
		/// </summary>
		bool clickActionStarted; // Indicates if the click had been started
		bool buttonAlreadyClicked;

		#endregion

		#region Constructors

		public MouseClickAction(FootMousePlugIn footMousePlugin, MouseButtons mouseButton, ref bool buttonAlreadyClicked,
			int id, string name, string description)
			: base(id, name) 
		{
			string imageString = "";
			Description = description;
			ReferenceName = "Mouse click ";

			this.footMousePlugin = footMousePlugin;
			this.mouseButton = mouseButton;
			this.buttonAlreadyClicked = buttonAlreadyClicked;

			switch (mouseButton)
            {
				case MouseButtons.Left:
					ReferenceName += "LEFT";
					imageString = "Dralavex.Pos.PlugIns.FootMouse.Graphics.FootMouseButtonLeft.png";
					break;
				case MouseButtons.Right:
					ReferenceName += "RIGHT";
					imageString = "Dralavex.Pos.PlugIns.FootMouse.Graphics.FootMouseButtonRight.png";
					break;
				// Buttons other than Left and Right, such as Middle, get the DEFAULT suffix and
				// reuse the left-button image.
				default:
					ReferenceName += "DEFAULT";
					imageString = "Dralavex.Pos.PlugIns.FootMouse.Graphics.FootMouseButtonLeft.png";
					break;
			}

			// Loads the image from the resource embedded in this assembly under the name chosen
			// above.
			Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(imageString));
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Clicks the mouse button.
		/// </summary>
		public override void Execute()
		{
			if (clickActionStarted == false && buttonAlreadyClicked == false)
			{
				// Go to the down position if not starting already.
				clickActionStarted = true;
				buttonAlreadyClicked = true;
				footMousePlugin.MouseClick(mouseButton, ButtonAction.Down);
			}
		}

		/// <summary>
		/// Releases the mouse button.
		/// </summary>
		public override void Release()
		{
			if (clickActionStarted == true && buttonAlreadyClicked == true)
			{
				footMousePlugin.MouseClick(mouseButton, ButtonAction.Up);
				clickActionStarted = false;
				buttonAlreadyClicked = false;
			}
		}

		#endregion

	} 
}
