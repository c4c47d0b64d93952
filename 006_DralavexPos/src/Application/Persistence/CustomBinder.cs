/*
 * Resolves serialized type names against a list of registered assemblies. Assemblies come from
 * either constructor or later Add/AddRange calls, and BindToType scans them in registration order.
 */
using System.Runtime.Serialization;
using System;
using System.Reflection;
using System.Collections;

namespace Dralavex.Pos.Application.Persistence
{
    public class CustomBinder : SerializationBinder
    {
        /// <summary>
        /// Searched in insertion order, so if two registered assemblies define the same full type
        /// name, the earlier one wins.
        /// </summary>
        private ArrayList assemblies = new ArrayList();

        public CustomBinder(Assembly assembly)
        {
            assemblies.Add(assembly);
        }

        public CustomBinder(Assembly[] assemblies)
        {
            this.assemblies.AddRange(assemblies);
        }

        public void Add(Assembly assembly)
        {
            assemblies.Add(assembly);
        }

        public void AddRange(Assembly[] assemblies)
        {
            this.assemblies.AddRange(assemblies);
        }

        /// <summary>
        /// Matches on the full type name alone and never consults assemblyName. Calls GetTypes on
        /// every lookup and returns null when no registered assembly defines the name.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            for (int i = 0; i < assemblies.Count; i++)
            {
                Type[] assemblyTypes = ((Assembly)assemblies[i]).GetTypes();
                for (int j = 0; j < assemblyTypes.Length; j++)
                {
                    if (assemblyTypes[j].FullName == typeName)
                    {
                        return assemblyTypes[j];
                    }
                }
            }

            return null;
        }

    }
}
