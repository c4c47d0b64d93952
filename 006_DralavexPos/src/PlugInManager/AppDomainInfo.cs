/*
 * Pairs an AppDomain with the collection of plug-ins loaded into it. Default is created on first
 * access, bound to the current AppDomain and reused afterwards. Instances from the public
 * constructor start with an empty collection and a null AppDomain until it is set.
 */
using System;

namespace Dralavex.Pos.PlugInManager
{
    public class AppDomainInfo
    {
        public AppDomainInfo()
        { }

        PlugInCollection loadedPlugIns = new PlugInCollection();
        public PlugInCollection LoadedPlugIns
        {
            get { return loadedPlugIns; }
        }

        private AppDomain appDomain;
        public AppDomain AppDomain
        {
            get { return appDomain; }
            set { appDomain = value; }
        }

        static AppDomainInfo _default = null;
        public static AppDomainInfo Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new AppDomainInfo();
                    _default.appDomain = System.AppDomain.CurrentDomain;
                    _default.loadedPlugIns = new PlugInCollection();
                }
                return _default;
            }
        }
    }
}
