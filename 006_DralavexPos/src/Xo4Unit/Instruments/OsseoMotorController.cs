/*
 * Holds the osseo motor's speed and spray selection per program step and mirrors each change to
 * the chair unit at this position, then raises the position controller's changed event. The state
 * for a step sits in an array slot picked by the selected program number. Water flow instead lives
 * on the program object from the instrument setup, so changing it alters that program. Spray
 * levels cannot be stepped for this instrument.
 */
using System;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    public class OsseoMotorController : InstrumentController
    {
        public override CurrentValueSet[] CurrentValueSets => currentValueSets;
        /// <summary>
        /// One slot per program number, from 0 up to and including MAX_PROGRAM_TREATMENT_STEPS; the
        /// constructor fills every slot, so none is null.
        /// </summary>
        private OsseoMotorCurrentValueSet[] currentValueSets;

        /// <summary>
        /// Re-reads SelectedProgramNumber on every access, so a program change redirects later
        /// reads and writes to another slot; a number outside the array range throws
        /// IndexOutOfRangeException.
        /// </summary>
        OsseoMotorCurrentValueSet currentValueSet => currentValueSets[positionController.SelectedProgramNumber];
        public override CurrentValueSet CurrentValueSet => currentValueSet;

        public OsseoMotorController(PositionController positionController)
            : base(positionController, Instrument.OsseoMotor)
        {
            currentValueSets = new OsseoMotorCurrentValueSet[Constants.MAX_PROGRAM_TREATMENT_STEPS + 1];
            for (var i = 0; i < currentValueSets.Length; i++) currentValueSets[i] = new OsseoMotorCurrentValueSet();
        }

        private OsseoMotorProgram GetProgram(int number)
        {
            return (OsseoMotorProgram)positionController.InstrumentSetup.ProgramControllers[instrumentType].Programs[number];
        }

        private OsseoMotorProgram CurrentProgram => GetProgram(positionController.SelectedProgramNumber);        

        public override void Select(int number)
        {
            // Re-sends the stored speed and spray selection of the selected step, so the chair
            // takes on that step's state.
            positionController.InstrumentSetup.Unit.SelectSpeed(positionController.Position, currentValueSet.CurrentSpeedLevel);
            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
        }

        public override SpeedLevel IncreaseSpeed()
        {
            OsseoMotorProgram program = CurrentProgram;
            // At Max the error sound plays and the level then wraps to Min; Min goes to Standard,
            // and Standard goes to Max.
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
            OsseoMotorProgram program = CurrentProgram;
            // This mirrors the increase: at Min the sound plays and the level wraps to Max, and
            // any value other than Max or Standard also lands on Max.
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
            throw new NotSupportedException();
        }

        public override SprayLevel DecreaseSpray()
        {
            throw new NotSupportedException();
        }

        public override SprayLevel CycleSpraySelection()
        {
            OsseoMotorProgram program = CurrentProgram;
            // A disabled program forces Off; a water spray turns Off and Off turns to water mist.
            // Any other selection, such as AirOnly, is kept as is but is still re-sent and the
            // event still raised.
            if (program.SprayDisabled)
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.WaterMist || currentValueSet.CurrentSpraySelect == SprayLevel.MinusWater || currentValueSet.CurrentSpraySelect == SprayLevel.ReducedWater)
                currentValueSet.CurrentSpraySelect = SprayLevel.Off;
            else if (currentValueSet.CurrentSpraySelect == SprayLevel.Off)
                currentValueSet.CurrentSpraySelect = SprayLevel.WaterMist;

            positionController.InstrumentSetup.Unit.SelectSpray(positionController.Position, currentValueSet.CurrentSpraySelect);
            positionController.RaiseChangedEvent();
            return currentValueSet.CurrentSpraySelect;
        }

        public override int IncreaseWaterFlow()
        {
            OsseoMotorProgram program = CurrentProgram;
            int max = 100;
            // Steps by 5 up to 100. From 97 the sum 102 passes the cap, so the value is set to 100
            // and the error sound plays; from 100 the same happens again.
            if (program.SprayWaterLevel1 + 5 > max) { program.SprayWaterLevel1 = max; Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); } else program.SprayWaterLevel1 += 5;
            positionController.InstrumentSetup.Unit.SetWaterFlow(program.SprayWaterLevel1);
            positionController.RaiseChangedEvent();
            return program.SprayWaterLevel1;
        }

        public override int DecreaseWaterFlow()
        {
            OsseoMotorProgram program = CurrentProgram;
            // Steps by 5 down to a floor of 5. From 10 the result is 5 with no sound; from 8 the
            // result 3 is below the floor, so it becomes 5 and the sound plays.
            if (program.SprayWaterLevel1 - 5 < 5) { program.SprayWaterLevel1 = 5; Xo4Unit.Instance.PlaySound(ERROR_SOUND_NUMBER); } else program.SprayWaterLevel1 -= 5;
            positionController.InstrumentSetup.Unit.SetWaterFlow(program.SprayWaterLevel1);
            positionController.RaiseChangedEvent();
            return program.SprayWaterLevel1;
        }
    }
}
