/*
 * Lamp controller that keeps one LampCurrentValueSet per program step and returns the one for the
 * position's selected program. It can look up the matching LampProgram from the setup's program
 * controllers under the Lamp key. Select sends nothing, and the other operations throw
 * NotSupportedException from the base class.
 */
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    internal class LampController : InstrumentController
    {
        LampCurrentValueSet[] currentValueSets;

        public override CurrentValueSet[] CurrentValueSets
        {
            get
            {
                return currentValueSets;
            }
        }

        LampCurrentValueSet currentValueSet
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

        public LampController(PositionController positionController)
            : base(positionController, Instrument.Lamp)
        {
            // The array has one slot more than MAX_PROGRAM_TREATMENT_STEPS, so numbers 0 to that
            // constant are valid indexes. A larger SelectedProgramNumber throws
            // IndexOutOfRangeException when a set is read.
            currentValueSets = new LampCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (int i = 0; i < currentValueSets.Length; i++)
            {
                currentValueSets[i] = new LampCurrentValueSet();
            }
        }
        
        LampProgram GetProgram(int number)
        {
            // The cast throws InvalidCastException if the program stored under the Lamp key is not
            // a LampProgram.
            return (LampProgram)positionController.InstrumentSetup.ProgramControllers[instrumentType].Programs[number];
        }

        LampProgram CurrentProgram
        {
            get
            {
                return GetProgram(positionController.SelectedProgramNumber);
            }
        }

        public override void Select(int number)
        {
            return;
        }
    }
}
