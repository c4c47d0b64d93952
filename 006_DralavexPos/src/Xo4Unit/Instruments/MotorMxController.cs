/*
 * Controller for the MotorMx instrument at one position. Like the motor controller, it keeps a
 * value set per program step and turns speed, spray and chip blow actions into stored values, unit
 * calls and a change event, in that order. In place of auto stop it has a mode, whose Forward and
 * Reverse values switch the unit's auto forward and auto reverse on Select. SwitchAutoStop,
 * SwitchAutoForward, SwitchAutoReverse, CycleSprayLevel, water flow and torque are not overridden
 * and throw NotSupportedException.
 */
using System;
using System.Linq;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    public class MotorMxController : InstrumentController
    {
        MotorMxCurrentValueSet[] currentValueSets;

        public override CurrentValueSet[] CurrentValueSets
        {
            get
            {
                return currentValueSets;
            }
        }

        /// <summary>
        /// This is looked up from SelectedProgramNumber on each access, so writes made after a step
        /// change land in that step's set.
        /// </summary>
        MotorMxCurrentValueSet currentValueSet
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

        public MotorMxController(PositionController positionController)
            : base(positionController, Instrument.MotorMx)
        {
            // There are MAX_PROGRAM_TREATMENT_STEPS + 1 slots, each filled, so every program
            // number from 0 to that constant has its own non-null set.
            currentValueSets = new MotorMxCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (int i = 0; i < currentValueSets.Length; i++)
            {
                currentValueSets[i] = new MotorMxCurrentValueSet();
            }
        }

        MotorMxProgram GetProgram(int number)
        {
            // Looks up programs under the MotorMx key and casts them. Another program type stored
            // there throws InvalidCastException.
            return (MotorMxProgram)positionController.InstrumentSetup.ProgramControllers[instrumentType].Programs[number];
        }

        MotorMxProgram CurrentProgram
        {
            get
            {
                return GetProgram(positionController.SelectedProgramNumber);
            }
        }

        /// <summary>
        /// Replays the current step's stored state: auto forward and reverse from the mode, then
        /// speed, then spray and chip blow.
        /// </summary>
        public override void Select(int number)
        {
            // Both flags are derived from the one mode, so at most one of auto forward and auto
            // reverse is sent as true. Any other mode sends both as false.
            positionController.InstrumentSetup.Unit.SetAutoForward(currentValueSet.CurrentMode == MotorMxMode.Forward);
            positionController.InstrumentSetup.Unit.SetAutoReverse(currentValueSet.CurrentMode == MotorMxMode.Reverse);

            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            // The selection is sent once here, and the switch below then sends the final spray
            // value.
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);

            // Off and Wash force chip blow off at the unit while keeping the stored status.
            // Percentage selections send themselves, and any other selection sends the stored
            // level.
            switch (currentValueSet.CurrentSpraySelect)
            {
                case SprayLevel.Off:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, SprayLevel.Off);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, false);
                    break;
                case SprayLevel.Wash:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, SprayLevel.Wash);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, false);
                    break;
                case SprayLevel.Spray25:
                case SprayLevel.Spray55:
                case SprayLevel.Spray75:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus);
                    break;
                default:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus);
                    break;
            }
        }

        public override SpeedLevel IncreaseSpeed()
        {
            MotorMxProgram program = CurrentProgram;
            // The error sound marks a step past High, after which the speed still wraps round to
            // Low and is sent.
            if (currentValueSet.CurrentSpeedLevel == SpeedLevel.High)
            {
                Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER);
            }
            currentValueSet.CurrentSpeedLevel = currentValueSet.CurrentSpeedLevel == SpeedLevel.Low ? SpeedLevel.Medium : currentValueSet.CurrentSpeedLevel == SpeedLevel.Medium ? SpeedLevel.High : SpeedLevel.Low;

            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpeedLevel;
        }

        public override SpeedLevel DecreaseSpeed()
        {
            MotorMxProgram program = CurrentProgram;
            // From Low the sound plays and the speed wraps to High. Otherwise it drops one step.
            if (currentValueSet.CurrentSpeedLevel == SpeedLevel.Low)
            {
                Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER);
            }
            currentValueSet.CurrentSpeedLevel = currentValueSet.CurrentSpeedLevel == SpeedLevel.High ? SpeedLevel.Medium : currentValueSet.CurrentSpeedLevel == SpeedLevel.Medium ? SpeedLevel.Low : SpeedLevel.High;

            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpeedLevel;
        }

        public override SprayLevel IncreaseSpray()
        {
            MotorMxProgram program = CurrentProgram;
            // The sound comes first, even when the selection below blocks any change.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.High)
            {
                Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER);
            }

            // Off or Wash blocks any level change: nothing is stored, sent or raised, and the
            // current level is returned.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.Off || currentValueSet.CurrentSpraySelect == SprayLevel.Wash)
            {
                return currentValueSet.CurrentSprayLevel;
            }

            // Low goes to Medium, Medium goes to High, and High wraps back to Low.
            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.Low ? SprayLevel.Medium : currentValueSet.CurrentSprayLevel == SprayLevel.Medium ? SprayLevel.High : SprayLevel.Low;

            switch (currentValueSet.CurrentSpraySelect)
            {
                case SprayLevel.Spray25:
                case SprayLevel.Spray55:
                case SprayLevel.Spray75:
                    // Low, Medium and High map in order onto the percentage selections starting at
                    // Spray25. The selection is stored, so Select sends it again.
                    currentValueSet.CurrentSpraySelect = (SprayLevel)((int)SprayLevel.Spray25 + ((int)currentValueSet.CurrentSprayLevel - 1));
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
                    break;
                // A plain level selection keeps its value, and only the new level is sent to the
                // unit.
                default:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
                    break;
            }
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        public override SprayLevel DecreaseSpray()
        {
            MotorMxProgram program = CurrentProgram;
            // The sound plays at Low, then the level wraps to High below.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.Low)
            {
                Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER);
            }

            if (currentValueSet.CurrentSpraySelect == SprayLevel.Off || currentValueSet.CurrentSpraySelect == SprayLevel.Wash)
            {
                return currentValueSet.CurrentSprayLevel;
            }

            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.High ? SprayLevel.Medium : currentValueSet.CurrentSprayLevel == SprayLevel.Medium ? SprayLevel.Low : SprayLevel.High;

            switch (currentValueSet.CurrentSpraySelect)
            {
                case SprayLevel.Spray25:
                case SprayLevel.Spray55:
                case SprayLevel.Spray75:
                    // This is the same mapping as in IncreaseSpray, so the percentage selection
                    // follows the lowered level.
                    currentValueSet.CurrentSpraySelect = (SprayLevel)((int)SprayLevel.Spray25 + ((int)currentValueSet.CurrentSprayLevel - 1));
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
                    break;
                default:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
                    break;
            }

            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        /// <summary>
        /// The cycle runs Off, then a percentage selection built from the level (or Wash when four
        /// states are disabled), then Wash, then the stored level, then Off again. Example: with
        /// level Medium and Off selected, the selection becomes the value at 4 plus Medium's value.
        /// The next call gives Wash, then Medium, then Off.
        /// </summary>
        public override SprayLevel CycleSpraySelection()
        {
            MotorMxProgram program = CurrentProgram;
            // A program with spray disabled pins the selection to Wash on every call.
            if (program.SprayDisabled)
            {
                currentValueSet.CurrentSpraySelect = SprayLevel.Wash;
            }
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.Off)
            {
                if (program.FourStatesDisabled)
                {
                    currentValueSet.CurrentSpraySelect = SprayLevel.Wash;
                }
                else
                {
                    // Offsets the level's numeric value by 4. Which SprayLevel this yields follows
                    // from the enum's numbering.
                    currentValueSet.CurrentSpraySelect = (SprayLevel)(4 + (int)currentValueSet.CurrentSprayLevel);
                }
            }
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.Spray25 ||
                currentValueSet.CurrentSpraySelect == SprayLevel.Spray55 || 
                currentValueSet.CurrentSpraySelect == SprayLevel.Spray75)
            {
                currentValueSet.CurrentSpraySelect = SprayLevel.Wash;
            }
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.Wash)
            {
                // From Wash, the stored level becomes the selection, and the default branches
                // elsewhere handle it.
                currentValueSet.CurrentSpraySelect = currentValueSet.CurrentSprayLevel;
            }
            else
            {
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            }
            // Only the spray selection goes to the unit here. Chip blow is sent by Select or
            // SwitchChipBlow.
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpraySelect;
        }

        public override bool SwitchChipBlow()
        {
            MotorMxProgram program = CurrentProgram;
            // Toggling needs a spraying selection. Under Off or Wash the status is unchanged, yet
            // RaiseChangedEvent still runs and the current status is returned.
            if (currentValueSet.CurrentSpraySelect != SprayLevel.Off && currentValueSet.CurrentSpraySelect != SprayLevel.Wash)
            {
                currentValueSet.CurrentChipBlowStatus = !currentValueSet.CurrentChipBlowStatus;
                positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus);
            }
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentChipBlowStatus;
        }
    }
}
