/*
 * Wraps one raw byte array from the unit and reads fields out of it at fixed offsets, most of them
 * named by UnitPacketPosition. Get16 reads multi-byte values big-endian, and the chair and
 * backrest properties build on it, while instrument slots 1 to 5 are decoded from single code
 * bytes. The array is held by reference, so Set8 changes the same bytes that Bytes hands back.
 * SynchronizedQueue puts a synchronized Queue behind Enqueue, Dequeue and Count.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    public class SynchronizedQueue
    {
        Queue queue;

        public int Count { get { return queue.Count; } }

        public SynchronizedQueue()
        {
            // Queue.Synchronized returns a wrapper that locks around each single call. Dequeue on
            // an empty queue throws InvalidOperationException, and reading Count and then calling
            // Dequeue are two separate locked calls.
            queue = Queue.Synchronized(new Queue());
        }

        public void Enqueue(Object obj)
        {
            queue.Enqueue(obj);
        }

        public Object Dequeue()
        {
            return queue.Dequeue();
        }
    }

    public class Xo4UnitPacket
    {
        private byte[] packet;

        public Xo4UnitPacket(byte[] packet)
        { 
            this.packet = packet;
        }

        public byte[] Bytes
        {
            get { return packet; }
        }

        internal short ChairPosition
        {
            // Get16 yields 0 to 65535 and the cast to short reads the top bit as a sign, so bytes
            // 0xFF, 0xFE give 65534 and then -2.
            get { return (short)Get16(UnitPacketPosition.CHAIR); }
        }

        internal short BackrestPosition
        {
            get { return (short)Get16(UnitPacketPosition.BACKREST); }
        }

        internal bool InstrumentAtPositionIsSyringe(int position)
        {
            // A slot counts as a syringe only when its code byte is 0x07, and positions outside 1
            // to 5 return false. InstrumentAtPosition has no case for 7 and maps it to None.
            switch (position)
            {
                case 5:
                    return packet[(int)UnitPacketPosition.INSTRUMENT_5] == 0x07;
                case 4:
                    return packet[(int)UnitPacketPosition.INSTRUMENT_4] == 0x07;
                case 3:
                    return packet[(int)UnitPacketPosition.INSTRUMENT_3] == 0x07;
                case 2:
                    return packet[(int)UnitPacketPosition.INSTRUMENT_2] == 0x07;
                case 1:
                    return packet[(int)UnitPacketPosition.INSTRUMENT_1] == 0x07;
            }

            return false;
        }

        internal Dralavex.Pos.Unit.Interfaces.Instrument InstrumentAtPosition(int position)
        {
            byte b;
            switch (position)
            {
                case 5:
                    b = packet[(int)UnitPacketPosition.INSTRUMENT_5];
                    break;
                case 4:
                    b = packet[(int)UnitPacketPosition.INSTRUMENT_4];
                    break;
                case 3:
                    b = packet[(int)UnitPacketPosition.INSTRUMENT_3];
                    break;
                case 2:
                    b = packet[(int)UnitPacketPosition.INSTRUMENT_2];
                    break;
                case 1:
                    b = packet[(int)UnitPacketPosition.INSTRUMENT_1];
                    break;
                default:
                    b = 0;
                    break;
            }

            // Codes 1 and 2 both mean Torque. Any code not listed gives None, including the 0 used
            // for a position outside 1 to 5.
            switch (b)
            {
                case 0:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.None;
                case 1:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.Torque;
                case 2:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.Torque;
                case 3:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.ISD;
                case 4:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.Sonic;
                case 5:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.Piezo;
                case 6:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.RaytoSonic;
                case 9:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.SmallSyringe;
                case 10:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.MediumSyringe;
                default:
                    return Dralavex.Pos.Unit.Interfaces.Instrument.None;
            }
        }

        internal byte[] GetSerialNumber(ref byte[] serialNumberExtended)
        {
            byte[] serialNumberShort = new byte[4];
            // Bytes 149 to 152 are copied in reverse order: packet[149] lands at index 3 and
            // packet[152] at index 0, so index 1, checked below, comes from packet[151].
            for (int i = 0; i < serialNumberShort.Length; i++)
                serialNumberShort[3 - i] = packet[149 + i];

            // if byte 1 in the 4 byte serial number is zero use the extended serial number
            if (serialNumberShort[1] == 0)
            {
                // The ref argument is overwritten on both branches, with a fresh copy of bytes 136
                // to 139 in packet order or with null.
                serialNumberExtended = new byte[4];
                for (int i = 0; i < serialNumberExtended.Length; i++)
                    serialNumberExtended[i] = packet[136 + i];
            }
            else
            {
                serialNumberExtended = null;
            }

            return serialNumberShort;
        }

        internal int GetSoftwareVersion()
        {
            // Big-endian pair: bytes 0x01 and 0x2C give 300.
            return (packet[124] << 8) | packet[125];
        }

        internal byte Get8(UnitPacketPosition position)
        {
            return packet[(int)position];
        }

        internal void Set8(UnitPacketPosition position, byte value)
        {
            packet[(int)position] = value;
        }

        internal byte Get8(int position)
        {
            return packet[position];
        }

        internal int Get16(UnitPacketPosition position)
        {
            // High byte first, so 0x12, 0x34 gives 0x1234 = 4660. The position needs one more byte
            // after it in the array, or indexing throws IndexOutOfRangeException.
            return packet[(int)position] << 8 | packet[(int)position + 1];
        }

        internal int Get16(int position)
        {
            return packet[position] << 8 | packet[position + 1];
        }
    }
}
