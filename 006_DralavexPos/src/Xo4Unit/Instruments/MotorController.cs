/*
 * Motor controller for one position. It keeps a MotorCurrentValueSet per program step and turns
 * user actions into changes to the selected step's speed, spray level, spray selection, chip blow
 * and auto stop. Most actions update the stored value set first, then send the new value to the
 * unit through InstrumentSetup.Unit, then call RaiseChangedEvent so that listeners read the
 * updated state. Select replays the current step's stored values to the unit. Auto reverse, auto
 * forward, water flow, torque and CycleSprayLevel are not overridden and throw
 * NotSupportedException.
 */
using Dralavex.Pos.Services.PlugInManager.Interface;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    public class MotorController : InstrumentController
    {
        MotorCurrentValueSet[] currentValueSets;

        public override CurrentValueSet[] CurrentValueSets
        {
            get
            {
                return currentValueSets;
            }
        }

        /// <summary>
        /// This is resolved on every access, so once SelectedProgramNumber changes, all reads and
        /// writes go to the other step's set.
        /// </summary>
        MotorCurrentValueSet currentValueSet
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

        public MotorController(PositionController positionController)
            : base(positionController, Instrument.Motor)
        {
            // The array has MAX_PROGRAM_TREATMENT_STEPS + 1 slots, so program numbers 0 through
            // that constant each get their own set. Each slot is filled below, so none is null.
            currentValueSets = new MotorCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (int i = 0; i < currentValueSets.Length; i++)
            {
                currentValueSets[i] = new MotorCurrentValueSet();
            }
        }

        MotorProgram GetProgram(int number)
        {
            // Programs are stored under the Motor key. The cast throws InvalidCastException if
            // that entry holds another program type.
            return (MotorProgram)positionController.InstrumentSetup.ProgramControllers[instrumentType].Programs[number];
        }

        MotorProgram CurrentProgram
        {
            get
            {
                return GetProgram(positionController.SelectedProgramNumber);
            }
        }

        /// <summary>
        /// Replays the current step's stored state: speed and auto stop first, then spray and chip
        /// blow chosen by the selection.
        /// </summary>
        public override void Select(int number)
        {
            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.InstrumentSetup.Unit.SetAutoStop(currentValueSet.CurrentAutoStopStatus);
            // For Off or Wash the unit gets chip blow off even if the stored status is on. The
            // stored status is kept for when a spraying selection returns.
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
                // Any other selection, such as the plain level that CycleSpraySelection sets after
                // Wash, sends the stored spray level instead of the selection.
                default:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus);
                    break;
            }
        }

        public override SpeedLevel IncreaseSpeed()
        {
            MotorProgram program = CurrentProgram;
            // At High the error sound plays, but the step below still wraps to Low and applies it,
            // so the cycle is Low, Medium, High, Low.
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
            MotorProgram program = CurrentProgram;
            // Mirror of IncreaseSpeed: from Low the sound plays and the speed wraps to High. High
            // goes to Medium and Medium goes to Low.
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
            MotorProgram program = CurrentProgram;            
            // The limit sound happens before the check below, even when nothing is changed.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.High)
            {
                Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER);
            }

            // With the selection Off or Wash the level stays unchanged and neither the unit nor
            // listeners are told, so the caller gets the old level back.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.Off || currentValueSet.CurrentSpraySelect == SprayLevel.Wash)
            {
                return currentValueSet.CurrentSprayLevel;
            }

            // The level wraps like speed: Low to Medium, Medium to High, High back to Low.
            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.Low ? SprayLevel.Medium : currentValueSet.CurrentSprayLevel == SprayLevel.Medium ? SprayLevel.High : SprayLevel.Low;

            switch (currentValueSet.CurrentSpraySelect)
            {
                case SprayLevel.Spray25:
                case SprayLevel.Spray55:
                case SprayLevel.Spray75:
                    // Maps the level to the matching percentage selection: Low gives Spray25,
                    // Medium the next value and High the one after, given the enum values are
                    // consecutive. The selection is stored, so Select sends it again.
                    currentValueSet.CurrentSpraySelect = (SprayLevel)((int)SprayLevel.Spray25 + ((int)currentValueSet.CurrentSprayLevel - 1));
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
                    break;
                // For a plain level selection the unit receives the new level directly, and the
                // stored selection is left as it was.
                default:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
                    break;
            }            
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        public override SprayLevel DecreaseSpray()
        {
            MotorProgram program = CurrentProgram;
            // From Low the sound plays and the level then wraps to High, the opposite of
            // IncreaseSpray.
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
                    // This is the same level-to-percentage mapping as in IncreaseSpray, so a wrap
                    // from Low to High also moves the selection to the one matching High.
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
        /// Steps the spray selection one stage along. Off goes to a percentage selection derived
        /// from the level, or to Wash when four states are disabled. A percentage goes to Wash,
        /// Wash goes to the stored level, and any plain level goes back to Off.
        /// </summary>
        public override SprayLevel CycleSpraySelection()
        {
            MotorProgram program = CurrentProgram;
            // When the program disables spray, every call lands on Wash whatever the current
            // selection is.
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
                    // Adds 4 to the numeric value of the stored level to pick the selection, so
                    // the result depends on how SprayLevel is numbered.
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
                // The stored level itself becomes the selection, which Select and the spray
                // methods then handle through their default branches.
                currentValueSet.CurrentSpraySelect = currentValueSet.CurrentSprayLevel;
            }
            else
            {
                // Reached for a plain level selection, which closes the cycle at Off.
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            }
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpraySelect;
        }

        public override bool SwitchChipBlow()
        {
            MotorProgram program = CurrentProgram;
            // Chip blow only toggles while a spraying selection is active. Under Off or Wash the
            // stored status and the unit stay as they are, though the change event is still
            // raised.
            if (currentValueSet.CurrentSpraySelect != SprayLevel.Off && currentValueSet.CurrentSpraySelect != SprayLevel.Wash)
            {
                currentValueSet.CurrentChipBlowStatus = !currentValueSet.CurrentChipBlowStatus;
                positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus);
            }
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentChipBlowStatus;
        }

        public override bool SwitchAutoStop()
        {
            MotorProgram program = CurrentProgram;
            // A disabled program forces auto stop off at the unit and returns false but leaves the
            // stored status untouched, so Select later sends the stored value again.
            if (program.AutoStopDisabled)
            {
                // SetAutoStop takes no position argument, unlike the speed, spray and chip blow
                // calls.
                positionController.InstrumentSetup.Unit.SetAutoStop(false);
                positionController.RaiseChangedEvent();
                return false;
            }
            currentValueSet.CurrentAutoStopStatus = !currentValueSet.CurrentAutoStopStatus;
            positionController.InstrumentSetup.Unit.SetAutoStop(currentValueSet.CurrentAutoStopStatus);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentAutoStopStatus;
        }
    }
}
