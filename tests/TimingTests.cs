/*
 * Drives the timing plug-in through the host's own loading path. Create reads the descriptor
 * beside the timing assembly, loads the assembly it names, exposes a FakeUnit as the unit
 * controller service, and wraps the new instance in the host's PlugIn. Every call that touches
 * plug-in objects or forms goes through OnUi, which marshals onto the one background thread that
 * StartUiThread starts with a message loop, so timers tick and modal dialogs run there. Tests
 * press actions, read the text of the timer windows, and round-trip the settings bytes through
 * Load and Unload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.Core;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.PlugIns.Timing;
using Dralavex.Pos.Unit.Interfaces;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>
    /// 005: the timing plug-in as the host joins it: made from its descriptor, wrapped in the host's
    /// PlugIn, handed a unit through the host's ServiceManager, and run on one UI thread with a message
    /// loop (the timers tick there). The PC sound needs MONO_IOMAP=all, as the program does.
    /// </summary>
    [Collection("Application.Instance")]
    public class TimingPlugInTests
    {
        /// <summary>
        /// Acts as both the unit and its nurse-call controller. It records each sound number and
        /// each call duration for the asserts; begin and end record nothing.
        /// </summary>
        private class FakeUnit : IXo4Unit, INurseCallController
        {
            public readonly List<int> Sounds = new List<int>();
            public readonly List<int> Calls = new List<int>();
            /// <summary>
            /// Returns itself, so nurse calls reached through the unit land in the same Calls list.
            /// </summary>
            public INurseCallController NurseCall { get { return this; } }
            public void PlaySound(int sound) { Sounds.Add(sound); }
            public void MakeNurseCall(int ms) { Calls.Add(ms); }
            public void BeginNurseCall() { } public void EndNurseCall() { }
        }

        /// <summary>
        /// Common prefix of the stopwatch actions' reference names; each test appends the action's
        /// own name.
        /// </summary>
        private const string StopWatch = "Dralavex.Pos.PlugIns.Timing.";
        /// <summary>
        /// Static, so every test in the class shares one UI thread and its message loop, created
        /// once when the class is first used.
        /// </summary>
        private static readonly Control ui = StartUiThread();
        /// <summary>
        /// A new FakeUnit per test, because xUnit makes a fresh instance of the class for each
        /// test, so Sounds and Calls start empty.
        /// </summary>
        private readonly FakeUnit unit = new FakeUnit();

        /// <summary>
        /// The control is created on the new thread, so its handle belongs to that thread and
        /// Invoke on it runs there. The ready event holds the caller until the handle exists,
        /// because Invoke before CreateControl has no thread to marshal to. Application.Run with no
        /// form keeps the loop going, and IsBackground lets the process exit without ending it.
        /// </summary>
        private static Control StartUiThread()
        {
            Control control = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(delegate()
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                System.Windows.Forms.Application.Run();
            }) { IsBackground = true };
            thread.Start();
            ready.WaitOne();
            return control;
        }

        /// <summary>
        /// Runs the function synchronously on the UI thread and casts the result back to T; an
        /// exception thrown there surfaces in the calling test.
        /// </summary>
        private static T OnUi<T>(Func<T> function) { return (T)ui.Invoke(function); }

        /// <summary>
        /// Polls the condition on the UI thread up to 50 times, 100 ms apart, so it gives up after
        /// about five seconds. It returns false rather than failing and leaves the assert to the
        /// caller.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 50; i++)
            {
                if (OnUi(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        private IPlugIn Create()
        {
            // The descriptor file timing.pos.xml is looked up in the folder of the timing
            // assembly, and the assembly the descriptor names is loaded from that same folder.
            string folder = Path.GetDirectoryName(typeof(TimingPlugIn).Assembly.Location);
            PlugInDescriptor descriptor = PlugInDescriptor.ReadDescriptor(folder, Path.Combine(folder, "timing.pos.xml"));
            descriptor.Assembly = Assembly.LoadFrom(Path.Combine(folder, descriptor.AssemblyFile));
            // A fresh ServiceManager exposes this test's FakeUnit under the unit controller's
            // name. The plug-in is given this manager before it is wrapped.
            Dralavex.Pos.Application.ServiceManager services = new Dralavex.Pos.Application.ServiceManager();
            services.Expose(new PosService("XO_CARE_XO_4_UNIT_CONTROLLER", unit));
            // Creation and wrapping happen on the UI thread, so any forms or timers the plug-in
            // builds belong to that thread.
            return OnUi<IPlugIn>(delegate
            {
                IPlugIn source = (IPlugIn)descriptor.Assembly.CreateInstance(descriptor.Type);
                source.ServiceManager = services;
                return new PlugIn(source, descriptor);
            });
        }

        private IPlugIn Load(Settings settings)
        {
            IPlugIn plugIn = Create();
            // Null settings go through as null bytes; otherwise they are serialized to the byte
            // form the host stores. The delegate returns 0 only so it fits OnUi's Func<T>.
            OnUi(delegate { plugIn.Load(1, settings == null ? null : SerializationUtillity.Serialize(settings)); return 0; });
            return plugIn;
        }

        private static Settings Unload(IPlugIn plugIn)
        {
            byte[] configuration = null;
            // The plug-in fills configuration through the ref argument, and the bytes are
            // deserialized against the assembly that defines Settings.
            OnUi(delegate { plugIn.Unload(ref configuration); return 0; });
            return (Settings)SerializationUtillity.Deserialize(configuration, typeof(Settings).Assembly);
        }

        /// <summary>
        /// Timer numbers are 1-based and Actions is 0-based, so timer 1 is Actions[0]. The cast
        /// requires those first actions to be StartStopTimerAction.
        /// </summary>
        private static AlarmForm Timer(IPlugIn plugIn, int number) { return ((StartStopTimerAction)plugIn.Actions[number - 1]).AlarmForm; }

        /// <summary>
        /// Gives the text of the window's first control while the form is visible, and null when
        /// the form is null or hidden, so null means the window is closed.
        /// </summary>
        private static string Shown(Form form) { return form != null && form.Visible ? form.Controls[0].Text : null; }

        /// <summary>Runs the action as the host does for a bound input; reads the window in the same step.</summary>
        private static string Press(IPlugIn plugIn, string referenceName, Form form)
        {
            // Every action with a matching reference name runs. The window is read inside the same
            // Invoke, so no timer tick can change the text between the press and the reading.
            return OnUi(delegate
            {
                foreach (IAction action in plugIn.Actions)
                {
                    if (action.ReferenceName == referenceName) action.Execute();
                }
                return Shown(form);
            });
        }

        private static Form OpenForm(Func<Form, bool> match) { return System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(match); }

        private static Form ShownStopWatch() { return OnUi(() => OpenForm(form => form is StopWatchForm && form.Visible)); }

        /// <summary>
        /// Converts the action's image to bytes with ImageConverter, so two icons can be compared
        /// by content; the cast requires the action to be IDisplayable.
        /// </summary>
        private static byte[] Bytes(IAction action) { return (byte[])new ImageConverter().ConvertTo(((IDisplayable)action).Image, typeof(byte[])); }

        [Fact]
        public void TimerButtonShowsItsTimeAndPressesStartAndStopItsWindow()
        {
            IPlugIn plugIn = Load(null);

            // 01:00 and 02:00 drawn on the same icon
            Assert.NotEqual(Bytes(plugIn.Actions[0]), Bytes(plugIn.Actions[1]));
            // With the default settings timer 1 shows one minute on the first press. The second
            // press closes the window, so Shown returns null.
            Assert.Equal(" 01:00 ", Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
            Assert.Null(Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
        }

        [Fact]
        public void TimerAtZeroSoundsOnTheUnitMakesTheCallAndCloses()
        {
            Settings settings = new Settings();
            // One second and a call on timer 1; everything else keeps its default.
            settings.AlarmSettings1.Seconds = 1;
            settings.AlarmSettings1.MakeCall = true;
            IPlugIn plugIn = Load(settings);

            // A null form, because only the press matters here; the window is read later.
            Press(plugIn, "Start/stop timer 1", null);

            // Waits for the window to close on its own once the count reaches zero.
            Assert.True(WaitFor(() => Shown(Timer(plugIn, 1)) == null));
            // Exactly one sound reached the unit, and it is sound number 1. There is also exactly
            // one nurse call.
            Assert.Equal(1, Assert.Single(unit.Sounds));
            Assert.Single(unit.Calls);
            // one press after the end starts it again, the next stops it
            Assert.Equal(" 00:01 ", Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
            Assert.Null(Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
        }

        [Fact]
        public void TimerAtZeroPlaysItsPcSoundAndStaysOpen()
        {
            // A temp file receives the log of sound calls, which the test reads to see which sound
            // the PC played.
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("WINMM_STANDIN_LOG", log);
            Settings settings = new Settings();
            settings.AlarmSettings2.Seconds = 1;
            // Timer 2 plays its sound on the PC rather than on the unit, and its window stays open
            // at zero.
            settings.AlarmSettings2.PlaySoundOnUnit = false;
            settings.AlarmSettings2.AutoCloseWindow = false;
            IPlugIn plugIn = Load(settings);

            Press(plugIn, "Start/stop timer 2", null);

            // Polls the log until timer 2's wave file shows up in it.
            Assert.True(WaitFor(() => File.ReadAllText(log).Contains("/Sounds/Sound2.wav")));
            // The window still shows zero because AutoCloseWindow is off.
            Assert.Equal(" 00:00 ", OnUi(() => Shown(Timer(plugIn, 2))));
            Assert.Empty(unit.Sounds);
            // an event sound goes out under its alias alone
            typeof(TimingPlugIn).Assembly.GetType("Dralavex.Pos.PlugIns.Timing.Sound").GetMethod("PlaySoundEvent")
                .Invoke(null, new object[] { "SystemExclamation" });
            Assert.Contains("PlaySound SystemExclamation flags=", File.ReadAllText(log));
            // The second press closes timer 2's window before the cleanup.
            Press(plugIn, "Start/stop timer 2", null);
            // Clears the variable so later tests do not log to the deleted file.
            Environment.SetEnvironmentVariable("WINMM_STANDIN_LOG", null);
            File.Delete(log);
        }

        [Fact]
        public void TimerSetupChangesTheTimersOnlyAfterOk()
        {
            IPlugIn plugIn = Load(null);
            Assert.True(plugIn.HasOptions);

            // Cancel must leave timer 1 at its default minute, as the next press shows.
            TimerSetup(plugIn, "cancel");
            Assert.Equal(" 01:00 ", Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
            // OK is clicked while timer 1's window is open.
            TimerSetup(plugIn, "ok");

            // the running timer keeps its settings; the next start counts from the new value
            Assert.Null(Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
            // The restart counts from the 5 seconds the dialog set.
            Assert.Equal(" 00:05 ", Press(plugIn, "Start/stop timer 1", Timer(plugIn, 1)));
            AlarmSettings kept = Unload(plugIn).AlarmSettings1;
            // The dialog's values come back from Unload in the order Seconds, SoundNumber,
            // PlaySoundOnUnit, AutoCloseWindow, MakeCall. The dialog left AutoCloseWindow
            // untouched.
            Assert.Equal(new object[] { 5, 2, false, true, true }, new object[] { kept.Seconds, kept.SoundNumber, kept.PlaySoundOnUnit, kept.AutoCloseWindow, kept.MakeCall });
        }

        /// <summary>Opens Options as the host does, sets timer 1 to 5 s, sound 3 on the PC, with a call, and closes with the button.</summary>
        private static void TimerSetup(IPlugIn plugIn, string button)
        {
            // BeginInvoke rather than Invoke, because ShowOptions blocks in the modal dialog and
            // the test thread must stay free to find and drive the form.
            IAsyncResult showing = ui.BeginInvoke((MethodInvoker)plugIn.ShowOptions);
            Form form = null;
            // Waits until the visible dialog titled Timer setup appears and captures it in form.
            Assert.True(WaitFor(() => (form = OpenForm(f => f.Text == "Timer setup" && f.Visible)) != null));
            OnUi(delegate
            {
                // Controls.Find searches nested controls by name; indexing [0] throws if a name is
                // not found.
                Func<string, Control> find = name => form.Controls.Find(name, true)[0];
                ((NumericUpDown)find("value1")).Value = 5;
                ((ComboBox)find("sound1")).SelectedIndex = 2;
                ((CheckBox)find("playSoundOnUnit1")).Checked = false;
                ((CheckBox)find("makeCall1")).Checked = true;
                ((Button)find(button)).PerformClick();
                return 0;
            });
            // Returns once ShowOptions has come back, after the clicked button ended the dialog.
            ui.EndInvoke(showing);
        }

        [Fact]
        public void StopwatchCountsStopsResetsAndCloses()
        {
            IPlugIn plugIn = Load(null);

            // The start action opens the stopwatch window, which ShownStopWatch then finds.
            Press(plugIn, StopWatch + "StartStopWatchAction", null);
            Form form = ShownStopWatch();
            // Waits until one second has been counted.
            Assert.True(WaitFor(() => Shown(form) == " 00:01 "));
            // The text at the moment of stopping, read in the same invoke as the stop.
            string stopped = Press(plugIn, StopWatch + "StopStopWatchAction", form);
            // After 1.5 s the text must be unchanged, so the stopwatch has stopped and is not
            // merely late to redraw.
            Thread.Sleep(1500);
            Assert.Equal(stopped, OnUi(() => Shown(form)));
            Assert.Equal(" 00:00 ", Press(plugIn, StopWatch + "ResetStopWatchAction", form));
            Assert.Null(Press(plugIn, StopWatch + "CloseStopWatchAction", form));
        }

        [Fact]
        public void WindowPositionsAndTimesSurviveUnloadAndLoad()
        {
            Settings settings = new Settings();
            // 90 seconds, so the reloaded timer shows 01:30.
            settings.AlarmSettings1.Seconds = 90;
            IPlugIn plugIn = Load(settings);
            Press(plugIn, "Start/stop timer 1", null);
            Press(plugIn, StopWatch + "StartStopWatchAction", null);
            Form stopWatch = ShownStopWatch();
            // Both windows are moved while open; their positions must come back through the
            // settings.
            OnUi(() => Timer(plugIn, 1).Location = new Point(100, 120));
            OnUi(() => stopWatch.Location = new Point(300, 320));

            // The settings from Unload go straight into a new plug-in instance.
            IPlugIn reloaded = Load(Unload(plugIn));

            Assert.Equal(" 01:30 ", Press(reloaded, "Start/stop timer 1", Timer(reloaded, 1)));
            Assert.Equal(new Point(100, 120), OnUi(() => Timer(reloaded, 1).Location));
            Press(reloaded, StopWatch + "StartStopWatchAction", null);
            Assert.Equal(new Point(300, 320), OnUi(() => ShownStopWatch().Location));
            Unload(reloaded);
        }

        [Fact]
        public void CorruptSettingsGiveTheSerializationErrorAndTheDefaults()
        {
            // Create only: Load is called below with bytes that cannot be deserialized.
            IPlugIn plugIn = Create();

            // The plug-in's message box is modal: the test closes it from outside, as a user would.
            IAsyncResult loading = ui.BeginInvoke((MethodInvoker)delegate { plugIn.Load(1, new byte[] { 1, 2, 3 }); });
            Form box = null;
            // Waits for the error box by its title.
            Assert.True(WaitFor(() => (box = OpenForm(form => form.Text == "Serialization error")) != null));
            OnUi(delegate { box.Close(); return 0; });
            // Returns once Load has finished after the box closed.
            ui.EndInvoke(loading);

            Settings settings = Unload(plugIn);
            // After the error the plug-in holds the defaults: timer 1 at 60 s and the stopwatch
            // location at (-1, -1).
            Assert.Equal(60, settings.AlarmSettings1.Seconds);
            Assert.Equal(new Point(-1, -1), settings.StopWatchLocation);
        }

        [Fact]
        public void EachExitUpdatesTheOneEntryTheHostStoresForThePlugIn()
        {
            // PlugInLoader and SystemController are built without running their constructors. Only
            // two fields are set: the single-AppDomain flag and an empty collection of stored
            // plug-in data.
            PlugInLoader loader = (PlugInLoader)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PlugInLoader));
            typeof(PlugInLoader).GetField("useSingleAppDomain", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader, true);
            SystemController system = (SystemController)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SystemController));
            typeof(SystemController).GetField("singleInstancePlugInDataCollection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(system, new SingleInstancePlugInDataCollection());
            // The static SystemController is swapped for the bare one and put back before the
            // assert, so a failing assert does not leave the bare one in place.
            SystemController before = Dralavex.Pos.PlugInManager.PlugInManager.SystemController;
            Dralavex.Pos.PlugInManager.PlugInManager.SystemController = system;

            // two program runs, each unloading the plug-in once at exit
            IPlugIn first = Load(null);
            OnUi(() => loader.Unload(first));
            IPlugIn second = Load(null);
            OnUi(() => loader.Unload(second));
            Dralavex.Pos.PlugInManager.PlugInManager.SystemController = before;

            // Two unloads of the same plug-in must leave one stored entry, not two.
            Assert.Single(system.SingleInstancePlugInDataCollection);
        }
    }
}
