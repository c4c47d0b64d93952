/*
 * Drives the navigation layer without starting the whole application. The constructor builds an
 * uninitialized Application with a PersistenceManager on a temporary folder and makes a Navigator
 * user current. It also installs a never-shown form as the hub's GUI thread form and a loader
 * built once from two plug-in folders, subscribes to SystemController's static events, and starts
 * a SystemController on the user's context graph. Tests feed inputs through Input or Press and
 * assert on the sounds, selections, shown plug-ins and map the handlers record, or on the
 * ContextController returned by Resting. Other tests call instrument windows and guides directly,
 * reaching private members by reflection. Dispose unloads and unsubscribes, since the static
 * events would otherwise keep calling this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Dralavex.Pos.Application;
using Dralavex.Pos.Application.Configurations;
using Dralavex.Pos.Application.Library;
using Dralavex.Pos.Application.Persistence;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Interfaces.Unit.Graph.Intermediate;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Unit.NavigationChange;
using Dralavex.Pos.Interfaces.Unit.References;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.Core;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.Xo4Unit;
using Dralavex.Pos.Xo4Unit.Instruments;
using Dralavex.Pos.Xo4Unit.Layers;
using Dralavex.Pos.Xo4Unit.UI;
using Xunit;
using Hub = Dralavex.Pos.PlugInManager.PlugInManager;
using PosApplication = Dralavex.Pos.Application.Application;

namespace Dralavex.Tests
{
    /// <summary>
    /// Context switching, pedal navigation, the bar's plug-in commands, navigation setup and the
    /// user's graph, through SystemController, ContextController and PlugInController on the shipped
    /// default user with the plug-ins of run/PlugIns. Inputs go in as Xo4Unit hands them on.
    /// </summary>
    [Collection("Application.Instance")]
    public class ContextNavigationTests : IDisposable
    {
        /// <summary>
        /// Assumes the application assembly sits three folders below the root that holds run/bin
        /// and run/PlugIns.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(PosApplication).Assembly.Location), "..", "..", ".."));
        /// <summary>
        /// Static, so every test in this class shares one data directory; the constructor stores a
        /// user file only while it is empty, so later tests reuse the first one's file.
        /// </summary>
        private static readonly string DataDirectory = Path.Combine(Path.GetTempPath(), "ContextNavigationTests." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Built on first use and shared by all tests, so each plug-in assembly is loaded into the
        /// process only once.
        /// </summary>
        private static readonly Lazy<PlugInLoader> Loader = new Lazy<PlugInLoader>(NewLoader);
        /// <summary>
        /// Used by Press to find a pedal's release by id, and as the input set of maps built in the
        /// tests.
        /// </summary>
        private static readonly Xo4UnitInputSet Inputs = new Xo4UnitInputSet();

        /// <summary>
        /// Kept for Dispose, since the constructor changes the process-wide current directory.
        /// </summary>
        private readonly string workingDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// Never shown; its window handle exists only so work marshalled to the GUI thread has a
        /// target on the test thread.
        /// </summary>
        private readonly Form guiThreadForm = new Form();
        /// <summary>
        /// Filled by the static event handlers in arrival order; a selection reads as index then
        /// activation, e.g. "1 True" when the second plug-in is activated.
        /// </summary>
        private readonly List<string> sounds = new List<string>();
        private readonly List<string> selections = new List<string>();
        private readonly User user;
        private SystemController system;
        /// <summary>
        /// Last plug-ins and map reported by ContextChangedEvent and StateChangedEvent; null until
        /// the first such event.
        /// </summary>
        private IPlugIn[] shownPlugIns;
        private TransitionMap shownMap;

        public ContextNavigationTests()
        {
            Directory.CreateDirectory(DataDirectory);
            // User.Create reads DefaultUsers/Default.posuser.cfg from the working directory.
            Environment.CurrentDirectory = Path.Combine(Root, "run", "bin");
            // The Application constructor is skipped, so only the persistence manager set here and
            // the static instance exist on it; every other field stays at its default.
            PosApplication application = (PosApplication)FormatterServices.GetUninitializedObject(typeof(PosApplication));
            SetField(application, "persistenceManager", new PersistenceManager(DataDirectory));
            typeof(PosApplication).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, application);
            // With no user file UserManager asks the user first; one stored user keeps it quiet.
            if (Directory.GetFiles(DataDirectory).Length == 0) application.PersistenceManager.StoreData("User.posuser.cfg", User.Create("User"));
            // Created from the default user file in run/bin, then made current through
            // UserManager's private field, without any logon.
            user = User.Create("Navigator");
            SetField(UserManager.Instance, "currentUser", user);

            // Reading Handle creates the window on this thread before the form is handed to the
            // hub.
            IntPtr handle = guiThreadForm.Handle;
            Hub.GuiThreadForm = guiThreadForm;
            // The hub uses the shared loader from NewLoader instead of scanning for plug-ins.
            typeof(Hub).GetField("plugInLoader", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Loader.Value);
            // The events are static, so each instance subscribes its own handlers here and Dispose
            // removes exactly these.
            SystemController.PlaySoundEvent += OnSound;
            SystemController.ContextChangedEvent += OnContextChanged;
            SystemController.StateChangedEvent += OnStateChanged;
            SystemController.SelectionChangedEvent += OnSelectionChanged;
            // Start asserts that Initialize succeeds, so a broken default user fails every test in
            // the class.
            system = Start(user);
        }

        public void Dispose()
        {
            // system is null when a test unloaded it and its restart did not complete.
            if (system != null) system.Unload();
            SystemController.PlaySoundEvent -= OnSound;
            SystemController.ContextChangedEvent -= OnContextChanged;
            SystemController.StateChangedEvent -= OnStateChanged;
            SystemController.SelectionChangedEvent -= OnSelectionChanged;
            guiThreadForm.Dispose();
            // Restored so other test classes see the original working directory.
            Environment.CurrentDirectory = workingDirectory;
        }

        [Fact]
        public void InstrumentForwardAndRestSwitchTheContextItsPlugInsAndTheGuideMap()
        {
            // Entering the motor-forward context raises ContextChangedEvent with its plug-ins and
            // StateChangedEvent with its map, which the handlers capture.
            system.Input(Xo4UnitInputSet.InstrumentMotorForward);

            Assert.Equal("Micro motor forward", system.CurrentContextState);
            Assert.Empty(shownPlugIns);
            // Nothing to activate there, so the guides show the context's own map, not Timing's.
            Assert.IsType<ActivateAction>(shownMap[Xo4UnitInputSet.Down].Container);

            system.Input(Xo4UnitInputSet.InstrumentsResting);

            Assert.Equal("All instruments resting", system.CurrentContextState);
            Assert.Equal(new[] { "Timing" }, shownPlugIns.Select(p => p.Name));
            // Back at rest, the guide map is the very object of the first plug-in's current state,
            // Timing's, not a copy.
            Assert.Same(Resting.PlugInControllers[0].CurrentState.TransitionMap, shownMap);
        }

        #region Instrument windows and screen guides

        [Fact]
        public void AJoystickGuideClosedFromTheMenuStaysClosedOnTheNextStateChange()
        {
            // The guides read their skin from the application configuration.
            SetField(PosApplication.Instance, "applicationConfiguration", ApplicationConfiguration.Default);
            // A joystick direction with a function, as a plug-in's map gives it.
            TransitionMap map = new TransitionMap(Inputs);
            // Reuses the transition the current map has on Down, so the guide has a function to
            // show on north.
            map[Xo4UnitInputSet.JoystickNorth] = shownMap[Xo4UnitInputSet.Down];
            using (JoystickScreenGuideForm guide = new JoystickScreenGuideForm())
            {
                guide.Show();
                // A state change with a function on a direction shows the guide.
                guide.OnStateChanged(this, map);
                Assert.True(guide.Visible);

                // The window menu's joystick guide entry.
                guide.OnOpenClose(this, EventArgs.Empty);
                // After the menu closed it, a state change with the same map must not reopen it;
                // only the next menu toggle does.
                guide.OnStateChanged(this, map);

                Assert.False(guide.Visible);
                guide.OnOpenClose(this, EventArgs.Empty);
                Assert.True(guide.Visible);
            }
        }

        [Fact]
        public void GuidesAndInstrumentWindowsHideOnAUsersCloseButCloseOnApplicationExit()
        {
            // The guides read their skin from the application configuration.
            SetField(PosApplication.Instance, "applicationConfiguration", ApplicationConfiguration.Default);
            // Each window is shown and closed as a user would close it.
            foreach (Form window in new Form[] { new FootControlScreenGuideForm(), new JoystickScreenGuideForm(), new OsseoMotorInstrumentWindow(),
                new MotorInstrumentWindow(), new MotorMxInstrumentWindow(), new TurbineInstrumentWindow(), new ScalerInstrumentWindow(), new LampInstrumentWindow() })
            {
                window.Show();
                // A user's close must only hide the window, not dispose it, so it can be shown
                // again.
                window.Close();
                Assert.False(window.IsDisposed || window.Visible);

                window.Show();
                // What Application.Exit asks each open form under Mono (CloseReason.ApplicationExitCall).
                bool cancelled = (bool)typeof(Form).GetMethod("FireClosingEvents", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(window, new object[] { CloseReason.ApplicationExitCall, false });
                // A window whose closing handler cancels here would block Application.Exit.
                Assert.False(cancelled, window.GetType().Name + " cancels the application exit");
                // Disposed explicitly, since the earlier Close only hid it.
                window.Dispose();
            }
        }

        [Fact]
        public void TheOsseoWindowShowsTheWaterOfTheSelectedSprayLevel()
        {
            // Three distinct water values, 10, 20 and 30, so the expected 20 can only come from
            // the second spray level.
            OsseoMotorProgram program = new OsseoMotorProgram();
            program.Name = "Tap";
            program.ContraAngle = new ContraAngle();
            program.ContraAngle.GearRatio = new GearRatio(20, 1);
            program.ContraAngle.HeadGearRatio = new GearRatio(1, 1);
            program.SprayWaterLevel1 = 10;
            program.SprayWaterLevel2 = 20;
            program.SprayWaterLevel3 = 30;
            OsseoMotorCurrentValueSet values = new OsseoMotorCurrentValueSet();
            // The second spray level, as the selection encodes it (Spray25 + level - 1).
            values.CurrentSpraySelect = SprayLevel.Spray55;
            using (OsseoMotorInstrumentWindow window = new OsseoMotorInstrumentWindow())
            {
                window.Initialize(program, values);

                // The bottom panel and its water label are private fields, read by reflection.
                InstrumentWindowBottomOsseoMotor bottom = GetField<InstrumentWindowBottomOsseoMotor>(window, "bottom");
                // Spray55 selects level 2, so SprayWaterLevel2, shown as "20", is expected rather
                // than 10 or 30.
                Assert.Equal("20", GetField<Label>(bottom.WaterSmallBox, "lb_water").Text);
            }
        }

        [Fact]
        public void TheHandPieceRowShowsTheHeadNameBesideTheName()
        {
            // A borderless, topmost form at a fixed place, sized to the control, so the screen
            // capture reads this control's pixels and nothing drawn over it.
            using (Form form = new Form())
            {
                InstrumentWindowMiddle middle = new InstrumentWindowMiddle();
                middle.HeadName = "HEAD";
                middle.Name = "NAME";
                form.FormBorderStyle = FormBorderStyle.None;
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(100, 100);
                form.ClientSize = middle.Size;
                form.TopMost = true;
                form.Controls.Add(middle);
                form.Show();

                // The head name's half of the middle row, and the name's half, as drawn on screen.
                Rectangle headName = middle.RectangleToScreen(new Rectangle(0, middle.Height / 3, middle.Width / 2, middle.Height / 3));
                // Both halves of the middle third of the height: a 300 by 90 control gives (0, 30,
                // 150, 30) for the head name and (150, 30, 150, 30) for the name, turned into
                // screen coordinates.
                Rectangle name = middle.RectangleToScreen(new Rectangle(middle.Width / 2, middle.Height / 3, middle.Width / 2, middle.Height / 3));
                // Only the first check waits for painting, up to about 5 s through WaitFor; the
                // name is checked once right after.
                Assert.True(WaitFor(() => HasText(headName)), "the head name is not drawn");
                Assert.True(HasText(name), "the name is not drawn");
            }
        }

        [Fact]
        public void TheOsseoPictureBoxOverlayDrawsTheTextOfItsOnlyLabel()
        {
            using (InstrumentWindowBottomOsseoMotor bottom = new InstrumentWindowBottomOsseoMotor())
            using (PictureBox box = new PictureBox())
            using (Bitmap bitmap = new Bitmap(60, 30))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // A single black label filling the 60 by 30 box, as the handler under test expects
                // only one.
                Label label = new Label();
                label.Text = "35";
                label.ForeColor = Color.Black;
                label.Bounds = new Rectangle(0, 0, 60, 30);
                box.Controls.Add(label);
                // The Tag holds the zero value of the private nested OverlayLabel enum, built with
                // Enum.ToObject since the type cannot be named here.
                box.Tag = Enum.ToObject(typeof(InstrumentWindowBottomOsseoMotor).GetNestedType("OverlayLabel", BindingFlags.NonPublic), 0);
                graphics.Clear(Color.White);

                // The private paint handler is called directly with a Graphics over the bitmap, so
                // its output is read without any screen.
                typeof(InstrumentWindowBottomOsseoMotor).GetMethod("PictureBox_CustomPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(bottom, new object[] { box, new PaintEventArgs(graphics, new Rectangle(0, 0, 60, 30)) });

                // Passes if any of the 1800 pixels, x = i % 60 and y = i / 60, is darker than
                // brightness 0.5, meaning black text was drawn on the white background.
                Assert.Contains(Enumerable.Range(0, 60 * 30), i => bitmap.GetPixel(i % 60, i / 60).GetBrightness() < 0.5f);
            }
        }

        #endregion

        [Fact]
        public void ReturningToAContextWithoutAnEnterHandlerActivatesThePlugInItMarksActive()
        {
            // ContextEnter is static and Timing's instance outlives the test, so both are saved
            // here and restored in finally.
            ContextStateEventHandler enter = ContextState.ContextEnter;
            IPlugIn timing = Resting.PlugIns[0];
            object timingBase = GetField<object>(timing, "plugInBase");
            CallLog calls = new CallLog();
            ContextState.ContextEnter = null;
            // Timing's plugInBase becomes a CallLog, so each call its context makes is recorded by
            // name.
            SetField(timing, "plugInBase", calls);
            try
            {
                system.Input(Xo4UnitInputSet.InstrumentMotorForward);
                system.Input(Xo4UnitInputSet.InstrumentsResting);

                // Leaving rest deactivates Timing; coming back with no enter handler, the context
                // selects and then activates the plug-in it marked active, in that order.
                Assert.Equal(new[] { "Deactivated", "Selected", "Activated" }, calls.Calls);
            }
            finally
            {
                ContextState.ContextEnter = enter;
                SetField(timing, "plugInBase", timingBase);
            }
        }

        [Fact]
        public void PedalsDeactivateStepJumpAndActivateWithClickAndWrongSounds()
        {
            // Resting now holds Timing at index 0 and Foot mouse at index 1, with a short-cut on
            // East.
            AddFootMouseWithShortCut();

            // Each pedal is pressed and released through Press, in this order.
            foreach (Xo4UnitInput pedal in new[] { Xo4UnitInputSet.Down, Xo4UnitInputSet.Right, Xo4UnitInputSet.Left,
                Xo4UnitInputSet.East, Xo4UnitInputSet.Down, Xo4UnitInputSet.North, Xo4UnitInputSet.Down }) Press(pedal);

            // Timing off, next, previous, short-cut to the foot mouse, foot mouse off, nothing on
            // North, foot mouse on again.
            Assert.Equal(new[] { "0 False", "1 False", "0 False", "1 True", "1 False", "1 True" }, selections);
            // Every press clicks except North, which has no transition and plays Wrong.wav while
            // adding no selection: seven sounds, six selections.
            Assert.Equal(new[] { "Click.wav", "Click.wav", "Click.wav", "Click.wav", "Click.wav", "Wrong.wav", "Click.wav" }, sounds);
        }

        [Fact]
        public void OnePlugInInTreatmentIntermediateModeLeavesAnotherPlugInsStepsAlone()
        {
            // Timing's joystick North gets action id -21, mapped here to
            // DeactivateTreatmentStepPlugInAction, which puts Timing in treatment intermediate
            // mode.
            PlugInController timing = Resting.PlugInControllers[0];
            timing.ReferenceToActionMap[-21] = new DeactivateTreatmentStepPlugInAction();
            timing.CurrentState.TransitionMap[Xo4UnitInputSet.JoystickNorth] = new PlugInTransition(timing.Graph, timing.CurrentState, new ActionReference(timing.Graph.PlugIn, -21));
            AddFootMouseWithShortCut();
            PlugInController footMouse = Resting.PlugInControllers[1];
            PlugInState next = new PlugInState(footMouse.Graph, "Next");
            footMouse.Graph.States.Add(next);
            // Foot mouse gets a plain North step to a new state, so its step can be checked while
            // Timing is in that mode.
            footMouse.CurrentState.TransitionMap[Xo4UnitInputSet.North] = new PlugInTransition(footMouse.Graph, next);

            timing.Input(Xo4UnitInputSet.JoystickNorth);
            footMouse.Input(Xo4UnitInputSet.North);

            // Foot mouse's own step still happens despite Timing's mode.
            Assert.Same(next, footMouse.CurrentState);
        }

        [Fact]
        public void APedalFromTheUnitsThreadGetsThroughWhileTheBarMovesAPlugIn()
        {
            AddFootMouseWithShortCut();
            IPlugIn footMouse = Resting.PlugIns[1];

            // The unit's link thread presses Down while the GUI thread, busy before it serves the
            // Invoke, moves a plug-in.
            Thread unit = OnUnitThread(delegate { Press(Xo4UnitInputSet.Down); });
            // Gives the unit thread time to reach its Invoke before the GUI thread starts the
            // move.
            Thread.Sleep(500);
            try
            {
                // Under the watchdog, a deadlock between the move and the pending Invoke
                // interrupts this thread instead of hanging the run.
                WithWatchdog(delegate { system.MoveLeftInCurrentContext(footMouse); });
            }
            finally
            {
                // In finally, so the unit thread is served and checked even when the move failed.
                Serve(unit);
            }

            Assert.Equal(new[] { "Foot mouse", "Timing" }, Names(Resting));
            // The Down press, served after the move, deactivates the plug-in now at index 1, which
            // is Timing, since the move swapped the two.
            Assert.Equal(new[] { "1 False" }, selections);
        }

        [Fact]
        public void BarMovesMakesDefaultAndRemovesAPlugInWithItsShortCut()
        {
            AddFootMouseWithShortCut();
            IPlugIn footMouse = Resting.PlugIns[1];

            // Moving Foot mouse left swaps positions 0 and 1.
            system.MoveLeftInCurrentContext(footMouse);
            Assert.Equal(new[] { "Foot mouse", "Timing" }, Names(Resting));
            system.MakeDefaultInCurrentContext(footMouse);
            // Only one graph is default; MakeDefault moves the flag from Timing to Foot mouse.
            Assert.Equal(new[] { true, false }, Resting.PlugInControllers.Select(c => c.Graph.IsDefault));

            system.RemovePlugInFromCurrentContext(footMouse);

            Assert.Equal(new[] { "Timing" }, Names(Resting));
            // Removing the default plug-in hands the flag to the one that remains.
            Assert.True(Resting.PlugInControllers[0].Graph.IsDefault);
            // The removed plug-in's East short-cut is gone from the intermediate graph.
            Assert.Null(Resting.IntermediateGraph.InitialState.TransitionMap[Xo4UnitInputSet.East]);
        }

        [Fact]
        public void RemovingAPlugInClearsItsShortCutsOnEveryInputAndPassesTransitionsWithoutAction()
        {
            PlugInGraph added = AddFootMouseWithShortCut();
            IntermediateState s = Resting.IntermediateGraph.InitialState;
            // South gets a transition with no action and InstrumentPosition5 one whose action
            // points at the added plug-in, besides the East short-cut.
            s.AddTransition(Xo4UnitInputSet.South, s);
            s.AddTransition(Xo4UnitInputSet.InstrumentPosition5, s).Action = new IntermediateActionReference(added.PlugIn);

            system.RemovePlugInFromCurrentContext(Resting.PlugIns[1]);

            Assert.Equal(new[] { "Timing" }, Names(Resting));
            // Both transitions tied to the removed plug-in are cleared; the South one, having no
            // action, does not stop the removal.
            Assert.Null(s.TransitionMap[Xo4UnitInputSet.East]);
            Assert.Null(s.TransitionMap[Xo4UnitInputSet.InstrumentPosition5]);
        }

        [Fact]
        public void AnExportedPlugInFileFindsItsDescriptorAndImportsAsAnotherInstance()
        {
            PlugInGraph added = system.AddPlugInToCurrentContext(Descriptor("Foot mouse"));
            string file = Path.Combine(DataDirectory, "Foot mouse.slpd");

            // A clone is saved, so the exported graph is not the one the live controller uses.
            ExportedPlugInData.Save(file, "Foot mouse", null, "", (PlugInGraph)added.Clone());
            ExportedPlugInData exported = ExportedPlugInData.Load(file);
            // Import adds the loaded data to the current context as a further plug-in.
            PlugInGraph imported = system.Import(exported);

            // Load found the loader's own descriptor for the saved plug-in name, the same object,
            // not a copy.
            Assert.Same(Descriptor("Foot mouse"), exported.PlugInDescriptor);
            Assert.Equal(new[] { "Timing", "Foot mouse", "Foot mouse" }, Names(Resting));
            // The imported plug-in is another instance, not a second reference to the first Foot
            // mouse.
            Assert.False(imported.PlugIn.ReferencesSamePlugIn(added.PlugIn));
        }

        [Fact]
        public void ASingleInstancePlugInAddedAgainSharesTheLoadedInstance()
        {
            // Timing is added a second time; both positions hold the very same IPlugIn object.
            system.AddPlugInToCurrentContext(Descriptor("Timing"));

            Assert.Same(Resting.PlugIns[0], Resting.PlugIns[1]);
        }

        [Fact]
        public void SetupNavigationPutsActivationOfEveryGraphOnTheChosenPedal()
        {
            system.UpdateNavigationPreference(NavigationPreference.Simplified, Xo4UnitInputSet.B);

            // On B, the intermediate graph expects action id -2 and Timing's graph action id -1;
            // Down loses its intermediate transition.
            Assert.Equal(-2, Resting.IntermediateGraph.InitialState.TransitionMap[Xo4UnitInputSet.B].Action.ActionId);
            Assert.Null(Resting.IntermediateGraph.InitialState.TransitionMap[Xo4UnitInputSet.Down]);
            Assert.True(Resting.PlugInControllers[0].Graph.InitialState.TransitionMap[Xo4UnitInputSet.B].HasAction(-1));
            Press(Xo4UnitInputSet.B);
            // B now deactivates Timing at index 0.
            Assert.Equal(new[] { "0 False" }, selections);
            system.Input(Xo4UnitInputSet.InstrumentMotorForward);
            // The chosen pedal also reaches the context entered afterwards, not only the one that
            // was current.
            Assert.Equal(-2, system.GetCurrentContext().IntermediateGraph.InitialState.TransitionMap[Xo4UnitInputSet.B].Action.ActionId);
        }

        [Fact]
        public void AContextWithoutAnIntermediateGraphLoadsAndItsPedalsFindNothingToNavigate()
        {
            // Unloaded and nulled first, so Dispose does not unload the old controller again if
            // Start fails.
            system.Unload();
            system = null;
            user.ContextGraph.InitialState.IntermediateGraph = null;

            system = Start(user);
            selections.Clear();
            PlugInGraph added = system.AddPlugInToCurrentContext(Descriptor("Foot mouse"));
            // With no intermediate graph, CreateShortCut returns false.
            Assert.False(Resting.CreateShortCut(added.PlugIn));
            system.UpdateNavigationPreference(NavigationPreference.Simplified, Xo4UnitInputSet.B);
            Press(Xo4UnitInputSet.B);
            Press(Xo4UnitInputSet.Right);
            system.RemovePlugInFromCurrentContext(Resting.PlugIns[1]);

            Assert.Equal(new[] { "0 False" }, selections);
            // B still deactivates Timing and clicks; Right finds nothing to navigate to, plays
            // Wrong.wav and adds no selection.
            Assert.Equal(new[] { "Click.wav", "Wrong.wav" }, sounds);
            Assert.Equal(new[] { "Timing" }, Names(Resting));
        }

        [Fact]
        public void AFailedInitializeLeavesInputAcceptedAndTheLockFree()
        {
            system.Unload();
            // Emptying the last context's intermediate graph makes Initialize throw
            // IncompleteGraphException.
            ContextState last = user.ContextGraph.States[user.ContextGraph.States.Count - 1];
            last.IntermediateGraph.InitialState = null;

            Assert.Throws<IncompleteGraphException>(() => system.Initialize(user.ContextGraph, user.SingleInstancePlugInDataCollection));
            selections.Clear();
            Press(Xo4UnitInputSet.Down);

            // Input is still accepted after the failed Initialize: Down deactivates Timing in the
            // resting context.
            Assert.Equal(new[] { "0 False" }, selections);
            IPlugIn timing = Resting.PlugIns[0];
            // GetPlugInController on another thread must return within 5 s, which shows the lock
            // taken during Initialize was released.
            Thread other = OnUnitThread(delegate { system.GetPlugInController(timing); });
            Assert.True(other.Join(5000));
        }

        [Fact]
        public void AUsersPlugInsShortCutsAndNavigationComeBackAfterStoreAndLoad()
        {
            AddFootMouseWithShortCut();
            user.NavigationPreference = NavigationPreference.Classic;
            user.DefaultActivationDeactiationInput = Xo4UnitInputSet.A;

            // What the program does on save, exit and change of user.
            user.ContextGraph = system.GetData();
            system.Unload();
            system = null;
            PosApplication.Instance.PersistenceManager.StoreData("Navigator.posuser.cfg", user);
            bool converted;
            // The stored file is loaded back as a new User object, as a change of user would load
            // it.
            User loaded = (User)PosApplication.Instance.PersistenceManager.Load(Path.Combine(DataDirectory, "Navigator.posuser.cfg"), out converted);
            system = Start(loaded);

            Assert.Equal(NavigationPreference.Classic, loaded.NavigationPreference);
            Assert.Same(Xo4UnitInputSet.A, loaded.DefaultActivationDeactiationInput);
            Assert.Equal(new[] { "Timing", "Foot mouse" }, Names(Resting));
            IntermediateTransition east = Resting.IntermediateGraph.InitialState.TransitionMap[Xo4UnitInputSet.East];
            // The East short-cut points at the controller of the reloaded Foot mouse, not at one
            // from before Unload.
            Assert.Same(Resting.PlugInControllers[1], ((ShortCutAction)east.Container).PlugInController);
        }

        [Fact]
        public void AnInstrumentTypeChangedInTheSimulatorIsReportedAtItsPosition()
        {
            Xo4Unit unit = new Xo4Unit();
            unit.commLayer = StandaloneCommLayer.Instance;
            SetField(unit, "scanLayer", StandaloneScanLayer.Instance);
            // The simulator's start packet: motor, motor MX, osseo motor, turbine, camera.
            Xo4UnitPacket packet = new Xo4UnitPacket(new byte[200]);
            // A 200-byte packet with five instrument codes from offset 7; every other byte stays
            // zero.
            new byte[] { 1, 10, 9, 4, 6 }.CopyTo(packet.Bytes, 7);
            InstrumentSetup setup = InstrumentSetup.CreateInstrumentSetupFromPacket(unit, packet);
            try
            {
                Assert.Equal(Instrument.Motor, setup.GetInstrumentAtPosition(1));

                // The simulator's private handler reports position 1 as changed; the setup must
                // update position 1 and leave position 2 as it was.
                typeof(StandaloneScanLayer).GetMethod("StandaloneOnInstrumentChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(StandaloneScanLayer.Instance, new object[] { 1, Instrument.SCALER });

                Assert.Equal(Instrument.Scaler, setup.GetInstrumentAtPosition(1));
                Assert.Equal(Instrument.MotorMx, setup.GetInstrumentAtPosition(2));
            }
            finally
            {
                // StandaloneScanLayer.Instance is shared, so the setup is unsubscribed to stop it
                // receiving changes in later tests.
                StandaloneScanLayer.Instance.OnInstrumentChanged -= setup.HandleInstrumentChangedEvent;
            }
        }

        // A thread of its own, as the unit's link delivers inputs.
        private static Thread OnUnitThread(ThreadStart work)
        {
            Thread thread = new Thread(work);
            // A background thread, so one stuck in Invoke cannot keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        // Serves the GUI thread's messages (the unit thread's Invoke) until the thread ends.
        private static void Serve(Thread thread)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            // DoEvents runs the thread's queued Invoke on this thread; the loop gives up after 10
            // s and the assert then fails.
            while (thread.IsAlive && DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.False(thread.IsAlive);
        }

        // Runs the work on this (GUI) thread; a wait of more than 5 s is interrupted, so a deadlock
        // fails the test instead of hanging it. The GUI thread's messages are served afterwards
        // either way.
        private static void WithWatchdog(ThreadStart work)
        {
            Thread gui = Thread.CurrentThread;
            ManualResetEvent done = new ManualResetEvent(false);
            // Interrupt makes a blocked wait on the GUI thread throw ThreadInterruptedException,
            // failing the test.
            Thread watchdog = OnUnitThread(delegate { if (!done.WaitOne(5000)) gui.Interrupt(); });
            try
            {
                work();
            }
            finally
            {
                // Setting done stops the watchdog when the work ends in time, and Join ensures it
                // cannot interrupt later code.
                done.Set();
                watchdog.Join();
            }
        }

        /// <summary>
        /// Read afresh each time, since inputs and restarts change the current context.
        /// </summary>
        private ContextController Resting { get { return system.GetCurrentContext(); } }

        private static SystemController Start(User user)
        {
            SystemController started = new SystemController(Specification.GetSpecification());
            Hub.SystemController = started;
            // A false return from Initialize fails the test right here.
            Assert.True(started.Initialize(user.ContextGraph, user.SingleInstancePlugInDataCollection));
            return started;
        }

        // What the bar's Add plug-in does: the plug-in, then a short-cut on the first free pedal (East).
        private PlugInGraph AddFootMouseWithShortCut()
        {
            PlugInGraph added = system.AddPlugInToCurrentContext(Descriptor("Foot mouse"));
            // CreateShortCut returns true when the short-cut was made; the context without an
            // intermediate graph returns false.
            Assert.True(system.GetCurrentContext().CreateShortCut(added.PlugIn));
            return added;
        }

        private void Press(Xo4UnitInput pedal)
        {
            // The input is sent, then its release; e.g. a pedal with id 3 is released by id 12.
            system.Input(pedal);
            // A pedal's release comes nine places after it in the input set.
            system.Input(Inputs.Get(pedal.Id + 9));
        }

        private static string[] Names(ContextController context) { return context.PlugIns.Select(p => p.Name).ToArray(); }
        /// <summary>
        /// Picks by display name; First throws if the loader has no such plug-in.
        /// </summary>
        private static PlugInDescriptor Descriptor(string name) { return Loader.Value.AvailablePlugIns.ToArray().First(d => d.Name == name); }

        // The loader as its scan leaves it, with run/PlugIns (the scan looks beside the test assembly).
        private static PlugInLoader NewLoader()
        {
            // Made without its constructor, so no folder scan runs and only the fields set here
            // are filled in.
            PlugInLoader loader = (PlugInLoader)FormatterServices.GetUninitializedObject(typeof(PlugInLoader));
            SetField(loader, "plugIns", new PlugInDescriptorCollection());
            SetField(loader, "useSingleAppDomain", true);
            foreach (string name in new[] { "Timing", "FootMouse" })
            {
                string folder = Path.Combine(Root, "run", "PlugIns", name);
                // Each folder must hold at least one *.pos.xml file; the first one found is taken
                // as the descriptor, and its assembly is loaded from the file it names.
                PlugInDescriptor descriptor = PlugInDescriptor.ReadDescriptor(folder, Directory.GetFiles(folder, "*.pos.xml")[0]);
                descriptor.Assembly = Assembly.LoadFrom(Path.Combine(folder, descriptor.AssemblyFile));
                loader.AvailablePlugIns.Add(descriptor);
            }
            // The loader gets a service manager exposing one service under this name.
            ServiceManager services = new ServiceManager();
            services.Expose(new PosService("XO_CARE_XO_4_UNIT_CONTROLLER", null));
            loader.ServiceManager = services;
            return loader;
        }

        private void OnSound(string sound) { sounds.Add(sound); }
        private void OnContextChanged(object sender, IPlugIn[] plugIns, int index, bool activated) { shownPlugIns = plugIns; }
        private void OnStateChanged(object sender, TransitionMap map) { shownMap = map; }
        private void OnSelectionChanged(int index, bool activated) { selections.Add(index + " " + activated); }

        private static T GetField<T>(object target, string field)
        {
            // Looks only at fields declared on the target's runtime type; a private field of a
            // base class is not found, and GetValue then throws on null.
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        // Dark pixels on the screen area, as the skin's text colour draws them over the white panel.
        private static bool HasText(Rectangle area)
        {
            // The screen area is copied into a bitmap and scanned for any pixel below brightness
            // 0.4; a 150 by 30 area checks 4500 pixels.
            using (Bitmap bitmap = new Bitmap(area.Width, area.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
                }
                return Enumerable.Range(0, area.Width * area.Height).Any(i => bitmap.GetPixel(i % area.Width, i / area.Width).GetBrightness() < 0.4f);
            }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // At most 50 rounds of 100 ms, about 5 s, serving messages before each check.
            for (int i = 0; i < 50; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                if (condition()) return true;
                System.Threading.Thread.Sleep(100);
            }
            return false;
        }

        private static void SetField(object target, string field, object value)
        {
            // Same lookup rule as GetField: only private fields declared on the runtime type
            // itself.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>Records the calls a plug-in gets from its context.</summary>
        private class CallLog : PlugInBase
        {
            /// <summary>
            /// The list keeps the calls in the order the context makes them, so tests can assert
            /// the sequence.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public override void Selected() { Calls.Add("Selected"); }
            public override void Deselected() { Calls.Add("Deselected"); }
            public override void Activated() { Calls.Add("Activated"); }
            public override void Deactivated() { Calls.Add("Deactivated"); }
        }
    }
}
