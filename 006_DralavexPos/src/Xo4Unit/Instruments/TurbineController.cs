/*
 * Manages the turbine's per-step speed, spray and chip blow state and keeps the chair unit at this
 * position in line with it. Each program step has its own value set, picked by the selected
 * program number on every access. Spray combines a stored level with a selection that is Off,
 * AirOnly, a water mode or a level; chip blow is stored separately and reaches the chair only
 * while spray is on. Changes are sent to the unit first, and the position controller's changed
 * event is raised afterwards.
 */
using System;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    public class TurbineController : InstrumentController
    {
        public override CurrentValueSet[] CurrentValueSets => currentValueSets;
        /// <summary>
        /// One slot per program number from 0 through MAX_PROGRAM_TREATMENT_STEPS, all created in
        /// the constructor.
        /// </summary>
        private TurbineCurrentValueSet[] currentValueSets;

        /// <summary>
        /// Evaluated anew on every access, so each read or write goes to the slot of whichever step
        /// is selected at that moment.
        /// </summary>
        TurbineCurrentValueSet currentValueSet => currentValueSets[positionController.SelectedProgramNumber];
        public override CurrentValueSet CurrentValueSet => currentValueSet;

        public TurbineController(PositionController positionController)
            : base(positionController, Instrument.Turbine)
        {
            currentValueSets = new TurbineCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (var i = 0; i < currentValueSets.Length; i++) currentValueSets[i] = new TurbineCurrentValueSet();
        }

        private TurbineProgram GetProgram(int number)
        {
            return (TurbineProgram)positionController.InstrumentSetup.ProgramControllers[instrumentType].Programs[number];
        }

        private TurbineProgram CurrentProgram => GetProgram(positionController.SelectedProgramNumber);        

        public override void Select(int number)
        {
            // Replays the step's stored state to the chair: speed first, then spray and chip blow
            // according to the selection.
            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            switch (currentValueSet.CurrentSpraySelect)
            {
                // Off and AirOnly both send chip blow false but leave CurrentChipBlowStatus
                // untouched, so the stored choice comes back when a water or level selection is
                // active again.
                case SprayLevel.Off:    
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, SprayLevel.Off);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, false); 
                    break;
                case SprayLevel.AirOnly:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, SprayLevel.AirOnly);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, false); 
                    break;
                // The water modes are sent unchanged, together with the stored chip blow status.
                case SprayLevel.WaterMist: 
                case SprayLevel.MinusWater: 
                case SprayLevel.ReducedWater:
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus); 
                    break;
                // For any other selection, the stored CurrentSprayLevel is sent rather than the
                // selection, so level changes made after the selection was set take effect.
                default: 
                    positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
                    positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus); 
                    break;
            }
        }

        public override SpeedLevel IncreaseSpeed()
        {
            TurbineProgram program = CurrentProgram;
            // At Max the sound plays and the level wraps to Min; Min goes to Standard, Standard
            // goes to Max, and any other value goes to Min.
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
            TurbineProgram program = CurrentProgram;
            // At Min the sound plays and the level wraps to Max; Max goes to Standard, Standard
            // goes to Min, and any other value goes to Max.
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
            TurbineProgram program = CurrentProgram;
            // At Max the error sound signals the wrap to Min below.
            if (currentValueSet.CurrentSprayLevel == SprayLevel.Max) { Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); }
            // With spray Off or AirOnly, the level stays unchanged and nothing is sent to the
            // chair; otherwise the event is raised once the new level is set.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.AirOnly || currentValueSet.CurrentSpraySelect == SprayLevel.Off) return currentValueSet.CurrentSprayLevel;
            // Only the level changes; CurrentSpraySelect keeps its value, and Select sends this
            // level whenever the selection is not Off, AirOnly or a water mode.
            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.Min ? SprayLevel.Standard
                                          : currentValueSet.CurrentSprayLevel == SprayLevel.Standard ? SprayLevel.Max
                                          : SprayLevel.Min;
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        public override SprayLevel DecreaseSpray()
        {
            TurbineProgram program = CurrentProgram;
            if (currentValueSet.CurrentSprayLevel == SprayLevel.Min) { Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); }
            // This follows the same order as the increase: sound, then the early return when
            // spray is Off or AirOnly, then the event after the new level is set.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.AirOnly || currentValueSet.CurrentSpraySelect == SprayLevel.Off) return currentValueSet.CurrentSprayLevel;
            // Max steps to Standard, Standard steps to Min, and Min wraps to Max after the sound
            // above.
            currentValueSet.CurrentSprayLevel = currentValueSet.CurrentSprayLevel == SprayLevel.Max ? SprayLevel.Standard
                                          : currentValueSet.CurrentSprayLevel == SprayLevel.Standard ? SprayLevel.Min
                                          : SprayLevel.Max;
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSprayLevel);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSprayLevel;
        }

        public override SprayLevel CycleSpraySelection()
        {
            TurbineProgram program = CurrentProgram;
            // AirOnly throws before any state changes or anything is sent.
            if (currentValueSet.CurrentSpraySelect == SprayLevel.AirOnly) throw new NotSupportedException("aironly");
            // A disabled program forces Off. Otherwise the cycle toggles: Off turns on with the
            // stored level, and any other selection, water modes included, goes to Off.
            if (program.SprayDisabled)
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.Off)
                currentValueSet.CurrentSpraySelect = currentValueSet.CurrentSprayLevel;
            else
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            // Only the spray selection is sent here; chip blow on the chair is set by Select or
            // SwitchChipBlow.
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpraySelect;
        }

        public override bool SwitchChipBlow()
        {
            TurbineProgram program = CurrentProgram;
            // Toggling is allowed only while spray is on; with Off or AirOnly, the status and the
            // chair stay as they are, yet the event below is still raised and the unchanged status
            // returned.
            if (currentValueSet.CurrentSpraySelect != SprayLevel.Off && currentValueSet.CurrentSpraySelect != SprayLevel.AirOnly)
            {
                currentValueSet.CurrentChipBlowStatus = !currentValueSet.CurrentChipBlowStatus;
                positionController.InstrumentSetup.Unit.SetChipBlow(positionController.Position, currentValueSet.CurrentChipBlowStatus);
            }
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentChipBlowStatus;
        }
    }
}
