/*
 * Placeholder controller for a position with no instrument. It keeps a NoInstrumentCurrentValueSet
 * per program step so that CurrentValueSet is defined, sends nothing on Select, and throws
 * NotSupportedException from the base class for every other operation.
 */
using Dralavex.Pos.Services.PlugInManager.Interface;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    internal class NoInstrumentController : InstrumentController
    {
        NoInstrumentCurrentValueSet[] currentValueSets;

        public override CurrentValueSet[] CurrentValueSets
        {
            get
            {
                return currentValueSets;
            }
        }

        CurrentValueSet currentValueSet
        {
            get
            {
                return currentValueSets[positionController.SelectedProgramNumber];
            }
        }

        public override CurrentValueSet CurrentValueSet
        {
            get
            {
                return currentValueSet;
            }
        }

        public NoInstrumentController(PositionController positionController)
            : base(positionController, Instrument.NoInstrument)
        {
            // Sized like the other controllers at MAX_PROGRAM_TREATMENT_STEPS + 1, so the same
            // SelectedProgramNumber range works here without going out of bounds.
            currentValueSets = new NoInstrumentCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (int i = 0; i < currentValueSets.Length; i++)
            {
                currentValueSets[i] = new NoInstrumentCurrentValueSet();
            }
        }

        public override void Select(int number)
        {
            return;
        }
    }
}
