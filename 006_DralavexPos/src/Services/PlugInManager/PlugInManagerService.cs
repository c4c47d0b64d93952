/*
 * Relays plug-in graph requests to two delegates that the host assigns through the properties.
 * GetPlugInGraphObject asks the request delegate for a plug-in id's PlugInGraph, and
 * ReplacePlugInGraphObject hands a new graph to the replace delegate. Each delegate is checked
 * separately, so one can be registered without the other. As a MarshalByRefObject with a null
 * lifetime lease, it stays reachable from other application domains.
 */
using System;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Services.PlugInManager.Interface;
using System.Windows.Forms;

namespace Dralavex.Pos.Services.PlugInManager
{
    public class PlugInManagerService : MarshalByRefObject, IPlugInManagerService
    {
        #region Constructors
            public PlugInManagerService()
            {
            }
        #endregion
        private PlugInGraphRequestDelegate plugInGraphRequestDelegate;
        private PlugInGraphReplaceDelegate plugInGraphReplaceDelegate;


        public PlugInGraphRequestDelegate PlugInGraphRequestDelegate
        {
            set
            {
                plugInGraphRequestDelegate = value;
            }
            get
            {
                return plugInGraphRequestDelegate;
            }
        }

        public PlugInGraphReplaceDelegate PlugInGraphReplaceDelegate
        {
            set
            {
                plugInGraphReplaceDelegate = value;
            }
            get
            {
                return plugInGraphReplaceDelegate;
            }
        }

        public void ReplacePlugInGraphObject(int plugInId, PlugInGraph pig)
        {
            if (plugInGraphReplaceDelegate != null)
            {
                plugInGraphReplaceDelegate(plugInId, pig);
            }
            else
            {
                // Without a delegate, the call is only reported in a message box; no exception
                // reaches the caller.
                MessageBox.Show("PlugInManager service: No delegate registered");
            }
        }

        public PlugInGraph GetPlugInGraphObject(int plugInId)
        {
            if (plugInGraphRequestDelegate != null)
            {
                return plugInGraphRequestDelegate(plugInId);
            }
            else
            {
                // Callers must handle null, which is returned whenever no request delegate is
                // registered.
                MessageBox.Show("PlugInManager service: No delegate registered");
                return null;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
