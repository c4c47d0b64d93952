using System;
using System.IO;
using System.Collections;
using System.Reflection;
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

        public static object Deserialize(byte[] bytes, Assembly assembly)
        {
            return Deserialize(bytes, new Assembly[]{assembly});
        }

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

        public static object Deserialize(byte[] bytes)
        {
            if (bytes == null) 
                return null;

            try 
            {
                BinaryFormatter serializer = new BinaryFormatter();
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
                return stream.GetBuffer();
            }
            catch(Exception ex)
            {
                throw ex;
            }
		}
	}
}
