using System;
using System.Collections;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.Application
{
    /// <summary>
    /// Holds the services exposed to the unit and the plug-ins by name. Exposing a name again
    /// replaces the earlier service; an unknown name gives null.
    /// </summary>
    public class ServiceManager : MarshalByRefObject, IPosServiceManager
    {
        private Hashtable services = new Hashtable();

        public bool Exists(string name)
        {
            return services.ContainsKey(name);
        }

        public PosService Get(string name)
        {
            return (PosService)services[name];
        }

        public void Expose(PosService service)
        {
            lock (services.SyncRoot)
            {
                services[service.Name] = service;
            }
        }

        public void Remove(string name)
        {
            lock (services.SyncRoot)
            {
                services.Remove(name);
            }
        }

        public override object InitializeLifetimeService()
        {
            // returning null indicates that objects of this type shall 
            // live forever
            return null;
        }
    }
}
