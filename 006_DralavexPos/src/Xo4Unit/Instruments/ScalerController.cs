/*
 * Tracks speed, spray level and spray selection for the scaler per program step and pushes each
 * change to the chair unit at this position before raising the changed event. Spray has two parts:
 * a stored level stepped through Min, Standard and Max, and a selection that is Off or carries
 * that level. The level buttons act only while spray is on, and the cycle toggles between Off and
 * the stored level. A selection of AirOnly makes the cycle throw.
 */
using System;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    class ScalerController : InstrumentController
    {
        public override CurrentValueSet[] CurrentValueSets => currentValueSets;
        /// <summary>
        /// Indexed by program number from 0 to MAX_PROGRAM_TREATMENT_STEPS inclusive; every slot is
        /// created up front.
        /// </summary>
        private ScalerCurrentValueSet[] currentValueSets;

        /// <summary>
        /// Looked up again on each access from SelectedProgramNumber, so all reads and writes
        /// follow the step selected at that moment.
        /// </summary>
        ScalerCurrentValueSet currentValueSet => currentValueSets[positionController.SelectedProgramNumber];
        public override CurrentValueSet CurrentValueSet => currentValueSet;

        public ScalerController(PositionController positionController)
            : base(positionController, Instrument.Scaler)
        {
            currentValueSets = new ScalerCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (var i = 0; i < currentValueSets.Length; i++) currentValueSets[i] = new ScalerCurrentValueSet();
        }

        private ScalerProgram GetProgram(int number)
        {
            // Throws InvalidCastException if the setup holds a program of another type for this
            // instrument.
            return (ScalerProgram)positionController.InstrumentSetup.ProgramControllers[instrumentType].Programs[number];
        }

        private ScalerProgram CurrentProgram => GetProgram(positionController.SelectedProgramNumber);        

        /// <summary>
        /// Restores the stored speed and spray selection of the current step on the chair; a spray
        /// level selection goes out as the current level, which the spray buttons change. The
        /// number argument is not used.
        /// </summary>
        public override void Select(int number)
        {
            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect >= SprayLevel.Low && currentValueSet.CurrentSpraySelect <= SprayLevel.High ? currentValueSet.CurrentSprayLevel : currentValueSet.CurrentSpraySelect);
        }

        public override SpeedLevel IncreaseSpeed()
        {
            ScalerProgram program = CurrentProgram;
            // At Max the sound plays and the level wraps to Min; Min steps to Standard, and
            // Standard steps to Max.
            if (currentValueSet.CurrentSpeedLevel == SpeedLevel.Max) { Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); }
            currentValueSet.CurrentSpeedLevel = currentValueSet.CurrentSpeedLevel == SpeedLevel.Min ? SpeedLevel.Standard
                                          : currentValueSet.CurrentSpeedLevel == SpeedLevel.Standard ? SpeedLevel.Max
                                          : SpeedLevel.Min;
            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpeedLevel;
        }

        public override SpeedLevel DecreaseSpeed()
        {
            ScalerProgram program = CurrentProgram;
            // This mirrors the increase: Min sounds and wraps to Max, Max drops to Standard, and
            // Standard drops to Min.
            if (currentValueSet.CurrentSpeedLevel == SpeedLevel.Min) { Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); }
            currentValueSet.CurrentSpeedLevel = currentValueSet.CurrentSpeedLevel == SpeedLevel.Max ? SpeedLevel.Standard
                                          : currentValueSet.CurrentSpeedLevel == SpeedLevel.Standard ? SpeedLevel.Min
                                          : SpeedLevel.Max;
            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpeedLevel;
        }

        public override SprayLevel IncreaseSpray()
        {
            ScalerProgram program = CurrentProgram;
            // At Max the error sound marks the wrap to Min that follows; Min steps to Standard and
            // Standard steps to Max.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.Max) { Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); }
            // The sound comes before this check. While spray is Off or AirOnly, the level is left
            // unchanged and nothing is sent.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.AirOnly || currentValueSet.CurrentSpraySelect == SprayLevel.Off) return currentValueSet.CurrentSprayLevel;
            // CurrentSpraySelect is not updated here; only the stored level changes.
            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.Min ? SprayLevel.Standard
                                          : currentValueSet.CurrentSprayLevel == SprayLevel.Standard ? SprayLevel.Max
                                          : SprayLevel.Min;
            // The level itself is sent as the spray selection; listeners hear of the new level
            // afterwards.
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        public override SprayLevel DecreaseSpray()
        {
            ScalerProgram program = CurrentProgram;
            // The order matches the increase: the sound at Min plays before the Off/AirOnly check,
            // so a press while spray is off can sound without changing anything.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.Min) { Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); }
            if (currentValueSet.CurrentSpraySelect == SprayLevel.AirOnly || currentValueSet.CurrentSpraySelect == SprayLevel.Off) return currentValueSet.CurrentSprayLevel;
            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.Max ? SprayLevel.Standard
                                          : currentValueSet.CurrentSprayLevel == SprayLevel.Standard ? SprayLevel.Min
                                          : SprayLevel.Max;
            // The new level goes out as the spray selection, which matches what Select sends for a
            // selection between Low and High.
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        public override SprayLevel CycleSpraySelection()
        {
            ScalerProgram program = CurrentProgram;
            // AirOnly throws before anything changes, so neither the stored state nor the chair is
            // touched.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.AirOnly) throw new NotSupportedException("SprayLevel.AirOnly not supported for Scaler program");
            // A disabled program forces Off. Otherwise Off turns on with the stored level and any
            // other selection turns Off, so two presses return to the start: Off, then Standard,
            // then Off.
            if (program.SprayDisabled)
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.Off)
                currentValueSet.CurrentSpraySelect = currentValueSet.CurrentSprayLevel;
            else
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpraySelect;
        }
    }
}
