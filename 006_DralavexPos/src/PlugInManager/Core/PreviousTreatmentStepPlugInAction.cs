using System.Drawing;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class PreviousTreatmentStepPlugInAction : InternalActionBase
    {
        /// <summary>
        /// The identifier -23 must stay distinct from the other internal actions (-4, -22, -21).
        /// </summary>
        public PreviousTreatmentStepPlugInAction()
            : base(-23, "Previous treatment step", "Previous treatment step",
                   Image.FromStream(SkinLoader.Instance.GetStream("27-Move-one-cell-left.png")))
        {
            // No localized text exists for the treatment steps, so the step's own text stays; the
            // base image is replaced by a skin image and disposed, because the constructor body
            // runs after the base constructor.
            Image baseImage = Image;
            Name = "Previous treatment step";
            Description = "Previous treatment step";
            Image = SkinLoader.Instance.GetImage("27-Move-one-cell-left.png");
            baseImage.Dispose();
        }
    }
}
