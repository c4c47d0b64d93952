using System.Drawing;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class NextTreatmentStepPlugInAction : InternalActionBase
    {
        /// <summary>
        /// The identifier -22 must stay distinct from the other internal actions (-4, -23, -21).
        /// </summary>
        public NextTreatmentStepPlugInAction()
            : base(-22, "Next treatment step", "Next treatment step",
                   Image.FromStream(SkinLoader.Instance.GetStream("26-Move-one-cell-right.png")))
        {
            // No localized text exists for the treatment steps, so the step's own text stays; the
            // base image is replaced by a skin image and disposed, because the constructor body
            // runs after the base constructor.
            Image baseImage = Image;
            Name = "Next treatment step";
            Description = "Next treatment step";
            Image = SkinLoader.Instance.GetImage("26-Move-one-cell-right.png");
            baseImage.Dispose();
        }
    }
}
