/*
 * Defines three built-in actions, activate, deactivate and next plug-in, each built on
 * InternalActionBase with its own negative id and a skin image. Each constructor first hands the
 * base an English name and an image read from a skin stream, then replaces the name and
 * description with localized strings and the image with the one SkinLoader returns for the same
 * file.
 */
using System.Drawing;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Application.Localization;

namespace Dralavex.Pos.PlugInManager.Core
{
    #region ActivateAction

    public class ActivateAction : InternalActionBase
    {
        #region Fields
        #endregion

        /// <summary>
        /// The base call runs before the body, so SkinLoader must already be able to supply the
        /// stream; the values set below overwrite those given to the base.
        /// </summary>
        public ActivateAction()
            : base( -2,  
          "Activate", "Activate", Image.FromStream( SkinLoader.Instance.GetStream( "25-Activate-cell.png" ) ) )
        {
            this.Name = Strings.STR_ACTION_ACTIVATE_NAME;
            this.Description = Strings.STR_ACTION_ACTIVATE_DESCRIPTION;
            this.Image = SkinLoader.Instance.GetImage( "25-Activate-cell.png" );
        }
    }

    #endregion

    #region DeactivateAction

    public class DeactivateAction : InternalActionBase
    {
        #region Fields
        #endregion

        public DeactivateAction()
            : base( -1, "Deactivate", "Deactivate", Image.FromStream( SkinLoader.Instance.GetStream( "24-Deactivate-cell.png" ) ) )
        {
            this.Name = Strings.STR_ACTION_DEACTIVATE_NAME;
            this.Description = Strings.STR_ACTION_DEACTIVATE_DESCRIPTION;
            this.Image = SkinLoader.Instance.GetImage( "24-Deactivate-cell.png" );
        }
    }

    #endregion

    #region NextPlugInAction

    public class NextPlugInAction : InternalActionBase
    {
        #region Fields
        #endregion

        public NextPlugInAction()
            : base( -3, "Next plug-in", "Next plug-in", Image.FromStream( SkinLoader.Instance.GetStream( "26-Move-one-cell-right.png" ) ) )
        {
            this.Name = Strings.STR_NEXT_PLUG_IN_NAME;
            this.Description = Strings.STR_NEXT_PLUG_IN_DESCRIPTION;
            this.Image = SkinLoader.Instance.GetImage( "26-Move-one-cell-right.png" );
        }
    }

    #endregion
}
