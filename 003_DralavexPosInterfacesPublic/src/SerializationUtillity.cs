/*
 * Converts objects to and from byte arrays with BinaryFormatter and restricts which types may be
 * read back. Deserialize installs a CustomBinder that first resolves a type name against the given
 * assemblies. Any other type is admitted only if it is a string, DateTime, List, array or value
 * type that passes the same test; otherwise the read ends with a SerializationException. Serialize
 * has no restriction, and a null input gives null in both directions.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dralavex.Pos.Interfaces.Public
{
	public class SerializationUtillity 
	{
        public class CustomBinder : SerializationBinder 
        {
            private ArrayList assemblies = new ArrayList();

            public CustomBinder( Assembly[] assemblies ) 
            {
                this.assemblies.AddRange( assemblies );
            }
        
            /// <summary>
            /// Matches on full type name alone and ignores assemblyName, so the first listed
            /// assembly that defines the name wins, in array order.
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

                // Other types only where they hold plain values, as a Point does; none that
                // runs its own code when it is read back.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;

                throw new SerializationException(String.Format("The type '{0}' may not be deserialized here.", typeName));
            }

            /// <summary>
            /// Trace: int[] checks int, a value type, and is allowed. List&lt;string&gt; checks
            /// string, then the List&lt;&gt; definition, and is allowed.
            /// Dictionary&lt;string,int&gt; passes its arguments but then reaches the last test,
            /// where it is neither from a listed assembly nor a value type, so it is refused.
            /// </summary>
            private bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    if (type.GetGenericTypeDefinition() == typeof(List<>))
                        return true;
                }

                // Any type from a listed assembly is admitted, whatever it is; the other tests
                // only apply to outside types.
                return assemblies.Contains(type.Assembly) || type == typeof(string) || type == typeof(DateTime)
                    || (type.IsValueType && !typeof(ISerializable).IsAssignableFrom(type));
            }
        }

        public static object Deserialize(byte[] bytes, Assembly assembly)
        {
            return Deserialize(bytes, new Assembly[]{assembly});
        }

		/// <summary>
		/// Each listed assembly is searched in order by the binder, so when two of them define the
		/// same full name, put the wanted one first.
		/// </summary>
		public static object Deserialize(byte[] bytes, Assembly[] assemblies) 
		{
			if (bytes == null) 
				return null;

            try 
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Binder = new CustomBinder(assemblies);
                MemoryStream stream = new MemoryStream(bytes);

                return serializer.Deserialize(stream);
            }
            catch(Exception ex)
            {
                throw ex;
            }

		}

        /// <summary>Reads back only the calling assembly's types and plain values.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Deserialize(byte[] bytes)
        {
            if (bytes == null) 
                return null;

            try 
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Binder = new CustomBinder(new Assembly[]{Assembly.GetCallingAssembly()});
                MemoryStream stream = new MemoryStream(bytes);

                return serializer.Deserialize(stream);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public static byte[] Serialize(object obj) 
		{
            try 
            {
                if (obj == null) 
                    return null;

                BinaryFormatter serializer = new BinaryFormatter();
                MemoryStream stream = new MemoryStream();

                serializer.Serialize(stream, obj);
                // ToArray copies only the bytes written, not the stream's whole buffer.
                return stream.ToArray();
            }
            catch(Exception ex)
            {
                throw ex;
            }
		}
	}
}
