using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit;
using Dralavex.Pos.Xo4Unit.Layers;
using Dralavex.Pos.Xo4Unit.UI;
using Microsoft.CSharp;
using Stubs;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>
    /// The link jobs through the program's CommLayer and ScanLayer, joined as Xo4Unit.Initialize joins
    /// them, against the unit stand-in (stubs/UnitStandIn) on 127.0.0.1 and a free port.
    /// </summary>
    [Collection("Application.Instance")]
    public class UnitLinkTests : IDisposable
    {
        private readonly UnitStandIn standIn = new UnitStandIn(0);
        private readonly CommLayer commLayer = new CommLayer();
        /// <summary>
        /// Assigned in the constructor because it is built on the CommLayer.
        /// </summary>
        private readonly ScanLayer scanLayer;

        public UnitLinkTests()
        {
            SetApplicationConfiguration();
            standIn.Start();
            scanLayer = new ScanLayer(commLayer);
        }

        public void Dispose()
        {
            commLayer.Disconnect();
            standIn.Dispose();
        }

        [Fact]
        public void SetupFormConnectsAndTheKeptSettingsConnectAgain()
        {
            ConnectionSettings settings;
            ConnectionSetupForm form = ShowSetupForm(out settings);

            // Nothing listens on the first port: the failure status, Continue stays off.
            Click(form, "connectButton");
            Assert.False(form.Connected || Field<Button>(form, "continueButton").Enabled);
            Field<TextBox>(form, "ethernetPort").Text = standIn.Port.ToString();
            Click(form, "connectButton");
            // A connected form also holds the first packet the unit sent.
            Assert.True(form.Connected && form.InitialPacket != null);
            Click(form, "continueButton");
            // Continue closes the form with OK.
            Assert.Equal(DialogResult.OK, form.DialogResult);
            form.Dispose();

            // Xo4Unit.Connect keeps the form's settings as bytes; the next start connects with them.
            ConnectionSettings kept = ConnectionSettings.Deserialize(ConnectionSettings.Serialize(settings));
            // The form's line is dropped, so the kept settings must open a new one.
            commLayer.Disconnect();
            // The address survives the round trip through bytes.
            Assert.Equal(IPAddress.Loopback, kept.EthernetAddress);
            Xo4UnitPacket packet = null;
            Assert.True(commLayer.Connect(kept, ref packet));
            // Two connect commands in all: one from the form and one from the kept settings.
            Assert.Equal(new ushort[] { 0x0000, 0x0000 }, standIn.Commands);
        }

        [Fact]
        public void SetupFormClosesTheWaitingNoticeWhenTheConnectThrows()
        {
            ConnectionSettings settings;
            ConnectionSetupForm form = ShowSetupForm(out settings);
            // A first try that fails plainly (nothing listens), then one whose connect throws.
            Click(form, "connectButton");
            // Swapping in FailingCommLayer makes the form's next Connect throw.
            form.CommLayer = new FailingCommLayer();
            // Starts true, so the assert fails if the timer never sees the box.
            bool noticeUnderMessage = true;

            // The message box the form shows for the failure is closed as soon as it is up.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                // A WinForms timer ticks on this thread's message loop. The modal box keeps that
                // loop running while Click waits, so the ticks still arrive to inspect and close
                // the box.
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    Form message = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (message != null)
                    {
                        timer.Stop();
                        // Records whether the waiting notice was still open while the message was
                        // showing.
                        noticeUnderMessage = System.Windows.Forms.Application.OpenForms.OfType<WaitingConnectForm>().Any();
                        message.Close();
                    }
                };
                timer.Start();
                // This click returns only after a tick has closed the box.
                Click(form, "connectButton");
            }

            // The notice must be gone both while the message was up and afterwards.
            Assert.False(noticeUnderMessage || System.Windows.Forms.Application.OpenForms.OfType<WaitingConnectForm>().Any());
            Assert.False(form.Connected);
            form.Dispose();
        }

        [Fact]
        public void SerialPortReachesTheUnitAndReconnects()
        {
            using (UnitStandIn serialUnit = new UnitStandIn(0))
            {
                ConnectionSettings settings = new ConnectionSettings();
                // StartSerial gives the connection string for its pty, and the serial connection
                // is chosen from that string alone.
                settings.ConnectionString = serialUnit.StartSerial();
                Xo4UnitPacket packet = null;

                Assert.True(commLayer.Connect(settings, ref packet));
                commLayer.Disconnect();
                // The unit streams on (Mono's failed SerialPort.Open leaves the pty open) until its
                // queue is full; SerialPortConnection.Open flushes that stale input.
                Thread.Sleep(2000);
                // A second connect on the same port, two seconds after the first was dropped.
                Assert.True(commLayer.Connect(settings, ref packet));
                commLayer.Disconnect();
                // Each of the two connects sent one command.
                Assert.Equal(new ushort[] { 0x0000, 0x0000 }, serialUnit.Commands);
            }
        }

        [Fact]
        public void ConnectHandsOverFirmwareVersionAndSerialNumber()
        {
            standIn.SetFirmwareVersion(352);
            standIn.SetSerialNumber(20123456);

            // Connect returns the unit's first packet, and the version and serial number are read
            // from it.
            Xo4UnitPacket packet = Connect(5500);

            // GetSoftwareVersion is not public, so it is called on the packet by reflection.
            Assert.Equal(352, CallInternal(packet, "GetSoftwareVersion"));
            // Xo4Unit.Connect keeps both serial arrays; its SerialNumber formats them for the licence.
            object[] extended = { null };
            // The one-slot array receives the value GetSerialNumber writes to its out or ref
            // parameter, because Invoke copies such values back into the argument array.
            object serialNumber = CallInternal(packet, "GetSerialNumber", extended);
            // This Xo4Unit is never connected. Its two serial fields are set by reflection, so
            // only the formatting in SerialNumber is tested.
            Xo4Unit unit = new Xo4Unit();
            SetField(unit, "serialNumber", serialNumber);
            SetField(unit, "serialNumberExtended", extended[0]);
            Assert.Equal("20123456", unit.SerialNumber);
            // Only the connect's command reached the unit.
            Assert.Equal(new ushort[] { 0x0000 }, standIn.Commands);
        }

        [Fact]
        public void PedalAndInstrumentForwardArriveAsInputs()
        {
            // Concurrent queues, since the event handlers fill them while the test thread polls
            // their counts.
            ConcurrentQueue<KeyValuePair<UnitInput, bool>> inputs = new ConcurrentQueue<KeyValuePair<UnitInput, bool>>();
            ConcurrentQueue<KeyValuePair<InstrumentState, int>> states = new ConcurrentQueue<KeyValuePair<InstrumentState, int>>();
            scanLayer.OnInput += (input, released) => inputs.Enqueue(Pair(input, released));
            scanLayer.OnInstrumentStateChanged += (state, position) => states.Enqueue(Pair(state, position));
            // A long loss timeout, so no loss or reconnect interferes with the inputs.
            Connect(5500);
            // ScanLayer compares packets only once its ring of the last 10 is full.
            WaitUntil(() => commLayer.PacketsReceived > 20);

            // Each pedal change waits for its own event before the next one, so a press and its
            // release cannot merge into one scan.
            standIn.SetPedal("DownRight", true);
            WaitUntil(() => inputs.Count == 1);
            standIn.SetPedal("DownRight", false);
            WaitUntil(() => inputs.Count == 2);
            standIn.SetPedal("RightJoystickBack", true);
            WaitUntil(() => inputs.Count == 3);
            standIn.SetPedal("RightJoystickBack", false);
            WaitUntil(() => inputs.Count == 4);
            // Position 3 holds the osseo motor (code 9) in the stand-in's start set.
            standIn.SetForward(3);
            // A count of two, because one RESTING state arrives before the forward is reported.
            WaitUntil(() => states.Count == 2);
            standIn.SetForward(0);
            WaitUntil(() => states.Count == 3);

            // OnInput's second value is false on a press and true on a release, so each pedal
            // gives false and then true.
            Assert.Equal(new[] { Pair(UnitInput.DownRight, false), Pair(UnitInput.DownRight, true),
                Pair(UnitInput.RightJoystickBack, false), Pair(UnitInput.RightJoystickBack, true) }, inputs.ToArray());
            // Xo4Unit.ContextChanged reads the second value as the holder position 1..5.
            Assert.Equal(new[] { Pair(InstrumentState.RESTING, 0), Pair(InstrumentState.MOTOR_OSSEO_FORWARD, 3),
                Pair(InstrumentState.RESTING, 0) }, states.ToArray());
        }

        [Fact]
        public void NurseCallSoundAndProgramArriveAsEncoded()
        {
            Connect(5500);
            Xo4Unit unit = new Xo4Unit();
            // commLayer is set directly, so this Xo4Unit sends over the test's link without a
            // connect of its own.
            unit.commLayer = commLayer;

            new NurseCall(unit).BeginNurseCall();
            unit.PlaySound(1);
            commLayer.OutgoingProgramQueue.Enqueue(new ClearProgramRequest(Instrument.Motor, 2));
            // Waits for both the three commands and the one program packet.
            WaitUntil(() => standIn.Commands.Count == 3 && standIn.ProgramPackets.Count == 1);

            // PING of the connect, call light on, sound 1.
            Assert.Equal(new ushort[] { 0x0000, 0x0061, 0x0071 }, standIn.Commands);
            byte[] program = standIn.ProgramPackets[0];
            // Program opcode, instrument code of a motor, program number.
            Assert.Equal(new byte[] { 0x04, 1, 2 }, new[] { program[2], program[3], program[4] });
        }

        [Fact]
        public void SilentUnitIsLostAndThenReestablished()
        {
            ConcurrentQueue<ConnectionEvent> events = new ConcurrentQueue<ConnectionEvent>();
            commLayer.ConnectionEvent += (sender, e) => events.Enqueue(e.Event);
            // A shorter loss timeout than the other tests, so silence is noticed quickly.
            Connect(1000);

            standIn.FallSilent();
            // Silence alone gives exactly one event, the loss.
            WaitUntil(() => events.Count == 1);
            standIn.Resume();
            // After resuming, two more events follow, making three in all.
            WaitUntil(() => events.Count == 3);

            Assert.Equal(new[] { ConnectionEvent.ConnectionLost, ConnectionEvent.ConnectionReady,
                ConnectionEvent.ConnectionReestablished }, events.ToArray());
            // The first try after a loss resets the unit.
            Assert.Contains((ushort)0x0072, standIn.Commands);
        }

        [Fact]
        public void HeldPedalIsNotPressedAgainWhileAnotherComesAndGoes()
        {
            ConcurrentQueue<KeyValuePair<UnitInput, bool>> inputs = new ConcurrentQueue<KeyValuePair<UnitInput, bool>>();
            scanLayer.OnInput += (input, released) => inputs.Enqueue(Pair(input, released));
            Connect(5500);
            WaitUntil(() => commLayer.PacketsReceived > 20);

            // DownRight is held the whole time while DownLeft is pressed and released inside it.
            standIn.SetPedal("DownRight", true);
            WaitUntil(() => inputs.Count >= 1);
            standIn.SetPedal("DownLeft", true);
            WaitUntil(() => inputs.Count >= 2);
            standIn.SetPedal("DownLeft", false);
            WaitUntil(() => inputs.Count >= 3);
            standIn.SetPedal("DownRight", false);
            WaitUntil(() => inputs.Count >= 4);
            // Any repeated DownRight press would arrive within this pause and break the exact
            // sequence below.
            Thread.Sleep(300);

            Assert.Equal(new[] { Pair(UnitInput.DownRight, false), Pair(UnitInput.DownLeft, false),
                Pair(UnitInput.DownLeft, true), Pair(UnitInput.DownRight, true) }, inputs.ToArray());
        }

        [Fact]
        public void PedalTapWhileAHandlerIsBusyIsNotLost()
        {
            ConcurrentQueue<KeyValuePair<UnitInput, bool>> inputs = new ConcurrentQueue<KeyValuePair<UnitInput, bool>>();
            scanLayer.OnInput += (input, released) =>
            {
                inputs.Enqueue(Pair(input, released));
                // A handler that takes a while (a window opened or redrawn for the first press).
                if (inputs.Count == 1)
                    Thread.Sleep(600);
            };
            Connect(5500);
            WaitUntil(() => commLayer.PacketsReceived > 20);

            standIn.SetPedal("DownRight", true);
            WaitUntil(() => inputs.Count == 1);
            // The release of DownRight and the whole DownLeft tap fall within about 300 ms, while
            // the handler is still sleeping.
            standIn.SetPedal("DownRight", false);
            Thread.Sleep(150);
            standIn.SetPedal("DownLeft", true);
            Thread.Sleep(150);
            standIn.SetPedal("DownLeft", false);
            WaitUntil(() => inputs.Count >= 2);
            // One second more, so any late or duplicated event is counted before the assert.
            Thread.Sleep(1000);

            // All four events arrive, in order.
            Assert.Equal(new[] { Pair(UnitInput.DownRight, false), Pair(UnitInput.DownRight, true),
                Pair(UnitInput.DownLeft, false), Pair(UnitInput.DownLeft, true) }, inputs.ToArray());
        }

        [Fact]
        public void ConnectAgainOnALiveLineKeepsTheLinkWorking()
        {
            Connect(5500);
            // The setup window closed without Continue leaves the line up; the next one connects again.
            Connect(5500);
            Xo4Unit unit = new Xo4Unit();
            unit.commLayer = commLayer;
            unit.PlaySound(1);
            WaitUntil(() => standIn.Commands.Count == 3);

            // Two connect commands and then sound 1, which shows the link still sends after the
            // second connect.
            Assert.Equal(new ushort[] { 0x0000, 0x0000, 0x0071 }, standIn.Commands);
        }

        [Fact]
        public void ReplyReadBeforeTheWriteReturnsAcknowledgesThePing()
        {
            ConnectionSettings settings = new ConnectionSettings();
            settings.ConnectionType = ConnectionType.Ethernet;
            settings.EthernetAddress = IPAddress.Loopback;
            settings.EthernetPort = standIn.Port;
            // What Connect does for a line of its own: the settings and line kept, then opened.
            PhysicalConnection line = new LineAnsweredDuringTheWrite(settings, standIn);
            // The settings and line go into CommLayer's fields, and its internal OpenConnection
            // opens the line. This skips the public Connect and its own probe.
            SetField(commLayer, "settings", settings);
            SetField(commLayer, "connection", line);
            CallInternal(commLayer, "OpenConnection", line);
            // A one-slot array for the first packet that ProbeConnection writes to its out or ref
            // parameter.
            object[] initialPacket = { null };

            // The probe must succeed even though the unit's reply was read before Write returned.
            Assert.True((bool)CallInternal(commLayer, "ProbeConnection", initialPacket));
            Assert.NotNull(initialPacket[0]);
        }

        [Fact]
        public void InstrumentForwardAtReconnectIsWaitedForWithoutNewLosses()
        {
            ConcurrentQueue<ConnectionEvent> events = new ConcurrentQueue<ConnectionEvent>();
            commLayer.ConnectionEvent += (sender, e) => events.Enqueue(e.Event);
            Connect(1000);
            // Forward is held at position 3 before the loss, so the reconnect meets an instrument
            // that is out.
            standIn.SetForward(3);

            standIn.FallSilent();
            WaitUntil(() => events.Count == 1);
            standIn.Resume();
            // The second event is ready; reestablished comes only after the instrument rests.
            WaitUntil(() => events.Count == 2);
            // Longer than one 4 s wait for the next packet; the unit streams on all the while.
            Thread.Sleep(5000);
            standIn.SetForward(0);
            // Polls until reestablished appears at all; the exact list afterwards shows that no
            // extra loss came during the five seconds.
            WaitUntil(() => Array.IndexOf(events.ToArray(), ConnectionEvent.ConnectionReestablished) >= 0);

            Assert.Equal(new[] { ConnectionEvent.ConnectionLost, ConnectionEvent.ConnectionReady,
                ConnectionEvent.ConnectionReestablished }, events.ToArray());
        }

        [Fact]
        public void ProgramThatFailsToEncodeLeavesTheSenderRunning()
        {
            Connect(5500);
            Xo4Unit unit = new Xo4Unit();
            unit.commLayer = commLayer;

            // A motor program without its current values: Encode throws in the sender thread.
            commLayer.OutgoingProgramQueue.Enqueue(new ProgramRequest(Instrument.Motor, 1, new MotorProgram(), null, 0));
            // Gives the sender thread time to take the program and fail on it.
            Thread.Sleep(200);
            unit.PlaySound(1);
            WaitUntil(() => standIn.Commands.Count == 2);

            // The sound still reaches the unit after the connect's command, so the sender kept
            // running.
            Assert.Equal(new ushort[] { 0x0000, 0x0071 }, standIn.Commands);
        }

        [Fact]
        public void ListenerIdlesOnceTheUnitHasClosedTheLine()
        {
            Connect(5500);
            // The unit switched off: its end of the connection closes and reads return no bytes.
            standIn.Dispose();
            // Half a second for the link to see the closed line before measuring.
            Thread.Sleep(500);
            TimeSpan before = Process.GetCurrentProcess().TotalProcessorTime;
            Thread.Sleep(1000);
            // The whole process's processor time over one second must stay under 300 ms; reads
            // that keep spinning on the closed line would exceed that.
            TimeSpan used = Process.GetCurrentProcess().TotalProcessorTime - before;

            Assert.True(used < TimeSpan.FromMilliseconds(300), "processor time in 1 s: " + used);
        }

        /// <summary>
        /// An Ethernet line whose Write returns only once the unit has answered a numbered packet, and
        /// after which the unit falls silent, so its answer is the only one.
        /// </summary>
        private class LineAnsweredDuringTheWrite : PhysicalConnection
        {
            private readonly EthernetConnection line;
            private readonly UnitStandIn unit;

            public LineAnsweredDuringTheWrite(ConnectionSettings settings, UnitStandIn unit)
            {
                // Wraps a real EthernetConnection and passes Open, Close and Read straight through
                // to it.
                line = new EthernetConnection(settings.EthernetAddress, settings.EthernetPort);
                this.unit = unit;
            }

            public override bool Open() { return line.Open(); }
            public override void Close() { line.Close(); }
            public override bool Read(byte[] buffer, int offset, int count) { return line.Read(buffer, offset, count); }

            public override bool Write(byte[] buffer, int offset, int count)
            {
                int answered = unit.Commands.Count;
                bool written = line.Write(buffer, offset, count);
                if (buffer[153] != 0)
                {
                    WaitUntil(() => unit.Commands.Count > answered);
                    unit.FallSilent();
                    Thread.Sleep(300);
                }
                return written;
            }
        }

        private Xo4UnitPacket Connect(int msBeforeCommLoss)
        {
            ConnectionSettings settings = new ConnectionSettings();
            settings.ConnectionType = ConnectionType.Tcp;
            settings.EthernetAddress = IPAddress.Loopback;
            settings.EthernetPort = standIn.Port;
            settings.MsBeforeCommLoss = msBeforeCommLoss;

            Xo4UnitPacket initialPacket = null;
            Assert.True(commLayer.Connect(settings, ref initialPacket));
            return initialPacket;
        }

        /// <summary>The connection dialog on Ethernet 127.0.0.1 at a port nothing listens on.</summary>
        private ConnectionSetupForm ShowSetupForm(out ConnectionSettings settings)
        {
            settings = new ConnectionSettings();
            settings.ConnectionType = ConnectionType.Ethernet;
            settings.EthernetAddress = IPAddress.Parse("127.0.0.1");
            // FreePort gives a port nothing listens on, so the form's first connect fails.
            settings.EthernetPort = FreePort();
            ConnectionSetupForm form = new ConnectionSetupForm();
            form.ConnectionSettings = settings;
            form.CommLayer = commLayer;
            form.Show();
            return form;
        }

        /// <summary>
        /// CommLayer's timeout thread reads Application.Instance.ApplicationConfiguration (culture, auto
        /// reconnect). The Application constructor runs the whole program, so both objects are set bare.
        /// </summary>
        private static void SetApplicationConfiguration()
        {
            // Creates Application and its configuration without their constructors. It sets the
            // culture to invariant and turns auto reconnect on through their properties, then
            // stores the object in the static instance field. Auto reconnect being on is what lets
            // the loss tests see the line come back.
            Type applicationType = typeof(Dralavex.Pos.Application.Application);
            object application = FormatterServices.GetUninitializedObject(applicationType);
            FieldInfo configurationField = applicationType.GetField("applicationConfiguration", BindingFlags.Instance | BindingFlags.NonPublic);
            object configuration = FormatterServices.GetUninitializedObject(configurationField.FieldType);
            configurationField.FieldType.GetProperty("CurrentCulture").SetValue(configuration, CultureInfo.InvariantCulture);
            configurationField.FieldType.GetProperty("AutoReconnectEnabled").SetValue(configuration, true);
            configurationField.SetValue(application, configuration);
            applicationType.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, application);
        }

        /// <summary>
        /// A link whose connect fails with an error, as a busy port or a failing network gives it.
        /// </summary>
        private class FailingCommLayer : CommLayer
        {
            public override bool Connect(ConnectionSettings settings, ref Xo4UnitPacket initialPacket)
            {
                // Every Connect throws, whatever the settings.
                throw new System.IO.IOException("The port is in use.");
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener reads it back and stops, so
            // the port is known and nothing listens on it.
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static T Field<T>(object target, string field)
        {
            // Reads a non-public instance field by name; a misspelt name makes GetField return
            // null and the call throw.
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Click(Form form, string button) { Field<Button>(form, button).PerformClick(); }

        private static object CallInternal(object target, string method, params object[] arguments)
        {
            // Invokes a non-public instance method. Values the method writes to out or ref
            // parameters are copied back into arguments, which is how callers read them.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        private static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static KeyValuePair<TKey, TValue> Pair<TKey, TValue>(TKey key, TValue value)
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }

        private static void WaitUntil(Func<bool> condition)
        {
            // Polls every 20 ms on the calling thread and fails the test after 10 s. Unlike a
            // plain wait it asserts by itself, so callers need no check afterwards.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out waiting for the link");
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// Serial AUTO (DetectPort) on the unit stand-in's pty; no CommLayer is joined.
    /// </summary>
    public class SerialAutoDetectTests
    {
        [Fact]
        public void AutoDetectClosesASilentPortAndFindsTheUnitOnceItAnswers()
        {
            using (UnitStandIn serialUnit = new UnitStandIn(0))
            {
                string port = serialUnit.StartSerial();
                // Silent from the start, so every try of the echo request goes unanswered.
                serialUnit.FallSilent();
                // DetectPort.Scan's steps for one port: open, echo request (3 tries), close in finally.
                Assert.False(DetectOnPort(port));
                serialUnit.Resume();
                Assert.True(DetectOnPort(port));
            }
        }

        [Fact]
        public void AutoDetectFindsAUnitThatAnswersOnlyARetry()
        {
            using (UnitStandIn serialUnit = new UnitStandIn(0))
            {
                string port = serialUnit.StartSerial();
                // Which of two pending reads takes an answer is up to the scheduler, so a few rounds.
                for (int round = 0; round < 10; round++)
                {
                    // The first echo request goes unanswered; the unit answers the retries.
                    serialUnit.FallSilent();
                    // Resume fires 300 ms in, while the first request is still pending; each try
                    // waits up to 750 ms.
                    using (new System.Threading.Timer(state => serialUnit.Resume(), null, 300, Timeout.Infinite))
                    {
                        Assert.True(DetectOnPort(port), "round " + round);
                    }
                }
            }
        }

        [Fact]
        public void SerialReadEndsOnceTheUnitsSideIsGone()
        {
            // Opens /dev/ptmx as the unit's master side of a new pty, with a one-byte buffer.
            FileStream unitSide = new FileStream("/dev/ptmx", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            int master = (int)unitSide.SafeFileHandle.DangerousGetHandle();
            // grantpt and unlockpt make the slave side usable. ptsname gives the slave's path,
            // which SerialPortConnection opens as the program's line.
            Assert.True(grantpt(master) == 0 && unlockpt(master) == 0);
            SerialPortConnection line = new SerialPortConnection(Marshal.PtrToStringAnsi(ptsname(master)));
            Assert.True(line.Open());
            // The unit's end of the pty closes, as a cable pulled: reads then return no bytes.
            unitSide.Close();
            bool? result = null;
            // Read runs on its own thread, so a read that never returns cannot block the test. An
            // exception is swallowed and leaves result null.
            Thread reader = new Thread(() =>
            {
                try { result = line.Read(new byte[157], 0, 157); }
                catch (Exception) { }
            });
            reader.IsBackground = true;
            reader.Start();
            // Waits at most 3 s for the read to end.
            bool ended = reader.Join(3000);
            line.Close();

            Assert.True(ended);
            // A null result, from an exception, also fails this assert, so the read must end and
            // return false.
            Assert.False(result);
        }

        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);

        private static bool DetectOnPort(string port)
        {
            // Calls DetectPort's private static methods by reflection in the order open, send and
            // receive, then close.
            Func<string, object[], object> call = (method, arguments) =>
                typeof(DetectPort).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, arguments);
            object[] open = { port, null };
            // Open writes the port handle into open[1], which SendAndReceive and Close then take.
            Assert.True((bool)call("Open", open));
            DetectPort.Xo4Packet157Bytes response = new DetectPort.Xo4Packet157Bytes();
            try
            {
                object request = typeof(DetectPort).GetField("EchoRequestPacket", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // Success needs a reply within 3 tries of 750 ms each and byte 2 of the reply
                // equal to 0x49. Close runs in finally even when an invoke throws.
                return (bool)call("SendAndReceive", new object[] { open[1], request, response, 750, 3 }) && response.GetDataByteAt(2) == 0x49;
            }
            finally
            {
                call("Close", new object[] { open[1] });
            }
        }
    }

    /// <summary>
    /// EventQueue in a process of its own, as the program creates its queues.
    /// </summary>
    public class EventQueueProcessTests
    {
        [Fact]
        public void ProcessEndsWithItsMainThreadOnceItHasAnEventQueue()
        {
            string program = typeof(EventQueue).Assembly.Location;
            string exe = Path.Combine(Path.GetTempPath(), "eventqueue-" + Guid.NewGuid().ToString("N") + ".exe");
            // A one-line program that only constructs an EventQueue is compiled against the
            // program's assembly into a uniquely named temp exe.
            CompilerParameters parameters = new CompilerParameters(new[] { program }, exe);
            parameters.GenerateExecutable = true;
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "class Start { static void Main() { new Dralavex.Pos.Xo4Unit.Layers.EventQueue(); } }");
            Assert.Empty(compiled.Errors);

            // Runs under mono with MONO_PATH set to the assembly's folder, so the exe finds the
            // assembly it references.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"");
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_PATH"] = Path.GetDirectoryName(program);
            bool ended;
            using (Process process = Process.Start(start))
            {
                // A process still running after 10 s is killed, so the test leaves nothing running
                // before its assert fails.
                ended = process.WaitForExit(10000);
                if (!ended)
                    process.Kill();
            }
            // The temp exe is deleted whether or not the process ended.
            File.Delete(exe);

            Assert.True(ended);
        }
    }
}
