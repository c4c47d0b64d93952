/*
 * Stores the programs of one instrument type in a fixed slot table shared by all positions, and
 * mirrors each change to the unit by queuing a ProgramRequest on the outgoing program queue.
 * Regular programs take the first free slot from 1 to MAX_PROGRAMS; treatment steps are written to
 * the slots after TREATMENT_START_INDEX. Updates also re-initialize and refresh every position
 * holding this instrument type through InstrumentSetup. The current treatment index lets a
 * repeated SetTreatment with the same number skip the transfer unless forced.
 */
namespace Dralavex.Pos.Xo4Unit.Instruments
{
    using System;
    using System.Collections.Generic;
    using Dralavex.Pos.Unit.Interfaces;
    using Dralavex.Pos.Xo4Unit.Layers; 
    using Dralavex.Pos.Application.Localization;
    using Dralavex.Pos.UserInterface.Common;

    /// <summary>
    /// A ProgramController is the central instrument state object.  It
    /// contains an instrument and a side value sets for that instrument.
    /// All state changes are performed through it.
    /// </summary>
    public class ProgramController
    {
        /// <summary>
        /// -1 means no treatment is loaded; any treatment number differs from it.
        /// </summary>
        private int currentTreatmentProgramIndex = -1;        
        /// <summary>Index of the current treatment program.</summary>
        public int CurrentTreatmentProgramIndex { get { return currentTreatmentProgramIndex; } }

        protected InstrumentSetup instrumentSetup;

        /// <summary>
        /// Slot number equals program number; AddProgram never uses slot 0.
        /// </summary>
        protected InstrumentProgramBase[] programs = new InstrumentProgramBase[Constants.MAX_PROGRAMS + Constants.TREATMENT_MAX_STEPS + 1];

        public InstrumentProgramBase[] Programs { get { return programs; } }

        private Instrument instrumentType;


        public ProgramController(InstrumentSetup setup, Instrument instrumentType)
        {
            instrumentSetup = setup;
            this.instrumentType = instrumentType;
        }

        #region Management Methods
        /// <summary>
        /// Empties the local table only; nothing is queued to the unit here.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i <= Constants.MAX_PROGRAM_TREATMENT_STEPS; i++)
                programs[i] = null;

            currentTreatmentProgramIndex = -1;
        }
        /// <summary>
        /// Adding new program
        /// </summary>
        /// <param name="program"></param>
        /// <param name="currentValueSet"></param>
        /// <returns></returns>
        public int AddProgram(InstrumentProgramBase program, CurrentValueSet currentValueSet)
        {
            // Throws before any slot is taken or request queued.
            if (program == null)
                throw new NullReferenceException("Instrument program cannot be null");

            // Only regular slots are scanned, so treatment slots are never reused; e.g. with slots
            // 1 and 2 filled the program goes to slot 3.
            for (int i = 1; i <= Constants.MAX_PROGRAMS; i++)
            {
                if (programs[i] == null)
                {
                    programs[i] = program;

                    // The slot is filled before the request is queued, so a second AddProgram
                    // cannot pick the same slot.
                    ProgramRequest req = new ProgramRequest(instrumentType, i, program, currentValueSet, 0);
                    instrumentSetup.Unit.CommLayer.OutgoingProgramQueue.Enqueue(req);


                    return i;
                }
            }
            // Thrown when every slot from 1 to MAX_PROGRAMS is taken; the table is unchanged.
            throw new Exception("Program limit reached.");
        }
        /// <summary>
        /// update existing program
        /// </summary>
        /// <param name="number"></param>
        /// <param name="program"></param>
        /// <param name="currentValueSet"></param>
        public void UpdateProgram(int number, InstrumentProgramBase program, CurrentValueSet currentValueSet)
        {
            // Numbers outside 1 to MAX_PROGRAMS + 1 throw before anything is stored.
            if (number < 1 || number > Constants.MAX_PROGRAMS + 1)
                throw new IndexOutOfRangeException();

            // Replaces whatever was stored, including an empty slot.
            programs[number] = program;
            ProgramRequest req = new ProgramRequest(instrumentType, number, program, currentValueSet, 0);
            instrumentSetup.Unit.CommLayer.OutgoingProgramQueue.Enqueue(req);

            // Every position holding this instrument gets the new program copied into its value
            // set at this number and raises Changed.
            List<PositionController> pcs = instrumentSetup.GetPositionControllersByInstrumentType(instrumentType);
            foreach (PositionController pc in pcs)
            {
                program.Initialize(pc.InstrumentController.CurrentValueSets[number]);
                pc.RaiseChangedEvent();
                // Only the position that has this program selected re-sends its select command.
                if (pc.SelectedProgramNumber == number)
                    pc.Select(pc.SelectedProgramNumber);
            }
           
        }


        /// <summary>
        /// subrutina for setting treatments programs (both single and multi-step <see cref="TreatmentProgram"/>)
        /// </summary>
        /// <param name="treatment"></param>
        /// <param name="currentValueSets"></param>
        /// <param name="treatmentProgramNumber"></param>
        /// <param name="forceTransfer"></param>
        public void SetTreatment(InstrumentProgramBase[] treatment, CurrentValueSet[] currentValueSets, int treatmentProgramNumber, bool forceTransfer)
        {
            // Throws before the skip check, so a null treatment always fails.
            if (treatment == null)
                throw new NullReferenceException("Treatment cannot be null");
            
            // A repeated treatment number does nothing unless forceTransfer is set.
            if (!forceTransfer && treatmentProgramNumber == currentTreatmentProgramIndex)
                return;

            for (int i = 0; i < treatment.Length; i++)
            {
                // A null step throws after earlier steps were already stored and queued, and the
                // current index is left unchanged.
                if (treatment[i] == null)
                    throw new NullReferenceException("Treatment step cannot be null");

                // Step 0 goes to slot TREATMENT_START_INDEX + 1; currentValueSets must have an
                // entry for each step.
                int progIndex = Constants.TREATMENT_START_INDEX + 1 + i;
                programs[progIndex] = treatment[i];
                ProgramRequest req = new ProgramRequest(instrumentType, progIndex, treatment[i], currentValueSets[i], 0);
                instrumentSetup.Unit.CommLayer.OutgoingProgramQueue.Enqueue(req);
            }

            // Recorded only after every step was queued, so a failed transfer is retried on the
            // next call.
            currentTreatmentProgramIndex = treatmentProgramNumber;
        }
        #endregion management methods
    }
}
