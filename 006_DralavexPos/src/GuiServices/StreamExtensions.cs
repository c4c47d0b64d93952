using System;
using System.IO;
using System.Text;

namespace Dralavex.Pos.GuiServices
{
	/// <summary>
	/// Field helpers for the exported plug-in data file: 32-bit values are little-endian, strings
	/// and binary blocks are a 32-bit length followed by the bytes (strings in UTF-8).
	/// </summary>
	public static class StreamExtensions
	{
		public static void Write32Bit(this Stream stream, int value)
		{
			stream.Write(BitConverter.GetBytes(value), 0, 4);
		}

		public static void WriteBinaryBlock(this Stream stream, byte[] data)
		{
			stream.Write32Bit(data.Length);
			stream.Write(data, 0, data.Length);
		}

		public static void WriteEmptyBinaryBlock(this Stream stream)
		{
			stream.Write32Bit(0);
		}

		public static void WriteString(this Stream stream, string value)
		{
			stream.WriteBinaryBlock(Encoding.UTF8.GetBytes(value));
		}

		public static uint ReadU32(this Stream stream)
		{
			return BitConverter.ToUInt32(ReadBytes(stream, 4), 0);
		}

		public static byte[] ReadBinaryBlock(this Stream stream)
		{
			return ReadBytes(stream, (int)stream.ReadU32());
		}

		public static string ReadString(this Stream stream)
		{
			return Encoding.UTF8.GetString(stream.ReadBinaryBlock());
		}

		private static byte[] ReadBytes(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int offset = 0;
			while (offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
				{
					throw new EndOfStreamException();
				}
				offset += read;
			}
			return buffer;
		}
	}
}
