/*
 * Static entry point that holds the plug-in loader, the unit, the GUI form and the system
 * controller for the whole process. StartPlugInLoader builds the loader, which scans for plug-ins
 * at once, and exposes a service whose two delegates read or replace the PlugInGraph of a
 * registered plug-in by id through PlugInRegistry. The loader's Unload reads SystemController from
 * here, so it must be set before single-instance plug-ins are unloaded.
 */
using System.Windows.Forms;

using Dralavex.Pos.Xo4Unit;

using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;

using Dralavex.Pos.PlugInManager.Core;

using Dralavex.Pos.Services.PlugInManager;

namespace Dralavex.Pos.PlugInManager
{
    public class PlugInManager
    {
        #region Fields

        static private Dralavex.Pos.Xo4Unit.Xo4Unit unit;
        static private Form mainForm;
        static private PlugInLoader plugInLoader;
        static private SystemController systemController;

        #endregion
        
        public PlugInManager()
        {
        }

        #region Methods

        static public void StartPlugInLoader( IPosServiceManager serviceManager )
        {
            // Calling this again replaces the loader and scans the plug-in folders anew.
            plugInLoader = new PlugInLoader();

            PlugInManagerService service = new PlugInManagerService();

            service.PlugInGraphRequestDelegate = new PlugInGraphRequestDelegate( GetPlugInGraphObject );
            service.PlugInGraphReplaceDelegate = new PlugInGraphReplaceDelegate( ReplacePlugInGraphObject );

            // The delegates are set before the service is exposed, so they are already in place
            // when the service becomes reachable.
            PosService posService = new PosService( "XO_CARE_PLUG_IN_MANAGER_SERVICE", service );

            serviceManager.Expose( posService );
        }

        static public Dralavex.Pos.Xo4Unit.Xo4Unit Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        static public PlugInLoader Loader
        {
            get { return plugInLoader; }
        }

        static public Form GuiThreadForm
        {
            get { return mainForm; }
            set { mainForm = value; }
        }

        static public SystemController SystemController
        {
            get { return systemController; }
            set { systemController = value; }
        }

        static public PlugInGraph GetPlugInGraphObject( int plugInId )
        {
            return PlugInRegistry.Instance.Get( plugInId ).Graph;
        }

        static public void ReplacePlugInGraphObject( int plugInId, PlugInGraph pig )
        {
            PlugInRegistry.Instance.Get( plugInId ).SetGraph( pig );
        }

        #endregion
    }
}
