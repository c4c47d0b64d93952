using System;
using System.Drawing;
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// An instrument program: the settings the unit stores under a program number, and the
    /// defaults it seeds a position's current value set with. Programs are copied with
    /// BinaryFormatter, so every field must be serializable.
    /// </summary>
    [Serializable]
    public abstract class InstrumentProgramBase
    {
        public string Name { get; set; }

        public string LongName { get; set; }

        /// <summary>Name shown on the unit (up to 8 characters).</summary>
        public string UnitName { get; set; }

        public Image Image { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Copies the program defaults into a value set of the program's own instrument type.
        /// </summary>
        public abstract void Initialize(CurrentValueSet currentValueSet);

        /// <summary>
        /// Writes the program data into an outgoing program packet from offset on, at the field
        /// positions of DataPosition (16 bits each, high byte first).
        /// </summary>
        public abstract void Encode(CurrentValueSet currentValueSet, ref byte[] buffer, int offset);

        protected static void Write(byte[] buffer, int offset, DataPosition position, int value)
        {
            buffer[offset + (int)position] = (byte)((value >> 8) & 0xFF);
            buffer[offset + (int)position + 1] = (byte)(value & 0xFF);
        }
    }
}
