/*
 * Presents a loaded plug-in as an action named after it and showing its image, and keeps both in
 * step with the plug-in. The constructor subscribes to the plug-in's ImageChanged and NameChanged
 * events, and the handlers copy the new name, or a clone of the new image, into this action.
 */
using System;
using System.Drawing;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.PlugInManager.Core
{
    public class ShortCutAction : InternalActionBase
    {
        #region Fields

        private Image image;
        private PlugInController plugInController;

        #endregion

        /// <summary>
        /// While subscribed, the plug-in's events hold a reference to this action, keeping it
        /// reachable as long as the plug-in is.
        /// </summary>
        public ShortCutAction( PlugInController plugInController )
            : base( -5, plugInController.PlugIn.Name, plugInController.PlugIn.Name, plugInController.PlugIn.Image )
        {
            this.plugInController = plugInController;

            // Through the override this first stores the plug-in's own image object; the lines
            // below replace it with a clone, or with null when the plug-in has none.
            this.Image = plugInController.PlugIn.Image;

            plugInController.PlugIn.ImageChanged += new EventHandler( PlugIn_ImageChanged );
            plugInController.PlugIn.NameChanged += new EventHandler( PlugIn_NameChanged );

            if ( plugInController.PlugIn.Image != null )
            {
                image = plugInController.PlugIn.Image.Clone() as Image;
            }
            else
            {
                image = null;
            }
        }

        #region Methods & Properties

        public PlugInController PlugInController
        {
            get { return plugInController; }
        }

        public override Image Image
        {
            get { return image; }
            set { image = value; }
        }

        #endregion

        #region Events

        private void PlugIn_ImageChanged( object sender, EventArgs e )
        {
            if ( plugInController.PlugIn.Image != null )
            {
                image = plugInController.PlugIn.Image.Clone() as Image;
            }
            else
            {
                image = null;
            }
        }

        private void PlugIn_NameChanged( object sender, EventArgs e )
        {
            this.Name = plugInController.PlugIn.Name;
        }

        #endregion
    }
}
