/*
 * Manages one slot on the unit: it holds the instrument controller created for the inserted
 * instrument type, remembers which program is selected, and turns selections and mode settings
 * into 16-bit command words on the unit's outgoing command queue. Value adjustments such as spray,
 * speed, water flow and torque are forwarded unchanged to the instrument controller. Change
 * notifications go both to this object's Changed subscribers and to the unit, together with a flag
 * telling whether this is the last active position. SetNewInstrumentType must run before anything
 * that reads the instrument controller, since the constructor leaves it null.
 */
using System;

using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.UserInterface.Common;

namespace Dralavex.Pos.Xo4Unit.Instruments
{
    /// <summary>
    /// Controls the different instrument parameters at one position.
    /// This class allows reading of all parameters of the instrument at this position and
    /// queueing of commands to send to the unit hardware.
    /// </summary>
    public class PositionController
    {


        /// <summary>
        /// Position number used in every command word this controller builds.
        /// </summary>
        private int position;
        /// <summary>
        /// Null until SetNewInstrumentType or SetInstrumentController runs.
        /// </summary>
        private InstrumentController instrumentController;
        private InstrumentSetup instrumentSetup;

        /// <summary>
        /// This event is triggered when the values of an instrument controller have changed
        /// because of a new instrument or it's own current values have changed.
        /// The external user interface may wish to refresh its instrument status displays.
        /// </summary>
        public event EventHandler Changed;

       
        /// <summary>
        /// Also reports the current value set to the unit, passing true only when this position is
        /// the one the unit last saw active.
        /// </summary>
        internal void RaiseChangedEvent()
        {

         
            if (Changed != null)
                Changed(this, new EventArgs());

            this.instrumentSetup.Unit.RaiseCurrentValueSetChanged(instrumentController.CurrentValueSet, instrumentSetup.Unit.PositionOfLastActiveInstrument == position);
        }

        #region Accessors
        /// <summary>
        /// Settable; a new value changes which position later select commands address.
        /// </summary>
        public int Position { get { return position; } set { position = value; } }

        public InstrumentController InstrumentController
        {
            get { return instrumentController; }
        }

        /// <summary>
        /// The program number currently being edited (1..).
        /// </summary>
        public int SelectedProgramNumber { get { return selectedProgramNumber; } }

        #endregion Accessors

        #region EditInstrumentController
        /// <summary>
        /// Unlike SetNewInstrumentType, this neither selects program 1 nor queues any command; it
        /// only swaps the controller and notifies.
        /// </summary>
        public void SetInstrumentController(InstrumentController ipc)
        {
            instrumentController = ipc;
            RaiseChangedEvent();
        
        }
        #endregion EditInstrumentController

        #region CurrentInstrumentController



        /// <summary>
        /// Reading this before an instrument controller exists throws NullReferenceException.
        /// </summary>
        public Instrument CurrentInstrumentType { get { return instrumentController.InstrumentType; } }

        public InstrumentSetup InstrumentSetup { get { return instrumentSetup; } }

       

        #region Helper methods

        /// <summary>
        /// Stays -1 until the first Select, which SetNewInstrumentType always triggers.
        /// </summary>
        private int selectedProgramNumber = -1;

        public PositionController(InstrumentSetup instrumentSetup, int position) 
        {
            this.instrumentSetup = instrumentSetup;
            this.position = position;
        }
        
        // set a new instrument type, reset all programs for this instrument type
        public void SetNewInstrumentType(Instrument newInstrumentType)
        {
            // Each instrument value gets a new controller, so value sets from a previously
            // inserted instrument are discarded.
            if (newInstrumentType == Instrument.Motor) instrumentController = new MotorController(this);
            else if (newInstrumentType == Instrument.MotorMx) instrumentController = new MotorMxController(this);
            else if (newInstrumentType == Instrument.OsseoMotor) instrumentController = new OsseoMotorController(this);
            else if (newInstrumentType == Instrument.Turbine) instrumentController = new TurbineController(this);
            else if (newInstrumentType == Instrument.Surge) instrumentController = new SurgeController(this);
            else if (newInstrumentType == Instrument.Scaler) instrumentController = new ScalerController(this);
            else if (newInstrumentType == Instrument.Lamp) instrumentController = new LampController(this);
            else if (newInstrumentType == Instrument.Camera) instrumentController = new CameraController(this);
            else if (newInstrumentType == Instrument.NoInstrument) instrumentController = new NoInstrumentController(this);
            else throw new NotSupportedException();

            // Must follow the assignment, because Select forwards to the new controller.
            SelectFirst();
            // Raised last so listeners see the new controller with program 1 selected.
            RaiseChangedEvent();
        }

        /// <summary>
        /// Copies each stored program of the current instrument type into the value set at the same
        /// index; empty slots are skipped.
        /// </summary>
        public void InitializeAllCurrentValueSets()
        {
            
            // Assumes the controller's CurrentValueSets is at least as long as the shared Programs
            // table.
            for (int i = 0; i < instrumentSetup.ProgramControllers[CurrentInstrumentType].Programs.Length; i++)
            {
                InstrumentProgramBase ipb = instrumentSetup.ProgramControllers[CurrentInstrumentType].Programs[i];
                if (ipb != null)
                    ipb.Initialize(instrumentController.CurrentValueSets[i]);
            }
        }
       
