/*
 * Holds the instrument configuration of one unit: a program table per instrument type, shared by
 * every position, and a position controller per slot holding whatever instrument is inserted
 * there. Program edits are dispatched by the program's runtime type to the matching
 * ProgramController, which stores the program and queues a program request. The setup then
 * initializes the current value set at the same slot index on each position holding that
 * instrument type. Spray, speed, water and torque commands go to the position the unit last
 * reported as active. Instances must come from CreateInstrumentSetupFromPacket, so every position
 * has an instrument type before any other call reads it.
 */
using Dralavex.Pos.Xo4Unit.Layers;

namespace Dralavex.Pos.Xo4Unit.Instruments
{

    using System;
    using System.Threading;
    using System.Collections.Generic;
    

    using Dralavex.Pos.Unit.Interfaces;


    public class InstrumentSetup : MarshalByRefObject, IInstrumentSetupController
    {
        /// <summary>
        /// Owning unit: its CommLayer queues every outgoing command and program request, and its
        /// ScanLayer reports hot swaps to this setup.
        /// </summary>
        private Xo4Unit unit;
        // all
        private Dictionary<Instrument, ProgramController> programControllers;
        // per position
        private PositionController[] positionControllers;

        public Xo4Unit Unit
        {
            get { return unit; }
        }

        /// <summary>
        /// Live dictionary, not a copy; PositionController reads it by its current instrument type,
        /// so every Instrument value must have an entry.
        /// </summary>
        public Dictionary<Instrument, ProgramController> ProgramControllers
        {
            get { return programControllers; }

        }

        /// <summary>
        /// Raised by UpdateProgram, SelectProgram, SelectFirst (and so by hot swaps) and ClearAll,
        /// but not by AddProgram or SetTreatment.
        /// </summary>
        public event EventHandler InstrumentProgramsChanged;

