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
                   Image.FromStream(SkinLoader.Instance.GetStream("27-Move-one-cell-left.png")))
        {
            // The base values are replaced by localized text and a skin image, because the
            // constructor body runs after the base constructor.
            Name = Strings.STR_PREVIOUS_PLUG_IN_NAME;
            Description = Strings.STR_PREVIOUS_PLUG_IN_DESCRIPTION;
            Image = SkinLoader.Instance.GetImage("27-Move-one-cell-left.png");
        }
    }
}
