/*
 * Computes a CRC-16 with polynomial 0x1021 and start value 0xFFFF, either bit by bit through the
 * Simple methods or through a 256-entry table built on the first ComputeCrcUsingTable call. The
 * Simple path feeds a block from its last byte back to its first and XORs the result with 0xFFFF.
 * The table path feeds bytes in order and returns the register with no final XOR. With Reflect and
 * ReflectCrc both false, as the comm layer sets them, the table path gives the common
 * CRC-16/CCITT-FALSE value.
 */
using System;

namespace Dralavex.Pos.Xo4Unit.Layers
{

	public class Crc16 {
		private static readonly ushort polynomial = 0x1021;
		private static readonly ushort CrcXorOutput = 0xFFFF;
		private static readonly ushort ResetValue = 0xFFFF;

		/// <summary>
		/// Entries depend on Reflect at the moment the table is built, and it is built only once,
		/// so Reflect must be set before the first table computation.
		/// </summary>
		private ushort[] table = new ushort[256];

		public bool Reflect { get; set; } = true;
		public bool ReflectCrc { get; set; } = true;

		public ushort Crc {
			get {
				if (ReflectCrc)
					return (ushort) (CrcXorOutput ^ ReverseBits(this.crc));
				return (ushort)(CrcXorOutput ^ this.crc);
			}
		}

		private bool tableReady = false;
		private ushort crc = ResetValue;

		public void Reset()
		{
			this.crc = ResetValue;
		}

		private ushort ReverseBits(ushort x) {
			ushort y = 0x0000;

			for (int i = 15; i >= 0; i--) {
				y |= (ushort)((x & 1) << i);
				x >>= 1;
			}

			return y;
		}

		private byte ReverseBits(byte b)
		{
			byte c = 0;

			for (int i = 7; i >= 0; i--)
			{
				c |= (byte)((b & 1) << i);
				b >>= 1;
			}

			return c;
		}

		public void SimpleNextByte(byte b) {
			if (Reflect)
			{
				b = ReverseBits(b);
			}

			crc ^= (ushort)(b << 8);

			for (int i = 0; i < 8; i++)
			{
				if ((crc & 0x8000) != 0)
				{
					crc = (ushort)((crc << 1) ^ polynomial);
				}
				else
				{
					crc <<= 1;
				}
			}
		}

		/// <summary>
		/// Restarts from 0xFFFF, so earlier SimpleNextByte calls are discarded.
		/// </summary>
		public ushort SimpleComputeBlock(byte[] data, int offset, int length)
		{
			crc = ResetValue;

			for (int i = offset + length - 1; i >= offset; i--)
			{
				SimpleNextByte(data[i]);
			}

			return SimpleGetCrc();
		}

		public ushort SimpleComputeBlock(byte[] data, int length)
		{
			crc = ResetValue;

			for (int i = length - 1; i >= 0; i--)
			{
				SimpleNextByte(data[i]);
			}

			return SimpleGetCrc();
		}

		public ushort SimpleGetCrc()
		{
			return ReflectCrc ? (ushort) (CrcXorOutput ^ ReverseBits(crc)) : (ushort)(CrcXorOutput ^ crc);
		}

		public ushort CreateTableEntry(int index)
		{
			ushort tableEntry;
			ushort indexByte = (ushort)index;

			if (Reflect)
			{
				indexByte = ReverseBits((byte)indexByte);
			}

			tableEntry = (ushort)(indexByte << 8);

			for (int i = 0; i < 8; i++)
			{
				if ((tableEntry & 0x8000) != 0)
				{
					tableEntry = (ushort)((tableEntry << 1) ^ polynomial);
				}
				else
				{
					tableEntry <<= 1;
				}
			}

			if (Reflect)
			{
				tableEntry = ReverseBits(tableEntry);
			}

			return tableEntry;
		}

		private void CreateTable()
		{
			for (int i = 0; i < 256; i++)
			{
				table[i] = CreateTableEntry(i);
			}
			Console.WriteLine();

		}

		/// <summary>
		/// Resets the register itself, so a prior Reset call is not needed. ReflectCrc picks the
		/// loop: the reflected form shifts right and the other shifts left.
		/// </summary>
		public ushort ComputeCrcUsingTable(byte[] data, int offset, int length)
		{
			crc = ResetValue;

			if (!tableReady)
			{
				CreateTable();
				tableReady = true;
			}

			if (ReflectCrc)
			{
				for (int i = offset; i < (offset + length); i++)
				{
					crc = (ushort)(table[((crc ^ data[i]) & 0xFF)] ^ (crc >> 8));
				}
			}
			else
			{
				for (int i = offset; i < (offset + length); i++)
				{
					crc = (ushort)(table[(((crc >> 8) ^ data[i]) & 0xFF)] ^ (crc << 8));
				}
			}

			return crc;
		}

		public ushort ComputeCrcUsingTable(byte[] data, int length)
		{
			crc = ResetValue;

			if (!tableReady)
			{
				CreateTable();
				tableReady = true;
			}

			if (ReflectCrc)
			{
				for (int i = 0; i < (length); i++)
				{
					crc = (ushort)(table[((crc ^ data[i]) & 0xFF)] ^ (crc >> 8));
				}
			}
			else
			{
				for (int i = 0; i < (length); i++)
				{
					crc = (ushort)(table[(((crc >> 8) ^ data[i]) & 0xFF)] ^ (crc << 8));
				}
			}

			return crc;
		}
	}

}
