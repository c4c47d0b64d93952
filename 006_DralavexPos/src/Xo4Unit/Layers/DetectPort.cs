/*
 * Finds the serial port a unit is on. Each port from QueryComPorts is opened at 115200 baud, 8N1,
 * no flow control, and sent an echo request up to three times. A port is accepted when a 157-byte
 * reply passes its CRC check and has 0x49 in data byte 2. The packet classes share the comm
 * layer's framing: 0xFA at byte 0, data from byte 1, a big-endian CRC over bytes 1 to Length - 4,
 * then 0xFE.
 */
using System;
using System.Threading;

using Dralavex.Utillities.SerialCommunication;

namespace Dralavex.Pos.Xo4Unit.Layers
{
	public static class DetectPort
	{

		public enum ReadWriteResult
		{
			Timeout, CrcError, Ack, Ok, Other
		}

		public enum ReadResult
		{
			Ok, CrcError, TimedOut
		}

		public abstract class Xo4Packet
		{
			public int Length { get; private set; }
			public byte[] Bytes { get; private set; }

			public Xo4Packet(int length)
			{
				Length = length;
				Bytes = new byte[length];
			}

			/// <summary>
			/// Copies data into Bytes from index 1, so data longer than Length - 1 throws
			/// IndexOutOfRangeException.
			/// </summary>
			public Xo4Packet(int length, byte[] data) : this(length)
			{
				for (int i = 0; i < data.Length; ++ i)
				{
					Bytes[1 + i] = data[i]; // skip over START_BYTE
				}
			}

			public byte GetDataByteAt(int index)
			{
				return Bytes[1 + index]; // skip over START_BYTE
			}

			private UInt16 ComputeCrc() {
				Crc16 crc16 = new Crc16() {
					ReflectCrc = false,
					Reflect = false,
				};
				crc16.Reset();
				// For 157 bytes this covers bytes 1 to 153, with the CRC at 154 and 155 and the
				// end byte at 156.
				return crc16.ComputeCrcUsingTable(Bytes, 1, Length - 4);
			}

			private void ComputeAndInsertCrc16()
			{
				UInt16 crc = ComputeCrc();
				Bytes[Length - 3] = (byte)((crc & 0xFF00) >> 8); // MSB
				Bytes[Length - 2] = (byte)(crc & 0x00FF); // LSB
			}

			/// <summary>
			/// Only the CRC is compared; the start and end bytes of a received packet are not
			/// checked.
			/// </summary>
			public bool CheckCrc()
			{
				ushort crc = ComputeCrc();
				return (Bytes[Length - 3] == (byte) ((crc & 0xFF00) >> 8)
						&& Bytes[Length - 2] == (byte) ((crc & 0x00FF)));
			}

			/// <summary>
			/// Frame bytes and CRC are rewritten on every send, so a shared packet such as the echo
			/// request can be sent again and again.
			/// </summary>
			public void WriteToStream(SerialStream stream)
			{
				Bytes[0] = 0xFA;
				Bytes[Length - 1] = 0xFE;
				ComputeAndInsertCrc16();
				stream.Write(Bytes, 0, Length);
			}

			private IAsyncResult pendingRead;

			/// <summary>
			/// A timeout does not cancel the pending read; the caller closes the stream and cancels
			/// reads with it. A retry waits on a read still pending, so no second read takes the
			/// answer from it.
			/// </summary>
			public ReadResult ReadFromStreamWithTimeout(SerialStream stream, int timeout)
			{
				if (pendingRead == null || pendingRead.IsCompleted)
				{
					pendingRead = stream.BeginRead(Bytes);
				}
				IAsyncResult ar = pendingRead;
				WaitHandle[] handles = { ar.AsyncWaitHandle };

				int result = WaitHandle.WaitAny(handles, timeout);
				if (result == WaitHandle.WaitTimeout)
				{
					return ReadResult.TimedOut;
				}

				if (!CheckCrc())
				{
					return ReadResult.CrcError;
				}

				return ReadResult.Ok;
			}
		}


		public class Xo4Packet6Bytes : Xo4Packet
		{
			public Xo4Packet6Bytes() : base(6) {}
			public Xo4Packet6Bytes(byte[] initData) : base(6, initData) {}
		}

