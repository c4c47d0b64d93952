/*
 * Immutable request carrying an instrument and a program number; the comm layer sends it as a
 * program packet with no encoded program data after the number.
 */
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
	public class ClearProgramRequest
	{
		private Instrument instrument;
		private int programNumber;

		public Instrument Instrument
		{
			get { return instrument; }
		}

		public int ProgramNumber
		{
			get { return programNumber; }
		}

		public ClearProgramRequest(Instrument instrument, int programNumber)
		{
			this.instrument = instrument;
			this.programNumber = programNumber;
		}
	}

}
