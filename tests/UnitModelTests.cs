using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit;
using Dralavex.Pos.Xo4Unit.Instruments;
using Dralavex.Pos.Xo4Unit.Layers;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>The treatment-unit model (Dralavex.Pos.Unit.Interfaces) through the unit code using it.</summary>
    public class UnitModelTests
    {
        private readonly Xo4Unit unit = new Xo4Unit();
        private readonly CommLayer commLayer = new CommLayer();

        public UnitModelTests()
        {
            unit.commLayer = commLayer;
            SetField(unit, "scanLayer", new ScanLayer(commLayer));
        }

        [Fact]
        public void HolderCodesOfThePacketBecomeInstrumentTypes()
        {
            // Device codes: 2 torque (a motor), 10 and 9 the MX and osseo motors, 7 a syringe, 6 camera.
            InstrumentSetup setup = CreateSetup(2, 10, 9, 7, 6);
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
            DrainCommands();

            Assert.Equal(SprayLevel.Spray55, setup.CycleSpraySelection());
            // Select spray at position 1: 0x6000 + position << 4 + selection.
            Assert.Equal((ushort)0x6016, (ushort)commLayer.OutgoingCommandsQueue.Dequeue());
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
            commLayer.OutgoingProgramQueue.Enqueue(new ProgramRequest(Instrument.MotorMx, 12, program, values, 0));

            byte[] buffer = new byte[157];
            typeof(CommLayer).GetMethod("FormatProgramBuffer", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(commLayer, new object[] { buffer });

            // Opcode, instrument code of the MX motor, program number; the program from byte 5.
            Assert.Equal(new byte[] { 0x04, 10, 12 }, new[] { buffer[2], buffer[3], buffer[4] });
            Assert.Equal(4000, Read16(buffer, 5 + (int)DataPosition.MAX_SPEED));
            Assert.Equal(150, Read16(buffer, 5 + (int)DataPosition.MIN));
            Assert.Equal(87, Read16(buffer, 5 + (int)DataPosition.TORQUE));
            // The unit echoes the curve code; ScanLayer reads code 3 back as Square.
            Assert.Equal((int)ActivationCurve.Square, Read16(buffer, 5 + (int)DataPosition.ACTIVATION_CURVE));
        }

        [Fact]
        public void RinseCycleFirstReleasesTheEmergencyStopOfTheLastPedal()
        {
            typeof(Xo4Unit).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, unit);
            unit.SetUserData(null);
            ChairController chair = new ChairController(unit);
            SetField(unit, "m_eButtonPressed", UnitInput.NORTH);

            chair.ChairTo(ChairPosition.NextRinseCycle);

            // Release word of the north pedal, stop, flush and lamp off, chair and backrest to 0.
            Assert.Equal(new ushort[] { 0x8308, 0xBC, 0xB2, 0xB0, 0x1000, 0x2000 }, DrainCommands().GetRange(0, 6));
        }

        [Fact]
        public void OperationsLampStepsThroughTheUsersStoredIntensity()
        {
            unit.SetUserData(new UserSettings().Serialize());
            OperationsLampController lamp = new OperationsLampController(unit);

            lamp.OperationsLampNextLevel();
            lamp.OperationsLampNextLevel();
            lamp.OperationsLampNextLevel();

            Assert.Equal(new List<ushort> { 0x52, 0x53, 0x51 }, DrainCommands());
            Assert.Equal(OperationsLampIntensityLevels.Light, UserSettings.Deserialize(unit.GetUserData()).OperationsLampIntensityLevel);
        }

        [Fact]
        public void InputIdsAreSetIndexesAndAReleaseFindsItsPressedInput()
        {
            Xo4UnitInputSet set = new Xo4UnitInputSet();
            int released = 0;
            for (int i = 0; i < set.Count; i++)
            {
                Assert.Equal(i, set.Get(i).Id);
                released += set.Get(i).Released ? 1 : 0;
            }
            IUnitInput copy = (IUnitInput)Clone(set.Get("JoystickWestReleased"));

            Assert.Equal(13, released);
            Assert.True(copy.Released);
            Assert.Same(Xo4UnitInputSet.JoystickWest, set.GetPressed(copy));
            Assert.Null(set.Get("NoSuchInput"));
        }

        private InstrumentSetup CreateSetup(params byte[] holderCodes)
        {
            byte[] bytes = new byte[157];
            Array.Copy(holderCodes, 0, bytes, (int)UnitPacketPosition.INSTRUMENT_1, 5);
            return InstrumentSetup.CreateInstrumentSetupFromPacket(unit, new Xo4UnitPacket(bytes));
        }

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
            return new BinaryFormatter().Deserialize(stream);
        }

        private static int Read16(byte[] buffer, int index)
        {
            return buffer[index] << 8 | buffer[index + 1];
        }

        private static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
