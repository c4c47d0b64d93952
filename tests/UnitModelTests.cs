/*
 * Unit tests for the treatment-unit model, run against one Xo4Unit whose CommLayer queues are
 * inspected directly. Each test builds state through the unit's own entry points, such as an
 * instrument setup parsed from a packet, a chair or lamp controller, or an input set, and then
 * drains the outgoing command queue to compare the exact 16-bit command words. Private fields and
 * methods are reached by reflection to wire in the scan layer, a static unit or application
 * instance, or the program-buffer formatter. Binary serialization round-trips check stored program
 * data and copied inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Dralavex.Pos.Application;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.Services.Settings;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit;
using Dralavex.Pos.Xo4Unit.Instruments;
using Dralavex.Pos.Xo4Unit.Layers;
using Dralavex.Utillities.ApplicationBar;
using Xunit;
using PosApplication = Dralavex.Pos.Application.Application;

namespace Dralavex.Tests
{
    /// <summary>The treatment-unit model (Dralavex.Pos.Unit.Interfaces) through the unit code using it.</summary>
    public class UnitModelTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own unit and
        /// empty command queues.
        /// </summary>
        private readonly Xo4Unit unit = new Xo4Unit();
        private readonly CommLayer commLayer = new CommLayer();

        public UnitModelTests()
        {
            unit.commLayer = commLayer;
            // The scan layer is private, so it is set by reflection and shares the same CommLayer
            // as the unit.
            SetField(unit, "scanLayer", new ScanLayer(commLayer));
        }

        [Fact]
        public void HolderCodesOfThePacketBecomeInstrumentTypes()
        {
            // Device codes: 2 torque (a motor), 10 and 9 the MX and osseo motors, 7 a syringe, 6 camera.
            InstrumentSetup setup = CreateSetup(2, 10, 9, 7, 6);
            // Holder code 7 yields NoInstrument; the expected array is indexed by position minus
            // one.
            Instrument[] expected = { Instrument.Motor, Instrument.MotorMx, Instrument.OsseoMotor, Instrument.NoInstrument, Instrument.Camera };

            for (int position = 1; position <= 5; position++)
            {
                Assert.Equal(new List<int> { position }, setup.GetPositionsOfInstrument(expected[position - 1]));
            }
        }

        [Fact]
        public void SpraySelectionFromOffGoesToThePercentageOfTheLevel()
        {
            InstrumentSetup setup = CreateSetup(1, 10, 9, 4, 6);
            MotorProgram program = new MotorProgram();
            program.DefaultSprayLevel = SprayLevel.Medium;
            program.DefaultSpraySelect = SprayLevel.Off;
            setup.AddProgram(program);
            // Setup commands are discarded so the queue holds only what the spray cycle sends.
            DrainCommands();

            // Starting from Off, one cycle picks Spray55. By the comment's formula, 0x6016 is
            // 0x6000 plus 0x10 for position 1 plus selection 6.
            Assert.Equal(SprayLevel.Spray55, setup.CycleSpraySelection());
            // Select spray at position 1: 0x6000 + position << 4 + selection.
            Assert.Equal((ushort)0x6016, (ushort)commLayer.OutgoingCommandsQueue.Dequeue());
        }

        /// <summary>
        /// Expected words by the same formula: 0x6017 is position 1 with selection 7, and 0x6013 is
        /// position 1 with selection 3.
        /// </summary>
        [Theory]
        [InlineData(1, 0x6017)]
        [InlineData(10, 0x6017)]
        [InlineData(5, 0x6013)]
        public void ReselectingTheStepSendsTheSprayLevelSetSinceSprayWasSwitchedOn(byte holderCode, int sprayWord)
        {
            // Motor and MX motor: Off, then the percentage of Medium (55), raised to 75. Scaler:
            // Off, then the level Medium, raised to Max.
            InstrumentSetup setup = CreateSetup(holderCode, 0, 0, 0, 0);
            Instrument instrument = setup.GetInstrumentAtPosition(1);
            int number = setup.AddProgram(SprayProgram(holderCode, SprayLevel.Medium, SprayLevel.Off));
            setup.SelectProgram(instrument, 1, number);
            setup.CycleSpraySelection();
            setup.IncreaseSpray();
            // Everything sent while spray was switched on and raised is discarded, so only the
            // reselection's words are checked.
            DrainCommands();

            setup.SelectProgram(instrument, 1, number);

            // Only words whose top nibble is 6 are kept, which is the spray-selection family;
            // other command words from reselection are ignored.
            List<ushort> sprayWords = DrainCommands().FindAll(word => (word & 0xF000) == 0x6000);
            Assert.NotEmpty(sprayWords);
            Assert.All(sprayWords, word => Assert.Equal(sprayWord, word));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(10)]
        [InlineData(4)]
        [InlineData(5)]
        public void ListenersOfASprayChangeSeeTheNewLevel(byte holderCode)
        {
            InstrumentSetup setup = CreateSetup(holderCode, 0, 0, 0, 0);
            Instrument instrument = setup.GetInstrumentAtPosition(1);
            int number = setup.AddProgram(SprayProgram(holderCode, SprayLevel.Medium, SprayLevel.Medium));
            setup.SelectProgram(instrument, 1, number);
            PositionController position = setup.GetPositionControllersByInstrumentType(instrument)[0];
            List<object> seen = new List<object>();
            // The current value set's type differs per instrument, so CurrentSprayLevel is read by
            // reflection at the moment each Changed event fires.
            position.Changed += (sender, e) => seen.Add(position.InstrumentController.CurrentValueSet.GetType().GetProperty("CurrentSprayLevel").GetValue(position.InstrumentController.CurrentValueSet));

            Assert.Equal(SprayLevel.High, setup.IncreaseSpray());

            // Exactly one Changed event must fire, and it must already carry the raised level, not
            // the old Medium.
            Assert.Equal(new List<object> { SprayLevel.High }, seen);
        }

        [Fact]
        public void TheDefaultMotorSetsHoldTheEndoTreatmentInTheirSixthSlot()
        {
            // The motor's default intermediate state is built on a fresh graph from the unit
            // specification.
            IntermediateState motor = DefaultInstrumentPrograms.InitializeMotorIntermediateState(new IntermediateGraph(Specification.Unit));

            // East selects the sixth program of the motor set, the treatment with instance 6.
            Assert.Equal("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorTreatment", motor.TransitionMap[Xo4UnitInputSet.East].Action.PlugInReference.Name);
            Assert.True(motor.TransitionMap[Xo4UnitInputSet.East].Action.PlugInReference.ReferencesSamePlugIn(new PlugInInstanceReference("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorTreatment", 0, 6)));
            Assert.True(DefaultInstrumentPrograms.MotorMxPrograms[5].PlugIn.ReferencesSamePlugIn(new PlugInInstanceReference("Dralavex.Pos.PlugIns.InstrumentPrograms.MotorMxTreatment", 0, 6)));
            // The stored plug-in data must binary-deserialize to a MotorMxTreatment, so the
            // default program set carries a usable serialized treatment.
            Assert.IsType<MotorMxTreatment>(Deserialize(DefaultInstrumentPrograms.MotorMxPrograms[5].PlugIn.Data));
        }

        [Fact]
        public void ProgramTransferCarriesTheEncodedProgram()
        {
            MotorMxProgram program = new MotorMxProgram();
            program.MaximumSpeedLevel3 = 40000;
            program.MinimumSpeed = 1500;
            program.TorqueLimited = true;
            program.Torque = 0.87;
            program.ActivationCurve = ActivationCurve.Steep;
            MotorMxCurrentValueSet values = new MotorMxCurrentValueSet();
            program.Initialize(values);
            // A queued request for the MX motor as program 12, with the value set that the program
            // initialized, is what FormatProgramBuffer picks up.
            commLayer.OutgoingProgramQueue.Enqueue(new ProgramRequest(Instrument.MotorMx, 12, program, values, 0));

            // 157 bytes, the same length as the unit packets built in CreateSetup.
            byte[] buffer = new byte[157];
            // FormatProgramBuffer is private and fills the buffer in place from the outgoing
            // program queue.
            typeof(CommLayer).GetMethod("FormatProgramBuffer", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(commLayer, new object[] { buffer });

            // Opcode, instrument code of the MX motor, program number; the program from byte 5.
            Assert.Equal(new byte[] { 0x04, 10, 12 }, new[] { buffer[2], buffer[3], buffer[4] });
            // Values are stored scaled down: speed 40000 becomes 4000, minimum 1500 becomes 150,
            // and torque 0.87 becomes 87, each as a big-endian word at byte 5 plus its
            // DataPosition offset.
            Assert.Equal(4000, Read16(buffer, 5 + (int)DataPosition.MAX_SPEED));
            Assert.Equal(150, Read16(buffer, 5 + (int)DataPosition.MIN));
            Assert.Equal(87, Read16(buffer, 5 + (int)DataPosition.TORQUE));
            // The unit echoes the curve code; ScanLayer reads code 3 back as Square.
            Assert.Equal((int)ActivationCurve.Square, Read16(buffer, 5 + (int)DataPosition.ACTIVATION_CURVE));
        }

        [Fact]
        public void RinseCycleFirstReleasesTheEmergencyStopOfTheLastPedal()
        {
            // The private static instance is pointed at this test's unit and is not restored here,
            // so it keeps this unit after the test.
            typeof(Xo4Unit).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, unit);
            // Null user data starts the unit without stored user settings.
            unit.SetUserData(null);
            ChairController chair = new ChairController(unit);
            // Marks the north pedal as the last pressed input, which selects the release word sent
            // first.
            SetField(unit, "m_eButtonPressed", UnitInput.NORTH);

            chair.ChairTo(ChairPosition.NextRinseCycle);

            // Release word of the north pedal, stop, flush and lamp off, chair and backrest to 0.
            Assert.Equal(new ushort[] { 0x8308, 0xBC, 0xB2, 0xB0, 0x1000, 0x2000 }, DrainCommands().GetRange(0, 6));
        }

        [Fact]
        public void EntryStanceAfterARinseCycleMovesTheChairAgain()
        {
            typeof(Xo4Unit).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, unit);
            unit.SetUserData(null);
            ChairController chair = new ChairController(unit);
            chair.ChairTo(ChairPosition.EntryStance);
            // The rinse cycle follows an entry stance; its commands are then drained so only the
            // second entry stance is checked.
            chair.ChairTo(ChairPosition.NextRinseCycle);
            DrainCommands();

            chair.ChairTo(ChairPosition.EntryStance);

            // The move to entry stance starts with the stop word.
            Assert.Equal((ushort)0xBC, DrainCommands().FirstOrDefault());
        }

        [Fact]
        public void AnInputAfterOneWhoseSubscriberThrowsIsStillHandled()
        {
            List<IUnitInput> handled = new List<IUnitInput>();
            // The subscriber records every input and throws only on the first, so any later input
            // must still be delivered.
            unit.InputEvent += input =>
            {
                handled.Add(input);
                if (handled.Count == 1) throw new InvalidOperationException("subscriber");
            };
            MethodInfo raise = typeof(Xo4Unit).GetMethod("RaiseInputEventLocally", BindingFlags.Instance | BindingFlags.NonPublic);
            // Invoking through reflection wraps the subscriber's exception in
            // TargetInvocationException.
            Assert.Throws<TargetInvocationException>(() => raise.Invoke(unit, new object[] { Xo4UnitInputSet.North }));

            // The second raise runs on a background thread so that, if it blocks on the failed
            // first one, the join times out instead of hanging the test run.
            Thread next = new Thread(() => raise.Invoke(unit, new object[] { Xo4UnitInputSet.West }));
            next.IsBackground = true;
            next.Start();

            Assert.True(next.Join(5000), "the next input still waits for the one that failed");
            Assert.Equal(new List<IUnitInput> { Xo4UnitInputSet.North, Xo4UnitInputSet.West }, handled);
        }

        [Fact]
        public void AStoredScreenIndexOfADetachedMonitorShowsOnTheFirstScreen()
        {
            // The first screen's working area is the region both windows must land in.
            Rectangle first = Screen.AllScreens[0].WorkingArea;
            // The screen count is one past the highest valid screen index, so it stands for a
            // monitor no longer attached.
            string detached = Screen.AllScreens.Length.ToString();
            Dictionary<string, object> settings = new Dictionary<string, object>
            {
                { "SCREEN_INDEX", detached },
                { "DOCK_AT_TOP", "False" },
                { "ORIGINAL_WORKING_AREA_SIZE", Screen.AllScreens.Select(screen => screen.WorkingArea).ToArray() },
                { "HIDE_SCREEN_GUIDES_WHEN_INACTIVE", "False" }
            };
            ServiceManager serviceManager = new ServiceManager();
            // The settings service answers from the dictionary and returns null for any name not
            // listed.
            serviceManager.Expose(new PosService("XO_CARE_SETTINGS_SERVICE", new SettingsService(new GetSettingDelegate(name => settings.ContainsKey(name) ? settings[name] : null))));
            // The windows read their skin from the application's configuration.
            FieldInfo instance = typeof(PosApplication).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
            // The running application instance is saved so the finally block can put it back.
            object running = instance.GetValue(null);
            // GetUninitializedObject skips the constructor; only the configuration field the
            // windows need is then set.
            PosApplication application = (PosApplication)FormatterServices.GetUninitializedObject(typeof(PosApplication));
            SetField(application, "applicationConfiguration", ApplicationConfiguration.Default);
            instance.SetValue(null, application);
            Xo4Unit standalone = new Xo4Unit();
            AppBar bar = new AppBar();
            try
            {
                // Initialize, SetServiceManager and OnReady run in this order, with the settings
                // service in place before the unit becomes ready.
                standalone.Initialize(true);
                standalone.SetServiceManager(serviceManager);
                standalone.OnReady();
                bar.IdealSize = new Size(first.Width, 50);
                // The bar is given the same out-of-range index that the stored settings hold.
                bar.ScreenIndex = int.Parse(detached);
                bar.RefreshPosition();

                Assert.True(first.Contains(standalone.FootControlScreenGuide.DesiredPosition));
                Assert.True(first.Contains(bar.Bounds));
            }
            finally
            {
                // The windows are disposed and the static application instance restored even when
                // an assertion fails.
                bar.Dispose();
                if (standalone.FootControlScreenGuide != null) standalone.FootControlScreenGuide.Dispose();
                if (standalone.JoystickScreenGuide != null) standalone.JoystickScreenGuide.Dispose();
                instance.SetValue(null, running);
            }
        }

        [Fact]
        public void OperationsLampStepsThroughTheUsersStoredIntensity()
        {
            // Default user settings are serialized into the unit so the lamp controller starts
            // from their stored intensity.
            unit.SetUserData(new UserSettings().Serialize());
            OperationsLampController lamp = new OperationsLampController(unit);

            lamp.OperationsLampNextLevel();
            lamp.OperationsLampNextLevel();
            lamp.OperationsLampNextLevel();

            // Three steps send 0x52, 0x53 and then 0x51, so the intensity wraps around after the
            // third level.
            Assert.Equal(new List<ushort> { 0x52, 0x53, 0x51 }, DrainCommands());
            // The last level, Light, is written back into the unit's user data, not only sent to
            // the lamp.
            Assert.Equal(OperationsLampIntensityLevels.Light, UserSettings.Deserialize(unit.GetUserData()).OperationsLampIntensityLevel);
        }

        [Fact]
        public void InputIdsAreSetIndexesAndAReleaseFindsItsPressedInput()
        {
            Xo4UnitInputSet set = new Xo4UnitInputSet();
            int released = 0;
            // Each input's Id must equal its index in the set, and released variants are counted
            // along the way.
            for (int i = 0; i < set.Count; i++)
            {
                Assert.Equal(i, set.Get(i).Id);
                released += set.Get(i).Released ? 1 : 0;
            }
            // A binary round-trip yields a separate object, so GetPressed must find the pressed
            // input without relying on reference identity.
            IUnitInput copy = (IUnitInput)Clone(set.Get("JoystickWestReleased"));

            Assert.Equal(13, released);
            Assert.True(copy.Released);
            Assert.Same(Xo4UnitInputSet.JoystickWest, set.GetPressed(copy));
            // An unknown name returns null rather than throwing.
            Assert.Null(set.Get("NoSuchInput"));
        }

        /// <summary>
        /// Builds a zeroed 157-byte packet with the holder codes at positions 1 to 5 and lets the
        /// setup parse it. Array.Copy requires at least five codes and throws ArgumentException if
        /// there are fewer.
        /// </summary>
        private InstrumentSetup CreateSetup(params byte[] holderCodes)
        {
            byte[] bytes = new byte[157];
            Array.Copy(holderCodes, 0, bytes, (int)UnitPacketPosition.INSTRUMENT_1, 5);
            return InstrumentSetup.CreateInstrumentSetupFromPacket(unit, new Xo4UnitPacket(bytes));
        }

        /// <summary>A program for the holder code's instrument with the given spray defaults.</summary>
        private static InstrumentProgramBase SprayProgram(byte holderCode, SprayLevel level, SprayLevel select)
        {
            // Code 10 gives an MX motor program, 4 a turbine, 5 a scaler, and any other code a
            // plain motor program.
            InstrumentProgramBase program = holderCode == 10 ? new MotorMxProgram()
                : holderCode == 4 ? new TurbineProgram()
                : holderCode == 5 ? (InstrumentProgramBase)new ScalerProgram()
                : new MotorProgram();
            // The spray defaults are set by reflection; a type without these properties makes
            // GetProperty return null, and the call then throws.
            program.GetType().GetProperty("DefaultSprayLevel").SetValue(program, level);
            program.GetType().GetProperty("DefaultSpraySelect").SetValue(program, select);
            return program;
        }

        private static object Deserialize(byte[] data)
        {
            return new BinaryFormatter().Deserialize(new MemoryStream(data));
        }

        /// <summary>
        /// Empties the outgoing command queue and returns the words in send order; tests also call
        /// it just to discard earlier commands.
        /// </summary>
        private List<ushort> DrainCommands()
        {
            List<ushort> commands = new List<ushort>();
            while (commLayer.OutgoingCommandsQueue.Count > 0)
            {
                commands.Add((ushort)commLayer.OutgoingCommandsQueue.Dequeue());
            }
            return commands;
        }

        private static object Clone(object value)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, value);
            stream.Position = 0;
            // The stream is rewound first so deserialization reads from the start of what was
            // written.
            return new BinaryFormatter().Deserialize(stream);
        }

        private static int Read16(byte[] buffer, int index)
        {
            // Big-endian: the byte at index is the high byte, so bytes 0x0F, 0xA0 read as 4000.
            return buffer[index] << 8 | buffer[index + 1];
        }

        private static void SetField(object target, string field, object value)
        {
            // Looks up public and non-public instance fields on the runtime type only, so a field
            // declared only on a base type is not found.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
