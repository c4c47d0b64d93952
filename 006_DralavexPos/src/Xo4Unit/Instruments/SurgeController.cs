/*
 * Holds one value set per program step for the surge instrument, but sends nothing to the chair
 * when a step is selected.
 */
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    class SurgeController : InstrumentController
    {
        public override CurrentValueSet[] CurrentValueSets => currentValueSets;
        private SurgeCurrentValueSet[] currentValueSets;

        SurgeCurrentValueSet currentValueSet => currentValueSets[positionController.SelectedProgramNumber];
        public override CurrentValueSet CurrentValueSet => currentValueSet;

        public SurgeController(PositionController positionController)
            : base(positionController, Instrument.Surge)
        {
            // Slots run from 0 to MAX_PROGRAM_TREATMENT_STEPS, so the lookup by
            // SelectedProgramNumber finds a slot for every step number up to that constant.
            currentValueSets = new SurgeCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (var i = 0; i < currentValueSets.Length; i++) currentValueSets[i] = new SurgeCurrentValueSet();
        }

        public override void Select(int number) { }
    }
}