		public class Xo4Packet7Bytes : Xo4Packet
		{
			public Xo4Packet7Bytes() : base(7) {}
			public Xo4Packet7Bytes(byte[] initData) : base(7, initData) {}
		}

		public class Xo4Packet157Bytes : Xo4Packet
		{
			public Xo4Packet157Bytes() : base(157) {}
			public Xo4Packet157Bytes(byte[] initData) : base(157, initData) {}
		}

		private static readonly int READ_TIMEOUT = 750;

		/// <summary>
		/// Data bytes 0x80, 0x05 and 0x09 go into Bytes 1 to 3, and the rest of the payload stays
		/// zero.
		/// </summary>
		private static Xo4Packet157Bytes EchoRequestPacket = new Xo4Packet157Bytes(new byte[] { 0x80, 0x05, 0x09 });

		#region Public Methods

		/// <summary>
		/// Returns the first port that answers correctly, or null. The finally block closes the
		/// stream even for the port returned, so the caller gets only the name. Three tries of 750
		/// ms give a silent port up to 2.25 seconds of read waits.
		/// </summary>
		public static string Scan()
		{
			SerialStream stream = null;

			string[] ports = QueryComPorts.Get();
			int i = 0;

			foreach (string port in ports)
			{
				Console.WriteLine("Auto detect: scanning port '{0}'", port);
				++ i;

				if (!Open(port, out stream))
				{
					Console.WriteLine("Auto detect: failed to open port '{0}'", port);
					continue;
				}

				try
				{
					Xo4Packet157Bytes responsePacket = new Xo4Packet157Bytes();
					if (SendAndReceive(stream, EchoRequestPacket, responsePacket, READ_TIMEOUT, 3)
						&& responsePacket.GetDataByteAt(2) == 0x49)
					{
						Console.WriteLine("Auto detect: detected unit connected to port " + port);
						return port;
					}

					Console.WriteLine("Auto detect: no or invalid response on port " + port);
					continue;
				}
				catch (Exception e)
				{
					Console.WriteLine("Auto detect: error communicating with port '{0}' ({1})", port, e.Message);
					continue;
				}
				finally
				{
					Close(stream);
				}
			}

			return null;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Tries up to three times. The \\.\ prefix is the Windows device path form, which ports
		/// above COM9 need.
		/// </summary>
		private static bool Open(string port, out SerialStream stream)
		{
			int tries = 3;
			stream = null;

			while (tries-- > 0)
			{
				try
				{
					stream = new SerialStream("\\\\.\\" + port);
					stream.SetPortSettings(115200, SerialStream.FlowControl.None, SerialStream.Parity.None, 8, SerialStream.StopBits.One);
					stream.Flush();
					return true;
				}
				catch (Exception e)
				{
					Close(stream);
					Console.WriteLine("Failed to open port '{0}': {1} {2}", port, e.GetType(), e.Message);
				}
			}

			return false;
		}

		private static void Close(SerialStream stream)
		{
			if (stream != null)
			{
				stream.CancelAll();
				stream.Close();
				stream.Dispose();
				stream = null;
			}
		}

		// caller must flush the port before calling
		private static void SendPacket(SerialStream stream, Xo4Packet packet)
		{
			packet.WriteToStream(stream);
		}

		// caller must flush the port before calling
		private static ReadResult ReadPacket(SerialStream stream, Xo4Packet packet, int timeout)
		{
			return packet.ReadFromStreamWithTimeout(stream, timeout);
		}

		/// <summary>
		/// Retries below zero throw ArgumentException, and zero returns false without sending.
		/// Otherwise the request is resent before each read wait, up to retries times.
		/// </summary>
		private static bool SendAndReceive(SerialStream stream, Xo4Packet requestPacket, Xo4Packet responsePacket, int timeout, int retries)
		{
			if (retries < 0)
			{
				throw new ArgumentException();
			}

			while (retries-- > 0)
			{
				SendPacket(stream, requestPacket);
				if (ReadPacket(stream, responsePacket, timeout) == ReadResult.Ok)
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}

}
