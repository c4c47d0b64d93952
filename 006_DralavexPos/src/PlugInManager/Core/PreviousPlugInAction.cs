using System.Drawing;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Application.Localization;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class PreviousPlugInAction : InternalActionBase
    {
        /// <summary>
        /// The base receives English fallback text and a stream-loaded image; the assignments below
        /// run after it and replace them.
        /// </summary>
        public PreviousPlugInAction() : base(-4, "Previous plug-in", "Previous plug-in", Image.FromStream(SkinLoader.Instance.GetStream("27-Move-one-cell-left.png")))
        {
            // Localized Name and Description override the English strings given to the base; the
            // base image is replaced and disposed.
            Image baseImage = Image;
            Name = Strings.STR_PREVIOUS_PLUG_IN_NAME;
            Description = Strings.STR_PREVIOUS_PLUG_IN_DESCRIPTION;
            Image = SkinLoader.Instance.GetImage("27-Move-one-cell-left.png");
            baseImage.Dispose();
        }
    }
}
