/*
 * Carries, without checks and without change, the instrument, program number, program, current
 * value set and expected CRC given to the constructor. Each value is exposed read-only.
 */
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    public class ProgramRequest
    {
        Instrument instrument;
        public Instrument Instrument { get { return instrument; } }
        int programNumber;
        public int ProgramNumber { get { return programNumber; } }
        InstrumentProgramBase program;
        public InstrumentProgramBase Program { get { return program; } }

        CurrentValueSet currentValueSet;
        public CurrentValueSet CurrentValueSet { get { return currentValueSet; } }

        ushort expectedCrc;
        public ushort ExpectedCrc { get { return expectedCrc; } }

        /// <summary>
        /// Arguments are stored exactly as given, so a null passed in comes back out of the
        /// matching getter.
        /// </summary>
        public ProgramRequest(Instrument instrument, int programNumber, InstrumentProgramBase program, CurrentValueSet currentValueSet, ushort expectedCrc)
        {
            this.instrument = instrument;
            this.expectedCrc = expectedCrc;
            this.programNumber = programNumber;
            this.currentValueSet = currentValueSet;
            this.program = program;
        }
    }
}
