/*
 * Camera instrument controller that keeps one CameraCurrentValueSet per program step and returns
 * the one for the position's SelectedProgramNumber. Select sends nothing to the unit, and every
 * speed, spray and switch operation falls through to the base class and throws
 * NotSupportedException.
 */
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    internal class CameraController : InstrumentController
    {
        CameraCurrentValueSet[] currentValueSets;

        public override CurrentValueSet[] CurrentValueSets
        {
            get
            {
                return currentValueSets;
            }
        }

        CameraCurrentValueSet currentValueSet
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

        public CameraController(PositionController positionController)
            : base(positionController, Instrument.Camera)
        {
            // The array has MAX_PROGRAM_TREATMENT_STEPS + 1 slots, so each program number from 0
            // through that constant has a set. Every slot is filled below, so the getters never
            // return null.
            currentValueSets = new CameraCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (int i = 0; i < currentValueSets.Length; i++)
            {
                currentValueSets[i] = new CameraCurrentValueSet();
            }
        }

        public override void Select(int number)
        {
            return;
        }
    }
}
