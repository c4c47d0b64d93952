/*
 * Builds an internal plug-in action with id -21, passing English text and a skin image to the
 * base; its body then overwrites Name and Description after the base constructor runs.
 */
using System.Drawing;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class DeactivateTreatmentStepPlugInAction : InternalActionBase
    {
        /// <summary>
        /// The image is the same left-arrow skin file that the previous-step actions load.
        /// </summary>
        public DeactivateTreatmentStepPlugInAction()
            : base(-21, "Deactivate treatment step", "Deactivate treatment step",
                   Image.FromStream(SkinLoader.Instance.GetStream("27-Move-one-cell-left.png")))
        {
            Name = "Denne tekst skal ændres!";
            Description = "Denne tekst skal ændres";
        }
    }
}