        #endregion Helper methods
        #endregion CurrentInstrumentController

        #region CurrentValueSet Setting Commands (ProgramU)
       
        /// <summary>
        /// Forwarders from here on add no logic; the instrument controller decides limits and the
        /// returned level.
        /// </summary>
        public SprayLevel IncreaseSpray()
        {
            return instrumentController.IncreaseSpray();
        }

        public SprayLevel DecreaseSpray()
        {
            return instrumentController.DecreaseSpray();
        }

        public SprayLevel CycleSprayLevel()
        {
            return instrumentController.CycleSprayLevel();
        }

        public SpeedLevel IncreaseSpeed()
        {
            return instrumentController.IncreaseSpeed();
        }

        public SpeedLevel DecreaseSpeed()
        {
            return instrumentController.DecreaseSpeed();
        }

        public SprayLevel CycleSpraySelection()
        {
            return instrumentController.CycleSpraySelection();
        }
        public bool SwitchAutoStop()
        {

            return instrumentController.SwitchAutoStop();
        }

        public bool SwitchChipBlow()
        {
            return instrumentController.SwitchChipBlow();
        }
        #endregion CurrentValueSet setting commands

        #region Misc Helper Methods

        public virtual int IncreaseWaterFlow()
        {
            return instrumentController.IncreaseWaterFlow();
        }

        public virtual int DecreaseWaterFlow()
        {
            return instrumentController.DecreaseWaterFlow();
        }

        public virtual double IncreaseTorque()
        {
            return instrumentController.IncreaseTorque();
        }

        public virtual double DecreaseTorque()
        {
            return instrumentController.DecreaseTorque();
        }



        #endregion Misc Helper Methods

        #region EditInstrumentController
        /// <summary>
        /// Resports error if the program is null
        /// </summary>
        /// <param name="instrument">instrument name for which the program is null</param>
        /// <param name="programNumber">program number</param>
        private void resportProgramIsNullError(String instrument, int programNumber)
        {
            // Both strings are localized resources; the parameters do not enter the text.
            string caption = Strings.STR_PROGRAM_IS_NULL_CAPTION;

            string message = Strings.STR_PROGRAM_IS_NULL_MESSAGE;

            ErrorForm.Show(null, caption, message, false);
        }
        #endregion UserInstrumentController

        #region Programs
        /// <summary>
        /// Programs that are not selected are ignored; the selected one is re-sent so the unit
        /// picks up the changed contents.
        /// </summary>
        public void Update(int programNumber)
        {
            if (selectedProgramNumber == programNumber)
            {
                Select(programNumber);
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Make the program with this number current.
        /// </summary>
        /// <param name="number"></param>
        public void Select(int number)
        {
            // Stored before building the command, which reads the field.
            selectedProgramNumber = number;
            // Position goes in bits 8-15 and the program number in bits 0-7; e.g. position 2,
            // program 3 gives 0x4000 + 0x200 + 3 = 0x4203.
            ushort command = (ushort)(0x4000 + ((byte)position << 8) + (byte)selectedProgramNumber);
            instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue(command);
            // The command is queued before the instrument controller switches its local selection.
            instrumentController.Select(number);
        }

        public void SelectFirst()
        {
            Select(1);
        }


        #endregion Programs

        #region Mode Controls

        /// <summary>
        /// Uses the position argument, not this controller's own position; position goes in bits
        /// 4-7 and the level value in bits 0-3, e.g. position 3 with level value 2 gives 0x5032.
        /// </summary>
        public void SelectSpeed(int position, SpeedLevel level)
        {
            ushort command = (ushort)(0x5000 + (((byte)position)<<4) + (byte)level);
            instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue(command);
        }

        public virtual void SelectSpray(int position, SprayLevel level)
        {
            // Same layout as SelectSpeed with base 0x6000.
            ushort command = (ushort)(0x6000 + (((byte)position) << 4) + (byte)level);

            instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue(command);
        }


        public void SetChipBlow(int position, bool enabled)
        {
            // Base 0x7000 with position in bits 4-7; enabling adds 1, e.g. position 1 enabled
            // gives 0x7011.
            ushort command = (ushort)(0x7000 + (((byte)position) << 4));

            if (enabled)
            {
                command += 1;
            }
            
            instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue(command);
        }


        /// <summary>
        /// Queues a fixed button command with no position in it; the flag only chooses which of the
        /// two commands is sent.
        /// </summary>
        public void SetAutoReverse(bool enable)
        {
            if (enable)
            {

                instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue((
                   ushort)ButtonCommand.EnableAutoForward);

            }
            else
            {
                instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue((
                    ushort)ButtonCommand.DisableAutoForward);
            }
        }


        public void SetAutoForward(bool enable)
        {
            if (enable)
            {

                instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue((
                    ushort)ButtonCommand.EnableAutoReverse);
            }
            else
            {
                instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue(
                    (ushort)ButtonCommand.DisableAutoReverse);
            }
        }

        public void SetAutoStop(bool enable)
        {
            if (enable)
            {
               
                instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue((
                    ushort)ButtonCommand.EnableAutoForward);
            }
            else
            {
                instrumentSetup.Unit.CommLayer.OutgoingCommandsQueue.Enqueue((
                   ushort)( ButtonCommand.DisableAutoForward));
            }
        }
        #endregion Mode Controls

    }

 
}
