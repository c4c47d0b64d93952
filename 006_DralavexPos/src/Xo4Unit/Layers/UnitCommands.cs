/*
 * UnitMode lists the mode codes the unit reports and UnitCommand the command codes sent to it.
 * Both use the default int base, which is why the 0x8100 and 0x83xx commands fit beside the
 * one-byte ones. UnitMode has no Flags attribute, so a single-bit side value (0x10 to 0x80)
 * combined with a low mode code has no name of its own. In UnitCommand most stop or off codes are
 * even and their start or on partners one higher, as CupFillerStop 0x10 and CupFillerStart 0x11,
 * while the fiberlight pairs put on at the even code. The last eight members only rename earlier
 * codes.
 */
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    /// <summary>
    /// Indicates unit mode as defined by the specific .NET library.
    /// </summary>
    public enum UnitMode
    {
        /// <summary>
        /// Unit is in standby mode.
        /// </summary>
        Standby = 0x00,

        /// <summary>
        /// Unit is in active mode.
        /// </summary>
        Active = 0x01,

        /// <summary>
        /// Unit has entered backup mode.
        /// </summary>
        Backup = 0x03,

        /// <summary>
        /// Unit is in configuration mode.
        /// </summary>
        Config = 0x04,

        /// <summary>
        /// Unit is active and right chair module is selected.
        /// </summary>
        ActiveRight = 0x20,

        /// <summary>
        /// Unit is active and left chair module is selected.
        /// </summary>
        ActiveLeft = 0x80,

        /// <summary>
        /// Unit went active, but remote instrument does not respond.
        /// </summary>
        ActiveRightNegative = 0x10,

        /// <summary>
        /// Unit went active, but remote instrument does not respond.
        /// </summary>
        ActiveLeftNegative = 0x40
    }

    /// <summary>
    /// Commands used by Layer3 of the .NET API.
    /// </summary>
    public enum UnitCommand
    {
        /// <summary>
        /// null command
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Cup filler pump command - stop.
        /// </summary>
        CupFillerStop = 0x10,

        /// <summary>
        /// Cup filler pump command - start.
        /// </summary>
        CupFillerStart = 0x11,

        /// <summary>
        /// Flush command - stop.
        /// </summary>
        FlushStop = 0x20,

        /// <summary>
        /// Flush command - start.
        /// </summary>
        FlushStart = 0x21,

        /// <summary>
        /// Suction command - stop.
        /// </summary>
        LittleSuctionStop = 0x30,

        /// <summary>
        /// Suction command - start.
        /// </summary>
        LittleSuctionStart = 0x31,

        /// <summary>
        /// Suction command - stop.
        /// </summary>
        BigSuctionStop = 0x40,

        /// <summary>
        /// Suction command - start.
        /// </summary>
        BigSuctionStart = 0x41,

        /// <summary>
        /// Operations lamp - off.
        /// </summary>
        OperationsLampOff = 0x50,

        /// <summary>
        /// Operations lamp - level 1.
        /// </summary>
        OperationsLampLevel1 = 0x51,

        /// <summary>
        /// Operations lamp - level 2.
        /// </summary>
        OperationsLampLevel2 = 0x52,

        /// <summary>
        /// Operations lamp - level 3.
        /// </summary>
        OperationsLampLevel3 = 0x53,

        /// <summary>
        /// Operations lamp - level 4.
        /// </summary>
        OperationsLampLastLevel = 0x54,

        /// <summary>
        /// Call light - disable
        /// </summary>
        CallStop = 0x60,

        /// <summary>
        /// Call light - enable
        /// </summary>
        CallStart = 0x61,

        /// <summary>
        /// Sound 1 - play
        /// </summary>
        PlaySound1 = 0x71,

        /// <summary>
        /// Sound 2 - play
        /// </summary>
        PlaySound2 = 0x72,

        /// <summary>
        /// Sound 3 - play
        /// </summary>
        PlaySound3 = 0x73,

        /// <summary>
        /// Sound 4 - play
        /// </summary>
        PlaySound4 = 0x74,

        /// <summary>
        /// Sound 5 - play
        /// </summary>
        PlaySound5 = 0x75,

        /// <summary>
        /// Sound 6 - play
        /// </summary>
        PlaySound6 = 0x76,

        /// <summary>
        /// Sound 7 - play
        /// </summary>
        PlaySound7 = 0x77,

        /// <summary>
        /// Sound 8 - play
        /// </summary>
        PlaySound8 = 0x78,

        /// <summary>
        /// Lumbar support - stop
        /// </summary>
        LumbarStop = 0x80,

        /// <summary>
        /// Lumbar support - inflate
        /// </summary>
        LumbarInflate = 0x81,

        /// <summary>
        /// Lumbar support - deflate
        /// </summary>
        LumbarDeflate = 0x82,

        /// <summary>
        /// Lumbar pump - off.
        /// </summary>
        PumpOff = 0x84,

        /// <summary>
        /// Auto stop - disable
        /// </summary>
        AutoStopDisable = 0x90,

        /// <summary>
        /// Auto stop - enable
        /// </summary>
        AutoStopEnable = 0x91,

        /// <summary>
        /// Auto forward - disable
        /// </summary>
        AutoForwardDisable = 0x92,

        /// <summary>
        /// Auto forward - enable
        /// </summary>
        AutoForwardEnable = 0x93,

        /// <summary>
        /// Torque - decrease.
        /// </summary>
        TorqueDecrease = 0xA0,

        /// <summary>
        /// Torque - increase.
        /// </summary>
        TorqueIncrease = 0xA1,

        /// <summary>
        /// Motor fiberlight - on.
        /// </summary>
        MotorFiberlightOn = 0xA2,

        /// <summary>
        /// Motor fiberlight - off.
        /// </summary>
        MotorFiberlightOff = 0xA3,

        /// <summary>
        /// Turbine fiberlight - on.
        /// </summary>
        TurbineFiberlightOn = 0xA4,

        /// <summary>
        /// Turbine fiberlight - off.
        /// </summary>
        TurbineFiberlightOff = 0xA5,

        /// <summary>
        /// Scaler fiberlight - on.
        /// </summary>
        ScalerFiberlightOn = 0xA6,

        /// <summary>
        /// Scaler fiberlight - off.
        /// </summary>
        ScalerFiberlightOff = 0xA7,
        
        /// <summary>
        ///  Chip blow
        /// </summary>
        MakeChipBlowEvent = 0xA8,

        /// <summary>
        /// Toggle softstart.
        /// </summary>
        ToggleSoftstart = 0xAA,

        /// <summary>
        /// Turn auto-turn-operations-lamp-on - off.
        /// </summary>
        DisableChairAutoTurnLampOn = 0xB0,

        /// <summary>
        /// Turn auto-turn-operations-lamp-on - on.
        /// </summary>
        EnableChairAutoTurnLampOn = 0xB1,

        /// <summary>
        /// Chair turn-cuspidor-flush - off.
        /// </summary>
        DisableChairTurnCurpidorFlushOn = 0xB2,

        /// <summary>
        /// Chair turn-cuspidor-flush - on.
        /// </summary>
        EnableChairTurnCuspidorFlushOn = 0xB3,
        
        /// <summary>
        /// Operations lamp - switch off.
        /// </summary>
        OperationsLampSwitchOff = 0xB4,
        
        /// <summary>
        /// Operations lamp - switch on.
        /// </summary>
        OperationsLampSwitchOn = 0xB5,

        /// <summary>
        /// Backrest position - ascending
        /// </summary>
        BackrestUp = 0xB6,

        /// <summary>
        /// Backrest position - descending
        /// </summary>
        BackrestDown = 0xB7,

        /// <summary>
        /// Chair height - ascending
        /// </summary>
        ChairUp = 0xB8,

        /// <summary>
        /// Chair height - descending
        /// </summary>
        ChairDown = 0xB9,

        /// <summary>
        /// Chair position - ascending to Defined position
        /// </summary>
        ChairToPosition = 0xBA,

        /// <summary>
        /// Chair position - ascending to Last Defined position
        /// </summary>
        ChairToLastPosition = 0xBB,

        /// <summary>
        /// Chair position - terminate ascending/descending
        /// </summary>
        ChairStop = 0xBC,
        
        /// <summary>
        /// Turn  LC lamp off
        /// </summary>
        TurnLCLampOff = 0xC0,

        /// <summary>
        /// Clears the contents of the instrument program memory of all available instruments
        /// </summary>
        ClearAllInstrumentPrograms = 0xD0,

        /// <summary>
        /// Peristaltic pump command - start.
        /// </summary>
        StartPeristalticPump = 0x8100,

        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopJoystickEast = 0x8301,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopJoystickSouth = 0x8302,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopJoystickWest = 0x8303,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopJoystickNorth = 0x8304,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopEast = 0x8305,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopSouth = 0x8306,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopWest = 0x8307,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopkNorth = 0x8308,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopA = 0x8309,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopB = 0x830A,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopLeft = 0x830B,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopRight = 0x830C,
        /// <summary>
        /// ChairStop command - disable
        /// </summary>
        DisableChairStopDown = 0x830D,

        /// <summary>
        /// Names the chair controller uses for the chair words above.
        /// </summary>
        SetAutomaticFlush = EnableChairTurnCuspidorFlushOn,
        /// <summary>
        /// ClearAutomaticFlush is 0xB2 and SetAutomaticFlush 0xB3, keeping the even-off, odd-on
        /// pattern of the codes they rename. An alias adds no new value, so whichever name a caller
        /// uses, the same code goes to the unit.
        /// </summary>
        ClearAutomaticFlush = DisableChairTurnCurpidorFlushOn,
        /// <summary>
        /// SetAutomaticLamp and EnableChairAutoTurnLampOn are the same constant, 0xB1, so a switch
        /// over UnitCommand cannot list both as case labels; C# reports a duplicate case label.
        /// </summary>
        SetAutomaticLamp = EnableChairAutoTurnLampOn,
        /// <summary>
        /// ClearAutomaticLamp shares 0xB0 with DisableChairAutoTurnLampOn. Enum.ToString and
        /// Enum.GetName do not define which of two names sharing a value they return, so text
        /// produced from this value cannot tell which name the caller wrote.
        /// </summary>
        ClearAutomaticLamp = DisableChairAutoTurnLampOn,
        /// <summary>
        /// StopChair and ChairStop both parse to 0xBC, so == and Equals treat them as one command
        /// and code cannot tell them apart once they are values.
        /// </summary>
        StopChair = ChairStop,
        /// <summary>
        /// RinseActivationOn shares 0xBA with ChairToPosition. Enum.GetValues returns one entry per
        /// name, so code that walks all values meets 0xBA twice, and the same holds for every alias
        /// here.
        /// </summary>
        RinseActivationOn = ChairToPosition,
        /// <summary>
        /// ChairToKneelingStance is defined by reference to ChairToLastPosition, not by a literal,
        /// so changing ChairToLastPosition's value moves this name with it; both currently stand
        /// for 0xBB and Enum.IsDefined is true for either spelling.
        /// </summary>
        ChairToKneelingStance = ChairToLastPosition,
        /// <summary>
        /// EmptyLumbar is LumbarDeflate, 0x82. The trailing comma after it is allowed in C#. A
        /// member added below needs a value that no other member uses, or it becomes one more name
        /// for an existing code.
        /// </summary>
        EmptyLumbar = LumbarDeflate,
    }
}
