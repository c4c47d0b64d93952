/*
 * Defines how the unit connects and the persisted settings for that link. ConnectionSettings
 * starts from static defaults. Serialize and Deserialize round-trip it through BinaryFormatter
 * using its ISerializable key names, with a nested binder that resolves type names against the
 * executing assembly. On reading, the connection string and three timing values are required,
 * while type, address, port and the invalid sequence limit fall back to defaults when they cannot
 * be read.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Net;
#pragma warning disable 1591
namespace Dralavex.Pos.Xo4Unit
{
	/// <summary>
	/// Serial and Ethernet share underlying values with SerialPort and Tcp, so they compare equal
	/// to them.
	/// </summary>
	public enum ConnectionType
	{
		SerialPort,
		SerialPortFTDI,
		Tcp,
		TcpBinding,
		Serial = SerialPort,
		Ethernet = Tcp
	}

	/// <summary>
	/// Serializable class for persisting the communication layer settings
	/// </summary>
	[Serializable]
	public class ConnectionSettings : ISerializable
	{

		/// <summary>
		/// Not readonly, so assigning it changes the type used by later constructors and by the
		/// deserialization fallback.
		/// </summary>
		public static ConnectionType CONNECTION_TYPE_DEFAULT = ConnectionType.SerialPort;
		public static readonly string CONNECTION_STRING_DEFAULT = "AUTO";
		public static readonly int MS_BEFORE_COMM_LOSS_DEFAULT = 5500;
		public static readonly int MS_BETWEEN_PACKETS_DEFAULT = 20;
		public static readonly int KEEP_ALIVE_SKIP_DEFAULT = 20;
		public static readonly int MAX_INVALID_SEQ_NO_PACKETS_DEFAULT = 3;
		public static readonly byte[] IP_ADDRESS_DEFAULT = new byte[] { 10, 0, 50, 100 };
		public static readonly int IP_PORT_DEFAULT = 1234;

		public ConnectionType ConnectionType
		{
			get;
			set;
		}
		public string ConnectionString
		{
			get;
			set;
		}
		public IPAddress EthernetAddress
		{
			get;
			set;
		}
		public int EthernetPort
		{
			get;
			set;
		}
		public int MsBeforeCommLoss
		{
			get;
			set;
		}
		public int MsBetweenPackets
		{
			get;
			set;
		}
		public int KeepAliveSkipCount
		{
			get;
			set;
		}
		public int MaxInvalidSeqNoPacketsAllowed
		{
			get;
			set;
		}

		public static byte[] Serialize(ConnectionSettings settings)
		{
			// ToArray returns only the bytes written, not the stream's whole buffer.
			MemoryStream ms = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(ms, settings);
			return ms.ToArray();
		}
		public static ConnectionSettings Deserialize(byte[] data)
		{
			MemoryStream ms = new MemoryStream(data);
			BinaryFormatter bf = new BinaryFormatter();
			// The binder is set before Deserialize so type names in the data are resolved through
			// it.
			bf.Binder = new CustomBinder();

			return (ConnectionSettings)bf.Deserialize(ms);
		}

		sealed class CustomBinder : SerializationBinder
		{
			/// <summary>
			/// Matches only on the full type name and ignores the assembly name; returns null when
			/// no type in the executing assembly has that name.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type[] types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
				for (int i = 0; i < types.Length; i++)
				{
					if (types[i].FullName == typeName)
						return types[i];
				}
				return null;
			}
		}
		public ConnectionSettings()
		{
			this.ConnectionType = CONNECTION_TYPE_DEFAULT;
			this.MsBeforeCommLoss = MS_BEFORE_COMM_LOSS_DEFAULT;
			this.MsBetweenPackets = MS_BETWEEN_PACKETS_DEFAULT;
			this.MaxInvalidSeqNoPacketsAllowed = MAX_INVALID_SEQ_NO_PACKETS_DEFAULT;
			this.KeepAliveSkipCount = KEEP_ALIVE_SKIP_DEFAULT;
			this.ConnectionString = CONNECTION_STRING_DEFAULT;
			this.EthernetAddress = new IPAddress(IP_ADDRESS_DEFAULT);
			this.EthernetPort = IP_PORT_DEFAULT;
		}
		/// <summary>
		/// Serialization constructor
		/// </summary>
		public ConnectionSettings(SerializationInfo info, StreamingContext context)
		{
			// These four reads sit outside try blocks, so data missing any of them makes
			// deserialization throw.
			this.ConnectionString = info.GetString("connectionString");
			this.MsBeforeCommLoss = info.GetInt32("msBeforeCommLoss");
			this.KeepAliveSkipCount = info.GetInt32("keepAliveSkipCount");
			this.MsBetweenPackets = info.GetInt32("msBetweenPackets");

			// Each optional field is read in its own try, so one missing or unreadable value falls
			// back to its default without affecting the others.
			try
			{
				this.ConnectionType = (ConnectionType)info.GetValue("connectionType", typeof(ConnectionType));
			}
			catch (Exception)
			{
				this.ConnectionType = CONNECTION_TYPE_DEFAULT;
			}
			try
			{
				this.EthernetAddress = (IPAddress)info.GetValue("ethernetAddress", typeof(IPAddress));
			}
			catch (Exception)
			{
				this.EthernetAddress = new IPAddress(IP_ADDRESS_DEFAULT);
			}
			try
			{
				this.EthernetPort = info.GetInt32("ethernetPort");
			}
			catch (Exception)
			{
				this.EthernetPort = IP_PORT_DEFAULT;
			}
			try
			{
				this.MaxInvalidSeqNoPacketsAllowed = info.GetInt32("maxInvalidSeqNoPacketsAllowed");
			}
			catch (Exception)
			{
				this.MaxInvalidSeqNoPacketsAllowed = MAX_INVALID_SEQ_NO_PACKETS_DEFAULT;
			}
		}

		/// <summary>
		/// Key names here must match those read in the serialization constructor; renaming one
		/// makes stored data fall back to defaults or fail to load.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("connectionString", this.ConnectionString);
			info.AddValue("msBeforeCommLoss", this.MsBeforeCommLoss);
			info.AddValue("msBetweenPackets", this.MsBetweenPackets);
			info.AddValue("keepAliveSkipCount", this.KeepAliveSkipCount);
			info.AddValue("connectionType", this.ConnectionType);
			info.AddValue("ethernetAddress", this.EthernetAddress);
			info.AddValue("ethernetPort", this.EthernetPort);
			info.AddValue("maxInvalidSeqNoPacketsAllowed", this.MaxInvalidSeqNoPacketsAllowed);
		}

		/// <summary>
		/// Lists type and timing values only; connection string, address and port are left out.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(String.Format("Connection type:             {0}", this.ConnectionType.ToString()));
			sb.AppendLine(String.Format("ms between packets:          {0}", this.MsBetweenPackets));
			sb.AppendLine(String.Format("ms before comm loss:         {0}", this.MsBeforeCommLoss));
			sb.AppendLine(String.Format("keep alive skip count:       {0}", this.KeepAliveSkipCount));
			sb.AppendLine(String.Format("max invalid seq. no packets: {0}", this.MaxInvalidSeqNoPacketsAllowed));
			return sb.ToString();
		}
	}
}
#pragma warning disable 1591