        /// <summary>
        /// The delegate is copied first, so the null check and the call see the same subscriber
        /// list even if handlers change on another thread.
        /// </summary>
        private void raiseInstrumentProgramsChangedEvent()
        {
            EventHandler handler = InstrumentProgramsChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());

            }
        }

        /// <summary>
        /// Indexed directly by position number; slot 0 is always null.
        /// </summary>
        internal PositionController[] PositionControllers
        {
            get { return positionControllers; }
        }
        /// <summary>
        /// Get instrument at specified position.
        /// </summary>
        /// <param name="position">Must be between 1 and 5.</param>
        /// <returns></returns>
        public Instrument GetInstrumentAtPosition(int position)
        {
            // Only 1 to 5 are accepted; the array is indexed by the position itself.
            if (position < 1 || position > Xo4Unit.MAX_INSTRUMENTS)
                throw new ArgumentException();

            if (positionControllers[position] == null)
                return Instrument.NoInstrument;

            // This is the type last set through SetNewInstrumentType on that position.
            return positionControllers[position].CurrentInstrumentType;
        }
        // instrument changed (hot swapping), update current value sets of programs
        public void HandleInstrumentChangedEvent(int position, Instrument newInstrumentType)
        {
            // set new instrument
            positionControllers[position].SetNewInstrumentType(newInstrumentType);
            // initialize current value sets
            positionControllers[position].InitializeAllCurrentValueSets();
            // select first program
            SelectFirst();
        }
        /// <summary>
        /// Gets all positions where the given instrument has been inserted.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        public List<int> GetPositionsOfInstrument(Instrument instrument)
        {
            // Holds position numbers, not array offsets; e.g. Motor at positions 2 and 4 gives [2,
            // 4], and an instrument found nowhere gives an empty list.
            List<int> positions = new List<int>();
            // Starting at 0 is harmless because the null check skips the empty slot 0.
            for (int i = 0; i < this.positionControllers.Length; i++)
            {
                if (this.positionControllers[i] != null && this.positionControllers[i].CurrentInstrumentType == instrument)
                      {
                          positions.Add(i);

                          
                 }
            }
            return positions;
        }

        /// <summary>
        /// The constructor leaves positions without instrument controllers, so UpdateFromPacket
        /// must run before the instance is handed out.
        /// </summary>
        public static InstrumentSetup CreateInstrumentSetupFromPacket(Xo4Unit unit, Xo4UnitPacket packet)
        {
            InstrumentSetup instrumentSetup = new InstrumentSetup(unit);
            instrumentSetup.UpdateFromPacket(packet);
            return instrumentSetup;
        }
        /// <summary>
        /// Builds fixed tables, then subscribes HandleInstrumentChangedEvent to the scan layer; on
        /// a hot swap that handler replaces the position's controller, re-initializes its value
        /// sets from the shared programs and resets every position to program 1, not only the
        /// swapped one.
        /// </summary>
        private InstrumentSetup(Xo4Unit unit)
        {
            this.unit = unit;

            // create program controller for each instrument type (fixed memory)
            programControllers = new Dictionary<Instrument, ProgramController>();
            // One table for every instrument value, including Camera and NoInstrument, so a lookup
            // by any position's current type finds an entry even where no program type exists.
            programControllers.Add(Instrument.Motor, new ProgramController(this, Instrument.Motor));
            programControllers.Add(Instrument.MotorMx, new ProgramController(this, Instrument.MotorMx));
            programControllers.Add(Instrument.OsseoMotor, new ProgramController(this, Instrument.OsseoMotor));
            programControllers.Add(Instrument.Turbine, new ProgramController(this, Instrument.Turbine));
            programControllers.Add(Instrument.Scaler, new ProgramController(this, Instrument.Scaler));
            programControllers.Add(Instrument.Lamp, new ProgramController(this, Instrument.Lamp));
            programControllers.Add(Instrument.Surge, new ProgramController(this, Instrument.Surge));
            programControllers.Add(Instrument.Camera, new ProgramController(this, Instrument.Camera));
            programControllers.Add(Instrument.NoInstrument, new ProgramController(this, Instrument.NoInstrument));

            // create positions (fixed memory)
            positionControllers = new PositionController[Xo4Unit.MAX_INSTRUMENTS + 1];
            // The array has MAX_INSTRUMENTS + 1 slots so position N sits at index N; code that
            // loops over the whole array must skip this null.
            positionControllers[0] = null;
            for (int pos = 1; pos <= Xo4Unit.MAX_INSTRUMENTS; pos++)
            {
                
                   // Each controller starts without an instrument controller; reading its
                   // CurrentInstrumentType before UpdateFromPacket throws.
                   positionControllers[pos] = new PositionController(this, pos);
            }

            // attach to unit (for handling instrument changed)
            this.unit.ScanLayer.OnInstrumentChanged += new InstrumentChanged(HandleInstrumentChangedEvent);
        }



        /// <summary>
        /// Each SetNewInstrumentType call also selects program 1 on that position, queuing a select
        /// command, and raises that position's Changed event.
        /// </summary>
        private void UpdateFromPacket(Xo4UnitPacket packet)
        {
            for (int pos = 1; pos <= Xo4Unit.MAX_INSTRUMENTS; pos++)
                positionControllers[pos].SetNewInstrumentType(packet.InstrumentAtPosition(pos));
        }


        /// <summary>
        /// Returns controllers in ascending position order; assumes every position already has an
        /// instrument controller.
        /// </summary>
        public List<PositionController> GetPositionControllersByInstrumentType(Instrument instrument)
        {
            List<PositionController> pos_cont = new List<PositionController>();
            for (int pos = 1; pos <= Xo4Unit.MAX_INSTRUMENTS; pos++)
            {
                if (positionControllers[pos].CurrentInstrumentType == instrument)
                    pos_cont.Add(positionControllers[pos]);
            }
            return pos_cont;
        }

        /// <summary>
        /// Returns the slot number chosen by the ProgramController, which is also the index of the
        /// matching current value set on each position.
        /// </summary>
        public int AddProgram(InstrumentProgramBase program)
        {
            // The -1 never escapes: every branch either assigns a slot or throws.
            int programNumber = -1;

            if (program is MotorProgram)
            {

                // A fresh value set of the instrument's own type goes into the queued request; the
                // positions' value sets are filled separately below.
                programNumber = programControllers[Instrument.Motor].AddProgram(program, new MotorCurrentValueSet());
                // Must come after AddProgram, because the slot index is only known once the
                // program is stored.
                InitializeCurrentValueSetOfAllPositions(program, Instrument.Motor, programNumber);
            }
            else if (program is MotorMxProgram)
            {
                programNumber = programControllers[Instrument.MotorMx].AddProgram(program, new MotorMxCurrentValueSet());
                InitializeCurrentValueSetOfAllPositions(program, Instrument.MotorMx, programNumber);
            }
            else if (program is OsseoMotorProgram)
            {
                programNumber = programControllers[Instrument.OsseoMotor].AddProgram(program, new OsseoMotorCurrentValueSet());
                InitializeCurrentValueSetOfAllPositions(program, Instrument.OsseoMotor, programNumber);
            }
            else if (program is TurbineProgram)
            {
                programNumber = programControllers[Instrument.Turbine].AddProgram(program, new TurbineCurrentValueSet());


                InitializeCurrentValueSetOfAllPositions(program, Instrument.Turbine, programNumber);
            }
            else if (program is ScalerProgram)
            {
                programNumber = programControllers[Instrument.Scaler].AddProgram(program, new ScalerCurrentValueSet());
                InitializeCurrentValueSetOfAllPositions(program, Instrument.Scaler, programNumber);
            }
            else if (program is LampProgram)
            {
                programNumber = programControllers[Instrument.Lamp].AddProgram(program, new LampCurrentValueSet());
                InitializeCurrentValueSetOfAllPositions(program, Instrument.Lamp, programNumber);
            }

            else if (program is SurgeProgram)
            {
                programNumber = programControllers[Instrument.Surge].AddProgram(program, new SurgeCurrentValueSet());
                InitializeCurrentValueSetOfAllPositions(program, Instrument.Surge, programNumber);
            }

            else
            {
                // Camera and NoInstrument have tables but no program class here, so programs for
                // them, or of any other type, are rejected before anything changes.
                throw new NotSupportedException();
            }

            return programNumber;
        }



        /// <summary>
        /// Positions holding other instrument types are left untouched; index is the program slot,
        /// not a position.
        /// </summary>
        private void InitializeCurrentValueSetOfAllPositions(InstrumentProgramBase program, Instrument instrument, int index)
        {
            for (int pos = 1; pos <= Xo4Unit.MAX_INSTRUMENTS; pos++)
            {
                if (positionControllers[pos].CurrentInstrumentType == instrument)
                    program.Initialize(positionControllers[pos].InstrumentController.CurrentValueSets[index]);
            }
        }

        /// <summary>
        /// ProgramController.UpdateProgram also re-initializes and refreshes each position holding
        /// the instrument, so only the setup-wide event is raised here.
        /// </summary>
        public void UpdateProgram(InstrumentProgramBase program, int number)
        {
            if (program is MotorProgram)
                programControllers[Instrument.Motor].UpdateProgram(number, program, new MotorCurrentValueSet());
            else if (program is MotorMxProgram)
                programControllers[Instrument.MotorMx].UpdateProgram(number, program, new MotorMxCurrentValueSet());
            else if (program is OsseoMotorProgram)
                programControllers[Instrument.OsseoMotor].UpdateProgram(number, program, new OsseoMotorCurrentValueSet());
            else if (program is TurbineProgram)
                programControllers[Instrument.Turbine].UpdateProgram(number, program, new TurbineCurrentValueSet());
            else if (program is ScalerProgram)
                programControllers[Instrument.Scaler].UpdateProgram(number, program, new ScalerCurrentValueSet());
            else if (program is LampProgram)
                programControllers[Instrument.Lamp].UpdateProgram(number, program, new LampCurrentValueSet());
            else if (program is SurgeProgram)
                programControllers[Instrument.Surge].UpdateProgram(number, program, new SurgeCurrentValueSet());
            else
                throw new NotSupportedException();

            // Raised only after a successful update; an unsupported type throws first.
            raiseInstrumentProgramsChangedEvent();
        }

        /// <summary>
        /// No range check: position 0 hits the null slot and throws NullReferenceException.
        /// </summary>
        public CurrentValueSet GetCurrentValueSetForPosition(int position)
        {
            return this.positionControllers[position].InstrumentController.CurrentValueSet;
        }

        /// <summary>
        /// Only the three motor types accept treatments; any other instrument throws before any
        /// request is queued.
        /// </summary>
        public void SetTreatment(Instrument instrument, InstrumentProgramBase[] treatment, int treatmentProgramIndex, bool forceTransfer)
        {
            // One new value set per step, matched to the step by array index.
            CurrentValueSet[] currentValueSets = new CurrentValueSet[treatment.Length];
                       
            switch (instrument)
            {
                case Instrument.Motor:
                    for (int i = 0; i < treatment.Length; i++)
                    {
                        currentValueSets[i] = new MotorCurrentValueSet();
                    }            
                    programControllers[instrument].SetTreatment(treatment, currentValueSets, treatmentProgramIndex, forceTransfer);
                    break;
                case Instrument.MotorMx:
                    for (int i = 0; i < treatment.Length; i++)
                    {
                        currentValueSets[i] = new MotorMxCurrentValueSet();
                    }
                    programControllers[instrument].SetTreatment(treatment, currentValueSets, treatmentProgramIndex, forceTransfer);
                    break;
                case Instrument.OsseoMotor:
                    for (int i = 0; i < treatment.Length; i++)
                    {
                        currentValueSets[i] = new OsseoMotorCurrentValueSet();
                    }
                    programControllers[instrument].SetTreatment(treatment, currentValueSets, treatmentProgramIndex, forceTransfer);
                    break;
                default:
                    throw new NotSupportedException("Treatment not supported for this instrument");
            }

            // Runs even when the ProgramController skipped the transfer because the same treatment
            // number was already current.
            for (int i = 0; i < treatment.Length; i++)
            {
                // Uses the same slot formula as ProgramController.SetTreatment: step i lands in
                // slot TREATMENT_START_INDEX + i + 1.
                InitializeCurrentValueSetOfAllPositions(treatment[i], instrument, Constants.TREATMENT_START_INDEX + i + 1);
            }

        }

        /// <summary>
        /// number is the zero-based treatment step, not a program slot.
        /// </summary>
        public void SelectTreatmentStep(Instrument instrument, int position, int number)
        {
            if (position < 1 || position > Xo4Unit.MAX_INSTRUMENTS)
                throw new ArgumentException();

            // Also rejects a position whose current instrument differs from the one named.
            if (instrument != positionControllers[position].CurrentInstrumentType)
                throw new ArgumentException();

            // Step 0 maps to slot TREATMENT_START_INDEX + 1, the slot where SetTreatment stored
            // the first step.
            positionControllers[position].Select(Constants.TREATMENT_START_INDEX + number + 1);
        }


        /// <summary>
        /// This and the following adjusters act only on the position the unit reports as last
        /// active, and return the new value from that position's instrument controller.
        /// </summary>
        public SprayLevel CycleSpraySelection()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].CycleSpraySelection();
        }
        public bool SwitchAutoStop()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].SwitchAutoStop();
        }
        public bool SwitchChipBlow()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].SwitchChipBlow();
        }
        

        public SprayLevel IncreaseSpray()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].IncreaseSpray();
        }

        public SprayLevel DecreaseSpray()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].DecreaseSpray();
        }

        public SprayLevel CycleSprayLevel()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].CycleSprayLevel();
        }

        public SpeedLevel IncreaseSpeed()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].IncreaseSpeed();
        }

        public SpeedLevel DecreaseSpeed()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].DecreaseSpeed();
        }

        public int IncreaseWaterFlow()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].IncreaseWaterFlow();
        }

        public int DecreaseWaterFlow()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].DecreaseWaterFlow();
        }

        public double IncreaseTorque()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].IncreaseTorque();
        }

        public double DecreaseTorque()
        {
            return positionControllers[unit.PositionOfLastActiveInstrument].DecreaseTorque();
        }
      
        /// <summary>
        /// Only queues the button command; no local state changes.
        /// </summary>
        public void MakeChipBlow()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)ButtonCommand.ChipBlow);
        }

        /// <summary>
        /// Local mirror that starts false; it is never read back from the unit.
        /// </summary>
        private bool softstartOn;

        /// <summary>
        /// Queues the unit's softstart toggle and returns whether softstart is now on.
        /// </summary>
        public bool ToggleSoftstartOnOff()
        {
            // Flipped before queuing the toggle, so the return value reflects this object's count
            // of toggles, not a confirmed unit state.
            softstartOn = !softstartOn;
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.ToggleSoftstart);
            return softstartOn;
        }


        /// <summary>
        /// Packs the flags into Mode bits: left active 7, left reverse 6, right active 5, right
        /// reverse 4; e.g. left active and reversed only gives 0xC0.
        /// </summary>
        public void EnterActiveMode(bool leftActivated, bool leftIsReverse, bool rightActivates, bool rightIsReverse)
        {

            short mode = 0;
            if (leftActivated) mode |= 1 << 7;
            if (rightActivates) mode |= 1 << 5;
            if (leftIsReverse) mode |= 1 << 6;
            if (rightIsReverse) mode |= 1 << 4;
            // Mode must be set before the SetProgram command is queued, since the command carries
            // no flags itself.
            unit.CommLayer.Mode = mode;
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)ButtonCommand.SetProgram);
        }

        /// <summary>
        /// Clearing every Mode bit and sending SetProgram again turns both sides off.
        /// </summary>
        public void LeaveActiveMode()
        {

            unit.CommLayer.Mode = 0;
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)ButtonCommand.SetProgram);
        }

        /// <summary>
        /// Position 0 means every position that holds the given instrument; any other value selects
        /// on that position without checking its type.
        /// </summary>
        public void SelectProgram(Instrument instrument, int position, int number)
        {
            // If no position holds the instrument, nothing is selected but the event below still
            // fires.
            if (position == 0)
            {
                foreach (PositionController pc in positionControllers)
                {
                    if (pc != null && pc.CurrentInstrumentType == instrument)
                    {
                        pc.Select(number);
                    }

                }
            }

            else
                positionControllers[position].Select(number);

            // Raised once per call, however many positions were selected.
            raiseInstrumentProgramsChangedEvent();
        }

        /// <summary>
        /// Every position from 1 to MAX_INSTRUMENTS queues its own select command for program 1.
        /// </summary>
        public void SelectFirst()
        {
            for (int i = 1; i <= Xo4Unit.MAX_INSTRUMENTS; i++)
            {
                positionControllers[i].SelectFirst();
            }

            raiseInstrumentProgramsChangedEvent();
        }

        /// <summary>
        /// Clears the unit's program memory and every local program table, but leaves positions'
        /// selected numbers and value sets as they were.
        /// </summary>
        public void ClearAll()
        {
            unit.CommLayer.OutgoingCommandsQueue.Enqueue((ushort)ButtonCommand.ClearProgramMemory);
            // Blocks the calling thread for 100 ms between queuing the clear command and clearing
            // local tables.
            Thread.Sleep(100);
            // Also resets each table's current treatment index to -1, so the next SetTreatment
            // always transfers.
            foreach (ProgramController pc in programControllers.Values)
                pc.Clear();

            raiseInstrumentProgramsChangedEvent();

        }

        // Remoting
        public override object InitializeLifetimeService()
        {
            /* NOTE:
             * The CLR
             * calls this method once when a new instance is created. The initial lease time is set to infinite.
             * 
             * http://msdn.microsoft.com/de-de/library/6fcxy53d%28VS.90%29.aspx
             */
            // Returns null to indicate an infinite lifetime.
            return null;
        }
    }

}
