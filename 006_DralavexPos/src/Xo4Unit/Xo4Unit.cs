/*
 * Connects the program to a treatment unit. The scan layer reports foot control, joystick and
 * instrument-holder events, and this class turns them into unit input events, shows or hides the
 * matching instrument window, and drives two on-screen guide forms. Operations such as pumps,
 * suction, lumbar, sounds and instrument settings are sent by queuing ushort command words on the
 * comm layer. Every hardware callback is marshalled onto the foot control guide's thread with a
 * synchronous Invoke, so events are dropped until OnReady creates that form. SetServiceManager
 * must come before Load and OnReady. Initialize must come before Connect and OnReady, and Connect
 * builds the instrument setup that the program callbacks read.
 */
#region

using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using Dralavex.Pos.Application;
using Dralavex.Pos.Application.Localization;
using Dralavex.Pos.Application.UI;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.Interfaces.Unit;
using Dralavex.Pos.Interfaces.Unit.Graph;
using Dralavex.Pos.Interfaces.Unit.Graph.Context;
using Dralavex.Pos.Services.Settings.Interface;
using Dralavex.Pos.Unit.Interfaces;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Pos.Xo4Unit.Instruments;
using Dralavex.Pos.Xo4Unit.Layers;
using Dralavex.Pos.Xo4Unit.UI;
using Timer = System.Windows.Forms.Timer;

#endregion

#region

#endregion

namespace Dralavex.Pos.Xo4Unit
{
	/// <summary>
	/// Initialize stores the instance in the static instance field. The static last-active
	/// position, program number and current input are shared by every instance.
	/// </summary>
	public sealed class Xo4Unit : IXo4Unit
	{
		/// <summary>
		/// Returned unchanged by the Name property.
		/// </summary>
		private static readonly String name = "XO 4 Unit";


		//Last instrument to be interacted with.  Can be motor, lamp, camera, scaler or turbine.
		private static int lastActiveInstrumentPosition = 1;

	
		
		/// <summary>
		/// Static, so every instance shares it. It stays 0 until SelectProgram stores a number
		/// through CurrentlyActiveProgramNumber.
		/// </summary>
		private static int currentlyActiveProgramNumber = 0;


		// Number of instrument positions on the Xo4 unit
		public static readonly int MAX_INSTRUMENTS = 5;

		// Lowest compatible version of Xo4Unit SW
		private static readonly int MIN_SW_VERSION = 352;

		
		/// <summary>
		/// A static set kept beside the per-instance unitInputSet. The UnitInputSet property
		/// returns the instance field, not this one.
		/// </summary>
		private static Xo4UnitInputSet inputSet = new Xo4UnitInputSet();

		/// <summary>
		/// Static record of the input whose press set blockFootControlAndJoystickInput. In
		/// HandleOnInputLocally only a release of this same input clears the block.
		/// </summary>
		private static UnitInput currentInput = UnitInput.NORMAL;

		/// <summary>
		/// The private delegates match private handlers one to one, so Control.Invoke can call
		/// those handlers on the guide form's thread with typed arguments.
		/// </summary>
		private delegate void ContextChangedDelegate(
			InstrumentState state,
			int position);

		private delegate void RaiseCurrentValueSetChangedLocallyDelegate(
			CurrentValueSet currentValueSet,
			bool isActiveInstrument);

		private delegate void ActivateInstrumentWindowDelegate(
			TreatmentBase treatment,
			InstrumentProgramBase program,
			CurrentValueSet currentValueSet);

		private delegate void RaiseInputEventLocallyDelegate(IUnitInput input);

		private delegate void HandleOnInputLocallyDelegate(UnitInput input, bool released);

		// This event is fired when a user input has been received on either the joystick or the foot control
		public event Dralavex.Pos.Interfaces.Unit.InputEventHandler InputEvent;

		// This event is fired before the currently active instrument position changes -
		// should be used to save the currently active instruments' settings
		public event BeforeActiveInstrumentPositionChangedEventHandler BeforeActiveInstrumentPositionChangedEventHandler;

		/// <summary>
		/// Starts signalled so the first input passes at once. RaiseInputEventLocally waits on it
		/// and sets it again in its finally block.
		/// </summary>
		private readonly AutoResetEvent inputSyncEvent = new AutoResetEvent(true);
		/// <summary>
		/// The input set handed out by the UnitInputSet property.
		/// </summary>
		private readonly Xo4UnitInputSet unitInputSet = new Xo4UnitInputSet();
		/// <summary>
		/// Set by Initialize. Connect checks it to skip the connection dialog, settings parsing,
		/// the firmware check and the license check.
		/// </summary>
		private bool standaloneModeEnabled;
		private IPosServiceManager serviceManager;
		/// <summary>
		/// Assigned in UpdateScreenSettings, not in SetServiceManager. OnInputActivated,
		/// UpdateSettings and ScreenGuideTimer_Start read it, so UpdateScreenSettings must have run
		/// first, which OnReady ensures through repositionScreenUserGuideWindows.
		/// </summary>
		private ISettingsService settingsService;
		private InputDeviceSpecification[] inputDevices;
		private MenuEntry[] windowMenuEntries;

		private UserSettings userSettings;
		/// <summary>
		/// Index into Screen.AllScreens, taken from the SCREEN_INDEX setting and set to 0 when out
		/// of range.
		/// </summary>
		private int screenIndex;

		/// <summary>
		/// Besides being a guide, this form is the Invoke target for every cross-thread call in the
		/// class. It must exist before hardware events can reach any handler.
		/// </summary>
		private FootControlScreenGuideForm footControlScreenGuide;
		private JoystickScreenGuideForm joystickScreenGuide;
		private MotorInstrumentWindow motorInstrumentWindow;
		private OsseoMotorInstrumentWindow osseoMotorInstrumentWindow;
		private MotorMxInstrumentWindow motorMxInstrumentWindow;
		private LampInstrumentWindow lampInstrumentWindow;
		private TurbineInstrumentWindow turbineInstrumentWindow;
		private ScalerInstrumentWindow scalerInstrumentWindow;
		private OperationsLampController operationsLamp;
		private NurseCall nurseCall;
		/// <summary>
		/// True from a successful InstrumentProgramActivated until a successful
		/// InstrumentProgramDeactivated. While it is false, instrument data and primary parameter
		/// changes are not passed to any window.
		/// </summary>
		private bool instrumentActivated;
		/// <summary>
		/// Set from the forward inputs in RaiseInputEventLocally and set to NONE while resting or
		/// when the camera is forward. Every program callback and the open/close menu entry pick
		/// their window from it.
		/// </summary>
		private Instrument currentInstrumentForward;
		/// <summary>
		/// A Windows Forms timer, so Tick runs on the UI thread. It works as a one-shot countdown
		/// that hides the guides.
		/// </summary>
		private Timer screenGuideTimer;
		/// <summary>
		/// Copied from the DOCK_AT_TOP setting by UpdateScreenSettings. When true, the guides are
		/// placed without the caption gap.
		/// </summary>
		private bool localDockAtTop;
		/// <summary>
		/// Working area sizes per screen, taken from settings. AppBarRegistered compares them with
		/// the live working areas.
		/// </summary>
		private Rectangle[] localOriginalWorkingAreaSize;
		/// <summary>
		/// Set to every raw input as it arrives, even while input is being ignored.
		/// </summary>
		internal UnitInput m_eButtonPressed;
		/// <summary>
		/// Assigned in Initialize and returned by the Instance property.
		/// </summary>
		private static Xo4Unit instance;
		/// <summary>
		/// While true, raw inputs, instrument context changes, instrument data and primary
		/// parameter changes are all dropped. The only place shown that clears it is
		/// waitingUserChangeForm_TimeElapsed.
		/// </summary>
		private bool ignoreInput;
		/// <summary>
		/// Filled from the initial packet in Connect. SerialNumber uses these bytes when byte 1 is
		/// nonzero and the extended bytes otherwise. Both fields are set to null in standalone mode
		/// and after a cancelled connection dialog.
		/// </summary>
		private byte[] serialNumber;
		private byte[] serialNumberExtended;
		private WaitingUserChangeForm waitingUserChangeForm;
		private ChairController chair;
		/// <summary>
		/// Every command method enqueues a ushort on its OutgoingCommandsQueue. In standalone mode
		/// this holds the StandaloneCommLayer singleton.
		/// </summary>
		public AbstractCommLayer commLayer;
		private AbstractScanLayer scanLayer;
		/// <summary>
		/// Built by Connect from the initial packet. The program callbacks,
		/// GetCurrentValueSetForPosition, SelectProgram and the user-change hooks all dereference
		/// it, so they need a completed Connect.
		/// </summary>
		private InstrumentSetup instrumentSetup;
		/// <summary>
		/// Set when an input is pressed and cleared only when that same input is released. While it
		/// is set, any other press raises nothing.
		/// </summary>
		private bool blockFootControlAndJoystickInput;

		#region

		public event CurrentValueSetChanged CurrentValueSetChanged;

		/// <summary>
		/// Runs on the guide form's thread. Subscribers are told first. After that, only a MOTOR
		/// value set is also pushed into the motor window; other instrument types reach subscribers
		/// only.
		/// </summary>
		private void RaiseCurrentValueSetChangedLocally(CurrentValueSet currentValueSet, bool isActiveInstrument)
		{
			if (CurrentValueSetChanged != null)
			{
				CurrentValueSetChanged(currentValueSet, isActiveInstrument);
			}

			Instrument type = currentValueSet.InstrumentType;
			switch (type)
			{
				case Instrument.MOTOR:
					motorInstrumentWindow.HandleCurrentValueSetChanged((MotorCurrentValueSet) currentValueSet);
					break;
			}
		}

		/// <summary>
		/// Marshals the update onto the guide form's thread and waits for it. Before OnReady
		/// creates the form, the update is dropped and no subscriber sees it.
		/// </summary>
		public void RaiseCurrentValueSetChanged(CurrentValueSet currentValueSet, bool isActiveInstrument)
		{
			//if instrument set me an event
			if (footControlScreenGuide != null)
			{
				footControlScreenGuide.Invoke(
					(RaiseCurrentValueSetChangedLocallyDelegate) RaiseCurrentValueSetChangedLocally,
					currentValueSet, isActiveInstrument);
			}
		}

		public IChairController Chair
		{
			get { return chair; }
		}

		public IOperationsLampController OperationsLamp
		{
			get { return operationsLamp; }
		}

		public INurseCallController NurseCall
		{
			get { return nurseCall; }
		}

		/// <summary>
		/// Static and starting at 1. RaiseInputEventLocally changes it when a position input names
		/// a different position, and PositionOfLastActiveInstrument reads it.
		/// </summary>
		public static int LastActiveInstrumentPosition
		{
			get { return lastActiveInstrumentPosition; }
			set { lastActiveInstrumentPosition = value; }
		}

		/// <summary>
		/// Static backing for CurrentlyActiveProgramNumber, shared across instances.
		/// </summary>
		public static int CurrentlyActiveProgramNumberEx
		{
			get { return currentlyActiveProgramNumber; }
			set { currentlyActiveProgramNumber = value; }
		}


		#endregion

		#region

		public IPosServiceManager ServiceManager
		{
			get { return serviceManager; }
		}

		public FootControlScreenGuideForm FootControlScreenGuide
		{
			get { return footControlScreenGuide; }
		}

		public JoystickScreenGuideForm JoystickScreenGuide
		{
			get { return joystickScreenGuide; }
		}

		public MotorInstrumentWindow MotorInstrumentWindow
		{
			get { return motorInstrumentWindow; }
		}

		public MotorMxInstrumentWindow MotorMxInstrumentWindow
		{
			get { return motorMxInstrumentWindow; }
		}

		public OsseoMotorInstrumentWindow OsseoMotorInstrumentWindow
		{
			get { return osseoMotorInstrumentWindow; }
		}

		public LampInstrumentWindow LampInstrumentWindow
		{
			get { return lampInstrumentWindow; }
		}

		public TurbineInstrumentWindow TurbineInstrumentWindow
		{
			get { return turbineInstrumentWindow; }
		}

		public ScalerInstrumentWindow ScalerInstrumentWindow
		{
			get { return scalerInstrumentWindow; }
		}

		public UserSettings UserSettings
		{
			get { return userSettings; }
		}

		/// <summary>
		/// Builds two device descriptions: the foot control with nine input cells and the joystick
		/// with four. Each cell ties one Xo4UnitInputSet input to an (x, y) pixel offset on the
		/// device image. Initialize calls this, so InputDevices is filled only after Initialize.
		/// </summary>
		private void setupInputDevices()
		{
			Image footControlImage = EmbeddedGraphics.GetImage("xofootcontrol.png");
			Image joystickImage = EmbeddedGraphics.GetImage("xojoystick.png");

			// Cells are listed in the order they appear in the description. The layout itself
			// comes from the offsets; for example North at (54, 6) lies above South at (54, 54) in
			// the same column.
			UnitInputCellPosition[] footControlCellPositions =
				new[]
					{
						new UnitInputCellPosition(54, 6, Xo4UnitInputSet.North),
						new UnitInputCellPosition(104, 28, Xo4UnitInputSet.East),
						new UnitInputCellPosition(8, 28, Xo4UnitInputSet.West),
						new UnitInputCellPosition(54, 54, Xo4UnitInputSet.South),
						new UnitInputCellPosition(8, 86, Xo4UnitInputSet.A),
						new UnitInputCellPosition(104, 86, Xo4UnitInputSet.B),
						new UnitInputCellPosition(8, 144, Xo4UnitInputSet.Left),
						new UnitInputCellPosition(104, 144, Xo4UnitInputSet.Right),
						new UnitInputCellPosition(54, 144, Xo4UnitInputSet.Down)
					};

			// Joystick cells use the joystick inputs, which are separate from the foot control's
			// North/East/West/South.
			UnitInputCellPosition[] joystickCellPositions =
				new[]
					{
						new UnitInputCellPosition(55, 8, Xo4UnitInputSet.JoystickNorth),
						new UnitInputCellPosition(103, 28, Xo4UnitInputSet.JoystickEast),
						new UnitInputCellPosition(8, 28, Xo4UnitInputSet.JoystickWest),
						new UnitInputCellPosition(55, 53, Xo4UnitInputSet.JoystickSouth)
					};

			// Index 0 is the foot control and index 1 is the joystick. The array is returned as is
			// by InputDevices.
			inputDevices = new InputDeviceSpecification[2];
			inputDevices[0] = new InputDeviceSpecification("XO Foot Control", footControlImage,
			                                               footControlCellPositions);
			inputDevices[1] = new InputDeviceSpecification("XO Joystick", joystickImage, joystickCellPositions);
		}

		/// <summary>
		/// Builds five menu entries: three open/close toggles shown in the unit window and two help
		/// documents shown in the help window. The asserts need setupScreenUserGuideWindows to have
		/// run, which OnReady does by calling it first.
		/// </summary>
		private void setupMenuEntries()
		{
			Trace.Assert(joystickScreenGuide != null, "Joystick screen user-guide is null");
			Trace.Assert(footControlScreenGuide != null, "FC screen user-guide is null");

			windowMenuEntries = new MenuEntry[5];
			windowMenuEntries[0] = new MenuEntry(Strings.STR_TOGGLE_FOOT_CONTROL_USERGUIDE,
			                                     footControlScreenGuide.OnOpenClose,
			                                     MenuEntryLocation.UNIT_WINDOW);
			windowMenuEntries[1] = new MenuEntry(Strings.STR_TOGGLE_JOYSTICK_USERGUIDE,
			                                     joystickScreenGuide.OnOpenClose,
			                                     MenuEntryLocation.UNIT_WINDOW);
			windowMenuEntries[2] = new MenuEntry(Strings.STR_TOGGLE_INSTRUMENT_WINDOWS,
			                                     HandleOpenCloseInstrumentWindow,
			                                     MenuEntryLocation.UNIT_WINDOW);
			windowMenuEntries[3] = new MenuEntry(Strings.STR_SHOW_XO4_USER_GUIDE,
			                                     OnShowXo4UserGuide,
			                                     MenuEntryLocation.HELP_WINDOW);
			windowMenuEntries[4] = new MenuEntry(Strings.STR_SHOW_XO4_QUICK_GUIDE,
			                                     OnShowXo4QuickGuide,
			                                     MenuEntryLocation.HELP_WINDOW);
		}

		/// <summary>
		/// Returns true when the current working area height of the screen differs from the stored
		/// original height, that is, when something has taken space from it. An index outside
		/// Screen.AllScreens returns false. The stored array needs an entry for every valid index.
		/// </summary>
		private bool AppBarRegistered(Rectangle[] originalWorkingAreaSize, int screenIndex)
		{
			if (screenIndex < 0 || screenIndex >= Screen.AllScreens.Length)
			{
				return false;
			}
			// Example: a stored height of 1040 and a current height of 990 differ, so the result
			// is true and no caption gap is left.
			return Screen.AllScreens[screenIndex].WorkingArea.Height != originalWorkingAreaSize[screenIndex].Height;
		}

		/// <summary>
		/// Both guides forward their clicks through the same handler, so on-screen presses enter
		/// RaiseInputEvent exactly like hardware inputs.
		/// </summary>
		private void setupScreenUserGuideWindows()
		{
			footControlScreenGuide = new FootControlScreenGuideForm();
			footControlScreenGuide.InputEvent += footControlScreenGuide_InputEvent;

			joystickScreenGuide = new JoystickScreenGuideForm();
			joystickScreenGuide.InputEvent += footControlScreenGuide_InputEvent;

			// Positions are worked out before Show so the forms first appear in place. This call
			// also loads settingsService through UpdateScreenSettings, which the
			// HIDE_SCREEN_GUIDES_WHEN_INACTIVE read below depends on.
			repositionScreenUserGuideWindows(false);

			footControlScreenGuide.Show();
			joystickScreenGuide.Show();

			// The setting is stored as text, so Boolean.Parse throws on anything other than true
			// or false.
			if (Boolean.Parse((string) settingsService.Get("HIDE_SCREEN_GUIDES_WHEN_INACTIVE")))
			{
				ScreenGuideTimer_Start();
			}
		}

		/// <summary>
		/// Places the joystick guide directly above the foot control guide at the bottom right of
		/// the chosen screen's working area, with one-pixel gaps. It only sets DesiredPosition;
		/// when performReposition is true, PositionReset also moves the forms now.
		/// </summary>
		private void repositionScreenUserGuideWindows(bool performReposition)
		{
			int captionHeight = 0;
			UpdateScreenSettings();

			int footControlFormYCoordinate = 0;
			int joystickFormYCoordinate = 0;

			// A 50-pixel gap is left at the bottom unless the working area has shrunk. The
			// docked-at-top branch below ignores the gap either way.
			if (AppBarRegistered(localOriginalWorkingAreaSize, screenIndex))
			{
				captionHeight = 0;
			}
			else
			{
				captionHeight = 50;
			}

			if (localDockAtTop)
			{
				footControlFormYCoordinate = Screen.AllScreens[screenIndex].WorkingArea.Bottom - footControlScreenGuide.Height - 1;
				joystickFormYCoordinate = Screen.AllScreens[screenIndex].WorkingArea.Bottom -
				                          footControlScreenGuide.Height - joystickScreenGuide.Height - 2;
			}
			else
			{
				// Example: working area bottom 1040, foot guide height 200, joystick guide height
				// 150, no shrink and not docked at top. Foot y = 1040 - 50 - 200 - 1 = 789, and
				// joystick y = 1040 - 50 - 200 - 150 - 2 = 638.
				footControlFormYCoordinate = Screen.AllScreens[screenIndex].WorkingArea.Bottom - captionHeight - footControlScreenGuide.Height - 1;
				joystickFormYCoordinate = Screen.AllScreens[screenIndex].WorkingArea.Bottom - captionHeight -
				                          footControlScreenGuide.Height - joystickScreenGuide.Height - 2;
			}

			// Right edges sit one pixel inside the working area. For example, Right 1920 and width
			// 300 give x = 1619.
			footControlScreenGuide.DesiredPosition = new Point(Screen.AllScreens[screenIndex].WorkingArea.Right - footControlScreenGuide.Width - 1,
			                                                   footControlFormYCoordinate);
			joystickScreenGuide.DesiredPosition = new Point(Screen.AllScreens[screenIndex].WorkingArea.Right -
			                                                joystickScreenGuide.Width - 1, joystickFormYCoordinate);

			// With false, as at startup, only the desired positions change. ResetScreenFeatures
			// passes true to move forms that are already shown.
			if (performReposition)
			{
				footControlScreenGuide.PositionReset();
				joystickScreenGuide.PositionReset();
			}
		}


		#endregion

		#region

		/// <summary>
		/// Looks up the settings service again on each call, then reads the screen index, dock flag
		/// and original sizes. It writes ScreenIndex into all six instrument windows, so Initialize
		/// must have created them.
		/// </summary>
		public void UpdateScreenSettings()
		{
			object service = serviceManager.Get("XO_CARE_SETTINGS_SERVICE").Get();
			Trace.Assert(service is ISettingsService);
			settingsService = service as ISettingsService;

			// Int32.Parse throws if the stored text is not a number.
			screenIndex = Int32.Parse((string) settingsService.Get("SCREEN_INDEX"));
			// A stored index of a monitor that is no longer attached falls back to the first screen.
			if (screenIndex < 0 || screenIndex >= Screen.AllScreens.Length)
			{
				screenIndex = 0;
			}
			// All six instrument windows get the same screen as the guides.
			motorInstrumentWindow.ScreenIndex = screenIndex;
			motorMxInstrumentWindow.ScreenIndex = screenIndex;
			lampInstrumentWindow.ScreenIndex = screenIndex;
			turbineInstrumentWindow.ScreenIndex = screenIndex;
			scalerInstrumentWindow.ScreenIndex = screenIndex;
			osseoMotorInstrumentWindow.ScreenIndex = screenIndex;

			// Parsed as text, like the other boolean settings.
			localDockAtTop = Boolean.Parse((string) settingsService.Get("DOCK_AT_TOP"));
			// A direct cast, so the setting must hold a Rectangle array.
			localOriginalWorkingAreaSize = (Rectangle[]) settingsService.Get("ORIGINAL_WORKING_AREA_SIZE");
		}

		/// <summary>
		/// Sets the treatment before Initialize so the window is built with it, then MakeSolid
		/// shows the window as active.
		/// </summary>
		private void activateMotorInstrumentWindow(TreatmentBase treatment, InstrumentProgramBase program,
		                                           CurrentValueSet currentValueSet)
		{
			MotorInstrumentWindow.Treatment = treatment;
			MotorInstrumentWindow.Initialize((MotorProgram) program, (MotorCurrentValueSet) currentValueSet);
			MotorInstrumentWindow.MakeSolid();
		}

		private void activateOsseoMotorInstrumentWindow(TreatmentBase treatment, InstrumentProgramBase program,
		                                                CurrentValueSet currentValueSet)
		{
			OsseoMotorInstrumentWindow.Treatment = treatment;
			OsseoMotorInstrumentWindow.Initialize((OsseoMotorProgram) program, (OsseoMotorCurrentValueSet) currentValueSet);
			OsseoMotorInstrumentWindow.MakeSolid();
		}

		/// <summary>
		/// Same sequence as the motor variant, plus an assert that a program was given.
		/// </summary>
		private void activateMotorMxInstrumentWindow(TreatmentBase treatment, InstrumentProgramBase program,
		                                             CurrentValueSet currentValueSet)
		{
			Trace.Assert(program != null, "program is null");

			motorMxInstrumentWindow.Treatment = treatment;
			motorMxInstrumentWindow.Initialize((MotorMxProgram) program, (MotorMxCurrentValueSet) currentValueSet);
			motorMxInstrumentWindow.MakeSolid();
		}

		/// <summary>
		/// Acts on the window of the forward instrument, using the value set held at the static
		/// last-active position. On success the window is initialized, made solid and
		/// instrumentActivated becomes true. When the value set type does not match the forward
		/// instrument, a console message is written and nothing changes. With NONE, or with the
		/// camera forward, nothing happens.
		/// </summary>
		public void InstrumentProgramActivated(TreatmentBase treatment, InstrumentProgramBase program)
		{
			switch (currentInstrumentForward)
			{
				case Instrument.MOTOR:
					// Example: the motor is forward but the last active position holds a
					// TurbineCurrentValueSet, so the type test fails and the window stays
					// transparent.
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is MotorCurrentValueSet)
					{
						MotorInstrumentWindow.Treatment = treatment;
						MotorInstrumentWindow.Initialize((MotorProgram) program,
						                                 (MotorCurrentValueSet)
						                                 GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						MotorInstrumentWindow.MakeSolid();

						instrumentActivated = true;
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting activation");
					break;

				case Instrument.MOTOR_MX:

					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is MotorMxCurrentValueSet)
					{
						motorMxInstrumentWindow.Treatment = treatment;
						motorMxInstrumentWindow.Initialize((MotorMxProgram) program,
						                                   (MotorMxCurrentValueSet)
						                                   GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						motorMxInstrumentWindow.MakeSolid();

						instrumentActivated = true;
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting activation");
					break;

				case Instrument.MOTOR_OSSEO:

					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is OsseoMotorCurrentValueSet)
					{
						OsseoMotorInstrumentWindow.Treatment = treatment;
						OsseoMotorInstrumentWindow.Initialize((OsseoMotorProgram) program,
						                                      (OsseoMotorCurrentValueSet)
						                                      GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						OsseoMotorInstrumentWindow.MakeSolid();

						instrumentActivated = true;
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting activation");
					break;

				// Turbine, scaler and lamp windows are not given the treatment, unlike the three
				// motor kinds.
				case Instrument.TURBINE:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is TurbineCurrentValueSet)
					{
						TurbineInstrumentWindow.Initialize((TurbineProgram) program,
						                                   (TurbineCurrentValueSet)
						                                   GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						TurbineInstrumentWindow.MakeSolid();

						instrumentActivated = true;
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting activation");
					break;


				case Instrument.SCALER:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is ScalerCurrentValueSet)
					{
						ScalerInstrumentWindow.Initialize((ScalerProgram) program,
						                                  (ScalerCurrentValueSet)
						                                  GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						ScalerInstrumentWindow.MakeSolid();

						instrumentActivated = true;
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting activation");
					break;

				case Instrument.LAMP:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is LampCurrentValueSet)
					{
						LampInstrumentWindow.Initialize((LampProgram) program,
						                                (LampCurrentValueSet)
						                                GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						LampInstrumentWindow.MakeSolid();

						instrumentActivated = true;
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting activation");
					break;
			}
		}

		/// <summary>
		/// Mirrors activation. On a type match the flag is cleared first, the window is refreshed
		/// with the program and then made transparent. On a mismatch the flag keeps its old value.
		/// </summary>
		public void InstrumentProgramDeactivated(InstrumentProgramBase program)
		{
			switch (currentInstrumentForward)
			{
				case Instrument.MOTOR_OSSEO:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is OsseoMotorCurrentValueSet)
					{
						instrumentActivated = false;
						OsseoMotorInstrumentWindow.Initialize((OsseoMotorProgram) program,
						                                      (OsseoMotorCurrentValueSet)
						                                      GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						OsseoMotorInstrumentWindow.MakeTransparent();
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting deactivation");
					break;
				case Instrument.MOTOR_MX:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is MotorMxCurrentValueSet)
					{
						instrumentActivated = false;
						MotorMxInstrumentWindow.Initialize((MotorMxProgram) program,
						                                   (MotorMxCurrentValueSet)
						                                   GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						MotorMxInstrumentWindow.MakeTransparent();
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting deactivation");
					break;
				case Instrument.MOTOR:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is MotorCurrentValueSet)
					{
						instrumentActivated = false;
						MotorInstrumentWindow.Initialize((MotorProgram) program,
						                                 (MotorCurrentValueSet)
						                                 GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						MotorInstrumentWindow.MakeTransparent();
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting deactivation");
					break;
				case Instrument.TURBINE:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is TurbineCurrentValueSet)
					{
						instrumentActivated = false;
						TurbineInstrumentWindow.Initialize((TurbineProgram) program,
						                                   (TurbineCurrentValueSet)
						                                   GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						TurbineInstrumentWindow.MakeTransparent();
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting deactivation");
					break;
				case Instrument.SCALER:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is ScalerCurrentValueSet)
					{
						instrumentActivated = false;
						ScalerInstrumentWindow.Initialize((ScalerProgram) program,
						                                  (ScalerCurrentValueSet)
						                                  GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						ScalerInstrumentWindow.MakeTransparent();
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting deactivation");
					break;
				case Instrument.LAMP:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is LampCurrentValueSet)
					{
						instrumentActivated = false;
						LampInstrumentWindow.Initialize((LampProgram) program,
						                                (LampCurrentValueSet)
						                                GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
						LampInstrumentWindow.MakeTransparent();
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting deactivation");
					break;
			}
		}

		/// <summary>
		/// Deselecting a program changes no window or flag.
		/// </summary>
		public void InstrumentProgramDeselected(InstrumentProgramBase program)
		{
		}

		/// <summary>
		/// Refreshes the forward window's content for the chosen program without changing its solid
		/// or transparent state or instrumentActivated.
		/// </summary>
		public void InstrumentProgramSelected(TreatmentBase treatment, InstrumentProgramBase program)
		{
			switch (currentInstrumentForward)
			{
				case Instrument.MOTOR_OSSEO:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is OsseoMotorCurrentValueSet)
					{
						OsseoMotorInstrumentWindow.Treatment = treatment;
						osseoMotorInstrumentWindow.Initialize((OsseoMotorProgram) program,
						                                      (OsseoMotorCurrentValueSet)
						                                      GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting selection");
					break;

				case Instrument.MOTOR_MX:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is MotorMxCurrentValueSet)
					{
						MotorMxInstrumentWindow.Treatment = treatment;
						motorMxInstrumentWindow.Initialize((MotorMxProgram) program,
						                                   (MotorMxCurrentValueSet)
						                                   GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting selection");
					break;
				case Instrument.MOTOR:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is MotorCurrentValueSet)
					{
						MotorInstrumentWindow.Treatment = treatment;
						MotorInstrumentWindow.Initialize((MotorProgram) program,
						                                 (MotorCurrentValueSet)
						                                 GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting selection");
					break;
				case Instrument.TURBINE:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is TurbineCurrentValueSet)
					{
						TurbineInstrumentWindow.Initialize((TurbineProgram) program,
						                                   (TurbineCurrentValueSet)
						                                   GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting selection");
					break;
				case Instrument.SCALER:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is ScalerCurrentValueSet)
					{
						ScalerInstrumentWindow.Initialize((ScalerProgram) program,
						                                  (ScalerCurrentValueSet)
						                                  GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting selection");
					break;
				case Instrument.LAMP:
					if (GetCurrentValueSetForPosition(PositionOfLastActiveInstrument) is LampCurrentValueSet)
					{
						LampInstrumentWindow.Initialize((LampProgram) program,
						                                (LampCurrentValueSet)
						                                GetCurrentValueSetForPosition(PositionOfLastActiveInstrument));
					}
					else
						Console.WriteLine("Invalid type of current value set, aborting selection");
					break;
			}
		}

		/// <summary>
		/// Instrument data goes only to the forward instrument's window and only while it is
		/// activated. Data arriving while resting or with the camera forward is dropped.
		/// </summary>
		private void InstrumentProgramChanged(InstrumentData data)
		{
			switch (currentInstrumentForward)
			{
				case Instrument.MOTOR_OSSEO:
					if (instrumentActivated)
					{
						OsseoMotorInstrumentWindow.HandleInstrumentDataChanged(data);
					}
					break;
				case Instrument.MOTOR_MX:
					if (instrumentActivated)
					{
						MotorMxInstrumentWindow.HandleInstrumentDataChanged(data);
					}
					break;
				case Instrument.MOTOR:
					if (instrumentActivated)
					{
						MotorInstrumentWindow.HandleInstrumentDataChanged(data);
					}
					break;
				case Instrument.TURBINE:
					if (instrumentActivated)
					{
						TurbineInstrumentWindow.HandleInstrumentDataChanged(data);
					}
					break;
				case Instrument.SCALER:
					if (instrumentActivated)
					{
						ScalerInstrumentWindow.HandleInstrumentDataChanged(data);
					}
					break;
				case Instrument.LAMP:
					if (instrumentActivated)
					{
						LampInstrumentWindow.HandleInstrumentDataChanged(data);
					}
					break;
			}
		}

		/// <summary>
		/// Only the lamp handles primary parameter changes. For any other forward instrument the
		/// value is ignored.
		/// </summary>
		private void InstrumentPrimaryParameterChanged(int newValue)
		{
			switch (currentInstrumentForward)
			{
				case Instrument.LAMP:
					if (instrumentActivated)
					{
						LampInstrumentWindow.HandleInstrumentPrimaryParameterChanged(newValue);
					}
					break;

			}
		}

		/// <summary>
		/// Runs on the guide form's thread through InvokeContextChanged. The position event is
		/// raised before the state event, so lastActiveInstrumentPosition is already updated when
		/// the forward window is shown.
		/// </summary>
		private void ContextChanged(InstrumentState state, int position)
		{
			if (ignoreInput)
			{
				return;
			}
			// A position outside 1 to 5 raises no position event, but the state is still handled.
			switch (position)
			{
				case 1:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentPosition1);
					break;
				case 2:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentPosition2);
					break;
				case 3:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentPosition3);
					break;
				case 4:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentPosition4);
					break;
				case 5:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentPosition5);
					break;
			}

			// Each listed state raises one input. Any other state throws ArgumentException from
			// inside the Invoke.
			switch (state)
			{
				case InstrumentState.RESTING:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentsResting);
					break;

				case InstrumentState.MOTOR_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentMotorForward);
					break;

				case InstrumentState.MOTOR_MX_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentMotorMxForward);
					break;

				case InstrumentState.TURBINE_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentTurbineForward);
					break;

				case InstrumentState.SCALER_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentScalerForward);
					break;

				case InstrumentState.LAMP_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentLampForward);
					break;

				case InstrumentState.CAMERA_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentCameraForward);
					break;

				case InstrumentState.MOTOR_OSSEO_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentOsseoMotorForward);
					break;

				case InstrumentState.SURGE_FORWARD:
					RaiseInputEvent(Xo4UnitInputSet.InstrumentSurgeForward);
					break;
				// Reached by states not listed above.
				default:
					throw new ArgumentException("Unexpected input: " + state);
			}
		}

		/// <summary>
		/// Every hardware input, context change and guide click passes through here. It needs
		/// footControlScreenGuide, which OnReady creates, and it blocks until the UI thread has
		/// handled the input.
		/// </summary>
		public void RaiseInputEvent(IUnitInput input)
		{
			footControlScreenGuide.Invoke(
				(RaiseInputEventLocallyDelegate) RaiseInputEventLocally,
				input);
		}

		/// <summary>
		/// Runs on the UI thread through the foot control guide's Invoke. The AutoResetEvent starts
		/// signalled, lets one input through at a time, and is set again at the end, also when a
		/// window or an InputEvent subscriber throws.
		/// </summary>
		private void RaiseInputEventLocally(IUnitInput input)
		{
			inputSyncEvent.WaitOne();
			try
			{
				//Check for instrument activation
				if (input == Xo4UnitInputSet.InstrumentMotorForward)
				{
					// A forward input records the instrument and shows its window transparent.
					// InstrumentProgramActivated later makes it solid.
					currentInstrumentForward = Instrument.MOTOR;
					motorInstrumentWindow.MakeTransparent();
					motorInstrumentWindow.Show();
				}
				else if (input == Xo4UnitInputSet.InstrumentMotorMxForward)
				{
					currentInstrumentForward = Instrument.MOTOR_MX;
					motorMxInstrumentWindow.MakeTransparent();
					motorMxInstrumentWindow.Show();
				}
				else if (input == Xo4UnitInputSet.InstrumentOsseoMotorForward)
				{
					currentInstrumentForward = Instrument.MOTOR_OSSEO;
					osseoMotorInstrumentWindow.MakeTransparent();
					osseoMotorInstrumentWindow.Show();
				}
				else if (input == Xo4UnitInputSet.InstrumentScalerForward)
				{
					currentInstrumentForward = Instrument.SCALER;
					scalerInstrumentWindow.MakeTransparent();
					scalerInstrumentWindow.Show();
				}
				else if (input == Xo4UnitInputSet.InstrumentTurbineForward)
				{
					currentInstrumentForward = Instrument.TURBINE;
					turbineInstrumentWindow.MakeTransparent();
					turbineInstrumentWindow.Show();
				}
				else if (input == Xo4UnitInputSet.InstrumentLampForward)
				{
					currentInstrumentForward = Instrument.LAMP;
					lampInstrumentWindow.MakeTransparent();
					lampInstrumentWindow.Show();
				}
				else if ((input == Xo4UnitInputSet.InstrumentsResting) || (input == Xo4UnitInputSet.InstrumentCameraForward))
				{
					// Resting or camera forward resets the forward instrument to NONE and hides
					// all six windows.
					currentInstrumentForward = Instrument.NONE;
					motorInstrumentWindow.Hide();
					motorMxInstrumentWindow.Hide();
					lampInstrumentWindow.Hide();
					scalerInstrumentWindow.Hide();
					turbineInstrumentWindow.Hide();
					osseoMotorInstrumentWindow.Hide();
				}


				//Check for instrument position change
				if (((input == Xo4UnitInputSet.InstrumentPosition1
				      ? 1
				      : (input == Xo4UnitInputSet.InstrumentPosition2
					         ? 2
					         : (input == Xo4UnitInputSet.InstrumentPosition3
						            ? 3
						            : (input == Xo4UnitInputSet.InstrumentPosition4
							               ? 4
							               : (input == Xo4UnitInputSet.InstrumentPosition5 ? 5 : lastActiveInstrumentPosition))))) !=
				     lastActiveInstrumentPosition))
				{
					// The nested conditionals turn a position input into 1 to 5. Any other input
					// maps to the current position, so the test fails and nothing changes.
					// Subscribers are notified before the field changes, so they still read the
					// old position when saving settings.
					if (BeforeActiveInstrumentPositionChangedEventHandler != null)
					{
						//Notify all
						BeforeActiveInstrumentPositionChangedEventHandler();
					}

					// Example: with position 2 stored, InstrumentPosition4 gives 4, which is not
					// 2, so the handler fires and the position becomes 4. A repeated
					// InstrumentPosition4 gives 4 equal to 4, and nothing fires.
					lastActiveInstrumentPosition = (input == Xo4UnitInputSet.InstrumentPosition1
					                                ? 1
					                                : (input == Xo4UnitInputSet.InstrumentPosition2
						                                   ? 2
						                                   : (input == Xo4UnitInputSet.InstrumentPosition3
							                                      ? 3
							                                      : (input == Xo4UnitInputSet.InstrumentPosition4
								                                         ? 4
								                                         : (input == Xo4UnitInputSet.InstrumentPosition5
									                                            ? 5
									                                            : lastActiveInstrumentPosition)))));
				}

				// Subscribers see the input only after window visibility and the position have
				// been updated.
				if (InputEvent != null)
				{
					InputEvent(input);
				}
			}
			finally
			{
				inputSyncEvent.Set();
			}
		}

		public IUnitInputSet UnitInputSet
		{
			get { return unitInputSet; }
		}

		public MenuEntry[] WindowMenuEntries
		{
			get { return windowMenuEntries; }
		}

		public InputDeviceSpecification[] InputDevices
		{
			get { return inputDevices; }
		}

		public string Name
		{
			get { return name; }
		}

		public SystemSpecification SystemSpecification
		{
			get { return Specification.GetSpecification(); }
		}

		public bool InstrumentActivated
		{
			get { return instrumentActivated; }
		}

		/// <summary>
		/// Builds the path by dropping the last three characters of the working directory and
		/// appending a Documents folder and the file name. A missing file shows a warning and
		/// returns. Any exception while starting the process is swallowed.
		/// </summary>
		private void openDocFile(string file)
		{
			string dir = Environment.CurrentDirectory;
			dir = dir.Substring(0, dir.Length - 3) + "\\Documents";
			dir = dir + "\\" + file;
			if (!File.Exists(dir))
			{
				String message = string.Format("Could not find the help file '{0}'.", dir);
				WarningForm.Show("Help file not found", message);

				// no need to notify the user again
				return;
			}
			try
			{
				Process p = new Process();
				ProcessStartInfo si = new ProcessStartInfo(dir);
				p.StartInfo = si;
				p.Start();
			}
			catch (Exception)
			{
				// operation aborted; exit
				return;
			}
		}

		private void OnShowInstallationGuide(Object sender, EventArgs e)
		{
			openDocFile("YB-460 XO Smart Link Installation Guide ver. 3.50 UK.pdf");
		}

		/// <summary>
		/// Each help handler passes a fixed file name to openDocFile. The menu entries built in
		/// setupMenuEntries call these.
		/// </summary>
		private void OnShowXo4UserGuide(Object sender, EventArgs e)
		{
			openDocFile("YB-253 UserManual GB ver3.00.pdf");
		}

		private void OnShowXo4QuickGuide(Object sender, EventArgs e)
		{
			openDocFile("YB-513_Quick Guide_4-2,4-6_GB_ver 2.00.pdf");
		}

		/// <summary>
		/// The menu entry toggles only the forward instrument's window. With NONE it does nothing.
		/// </summary>
		private void HandleOpenCloseInstrumentWindow(Object sender, EventArgs e)
		{
			switch (currentInstrumentForward)
			{
				case Instrument.MOTOR_OSSEO:
					osseoMotorInstrumentWindow.OnOpenClose(sender, e);
					break;

				case Instrument.MOTOR_MX:
					motorMxInstrumentWindow.OnOpenClose(sender, e);
					break;

				case Instrument.MOTOR:
					motorInstrumentWindow.OnOpenClose(sender, e);
					break;

				case Instrument.TURBINE:
					turbineInstrumentWindow.OnOpenClose(sender, e);
					break;

				case Instrument.SCALER:
					scalerInstrumentWindow.OnOpenClose(sender, e);
					break;

				case Instrument.LAMP:
					lampInstrumentWindow.OnOpenClose(sender, e);
					break;
			}
		}

		#endregion

		#region

		/// <summary>
		/// Passes state transitions to both guides, so it needs OnReady to have created them.
		/// </summary>
		public void OnStateChanged(object sender, TransitionMap map)
		{
			FootControlScreenGuide.OnStateChanged(sender, map);
			JoystickScreenGuide.OnStateChanged(sender, map);
		}

		/// <summary>
		/// When auto-hide is on, an input brings back any hidden guide and restarts the countdown.
		/// The joystick guide is reopened through ToggleOpenClose instead of Show. The input
		/// reaches both guides whatever the setting.
		/// </summary>
		public void OnInputActivated(IUnitInput input)
		{
			if (Boolean.Parse((string) settingsService.Get("HIDE_SCREEN_GUIDES_WHEN_INACTIVE")))
			{
				if (FootControlScreenGuide.IsHidden)
				{
					FootControlScreenGuide.IsHidden = false;
					FootControlScreenGuide.Show();
				}

				if (JoystickScreenGuide.IsHidden)
				{
					JoystickScreenGuide.ToggleOpenClose();
				}
				ScreenGuideTimer_Start();
			}

			FootControlScreenGuide.OnInputActivated(input);
			JoystickScreenGuide.OnInputActivated(input);
		}

		/// <summary>
		/// Runs once per countdown. It hides the foot guide, closes the joystick guide if it is
		/// open, and stops the timer until ScreenGuideTimer_Start runs again.
		/// </summary>
		public void ScreenGuideTimer_Tick(object sender, EventArgs e)
		{
			FootControlScreenGuide.IsHidden = true;
			FootControlScreenGuide.Hide();

			if (JoystickScreenGuide.IsHidden == false)
			{
				JoystickScreenGuide.ToggleOpenClose();
			}

			screenGuideTimer.Stop();
		}

		/// <summary>
		/// Stopping before starting resets the countdown to zero, so every input moves the hide
		/// time forward.
		/// </summary>
		public void ScreenGuideTimer_Start()
		{
			screenGuideTimer.Stop();

			int intervalInMilliseconds = Int32.Parse((string) settingsService.Get("MILLISECONDS_BEFORE_HIDING_SCREEN_GUIDES"));
			// Short delays are raised to a floor: "200" becomes 500 ms, while "3000" stays 3000
			// ms. Int32.Parse throws on text that is not a number.
			if (intervalInMilliseconds < 500)
			{
				intervalInMilliseconds = 500;
			}
			screenGuideTimer.Interval = intervalInMilliseconds;

			screenGuideTimer.Start();
		}

		public UserSettings GetUserSettings()
		{
			return userSettings;
		}

		/// <summary>
		/// Stores the result of settings.Clone(). A null argument throws.
		/// </summary>
		public void SetUserSettings(UserSettings settings)
		{
			userSettings = (UserSettings) settings.Clone();
		}

		/// <summary>
		/// Needs userSettings to have been set by SetUserData or SetUserSettings first.
		/// </summary>
		public byte[] GetUserData()
		{
			return userSettings.Serialize();
		}

		/// <summary>
		/// Null data gives default settings with no message. Data that fails with either of the two
		/// caught exception types shows a message and resets to defaults. Any other exception
		/// propagates.
		/// </summary>
		public void SetUserData(byte[] userData)
		{
			if (userData == null)
			{
				userSettings = new UserSettings();
				return;
			}

			try
			{
				userSettings = UserSettings.Deserialize(userData);
			}
			catch (SerializationException)
			{
				MessageBox.Show("Error reading unit settings. Reset to defaults.");
				userSettings = new UserSettings();
			}
			catch (InvalidCastException)
			{
				MessageBox.Show("Error reading unit settings. Reset to defaults.");
				userSettings = new UserSettings();
			}
		}

		/// <summary>
		/// Only stores the manager. Services are looked up later, for example in Load and
		/// UpdateScreenSettings.
		/// </summary>
		public void SetServiceManager(IPosServiceManager serviceManager)
		{
			this.serviceManager = serviceManager;
		}

		/// <summary>
		/// Applies a changed auto-hide setting. When on, the countdown restarts. When off, the
		/// timer stops, the foot guide is shown and the joystick guide reopens unless the user
		/// closed it by hand.
		/// </summary>
		public void UpdateSettings()
		{
			if (Boolean.Parse((string) settingsService.Get("HIDE_SCREEN_GUIDES_WHEN_INACTIVE")))
			{
				ScreenGuideTimer_Start();
			}
			else
			{
				screenGuideTimer.Stop();
				footControlScreenGuide.IsHidden = false;
				footControlScreenGuide.Show();
				if ((joystickScreenGuide.IsHidden) && (!joystickScreenGuide.IsHiddenManually))
				{
					joystickScreenGuide.ToggleOpenClose();
				}
			}
		}

		/// <summary>
		/// Guides come first, because setupMenuEntries asserts that both exist and binds their
		/// OnOpenClose handlers.
		/// </summary>
		public void OnReady()
		{
			setupScreenUserGuideWindows();
			setupMenuEntries();
		}

		/// <summary>
		/// Recomputes the guide positions from current settings and moves the forms at once.
		/// </summary>
		public void ResetScreenFeatures()
		{
			repositionScreenUserGuideWindows(true);
		}

		/// <summary>
		/// Clicks on either guide take the same route as hardware inputs, including position
		/// tracking and InputEvent.
		/// </summary>
		private void footControlScreenGuide_InputEvent(IUnitInput input)
		{
			RaiseInputEvent(input);
		}

		/// <summary>
		/// Delegates graph checking to Specification.
		/// </summary>
		public void VerifyContextGraph(ContextGraph cg)
		{
			Specification.VerifyContextGraph(cg);
		}

		#endregion

		#region

		/// <summary>
		/// Set when Initialize runs. Null before that.
		/// </summary>
		internal static Xo4Unit Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Needs instrumentSetup from Connect. Returns the value set that the first lookup gave for
		/// the position.
		/// </summary>
		public CurrentValueSet GetCurrentValueSetForPosition(int position)
		{
			CurrentValueSet cvs = this.instrumentSetup.GetCurrentValueSetForPosition(position);

			if (!cvs.IsInitialized)
			{
				this.instrumentSetup.GetCurrentValueSetForPosition(position);
			}

			return cvs;
		}

		public IInstrumentSetupController InstrumentSetup
		{
			get { return instrumentSetup; }
		}

		public AbstractScanLayer ScanLayer
		{
			get { return scanLayer; }
		}

		public AbstractCommLayer CommLayer
		{
			get { return commLayer; }
		}

		/// <summary>
		/// Builds an eight-character text when byte 1 is zero, and otherwise concatenates the bytes
		/// in the order 3, 2, 1, 0.
		/// </summary>
		public string SerialNumber
		{
			get
			{
				string serialText = "";
				string middlePart = Convert.ToString(serialNumber[2], 10);
				// Only nonzero byte 1 selects the short form. A zero there uses the extended bytes
				// instead.
				if (serialNumber[1] != 0)
				{
					string highPart = Convert.ToString(serialNumber[3], 10).PadLeft(2, '0');
					string secondPart = Convert.ToString(serialNumber[1], 10).PadLeft(2, '0');
					string lowPart = Convert.ToString(serialNumber[0], 10).PadLeft(2, '0');
					// Example with bytes {5, 7, 12, 3}: "03" + "12" + "07" + "05" = "03120705".
					// The middle part is not padded, so byte 2 = 4 gives seven characters.
					serialText = highPart + middlePart + secondPart + lowPart;
				}
				else
				{
					int value = 0;
					// The extended bytes are read most significant first. For example, {1, 2}
					// gives 1 * 256 + 2 = 258.
					for (int index = 0; index < serialNumberExtended.Length; index++)
					{
						int factor = (int) Math.Pow(256, serialNumberExtended.Length - index - 1);
						value += serialNumberExtended[index] * factor;
					}
					// 258 is padded to "00000258". Longer numbers keep their full length.
					serialText = Convert.ToString(value).PadLeft(8, '0');
				}
				return serialText;
			}
		}

		/// <summary>
		/// Called by the scan layer. The input is dropped before OnReady and otherwise handled
		/// synchronously on the guide form's thread.
		/// </summary>
		private void HandleOnInput(UnitInput input, bool released)
		{
			if (footControlScreenGuide != null)
			{
				footControlScreenGuide.Invoke(
					(HandleOnInputLocallyDelegate)HandleOnInputLocally, input, released);
			}
		}

		private void HandleOnInputLocally(UnitInput input, bool released)
		{
			// Recorded before the ignore check, so it holds the latest raw input even while inputs
			// are ignored.
			m_eButtonPressed = input;

			if (ignoreInput)
			{
				return;
			}

			// Release events are raised for every listed input. Only releasing the input that set
			// the block clears it.
			if (released)
			{
				if (currentInput == input)
					blockFootControlAndJoystickInput = false;

				switch (input)
				{
					case UnitInput.A:
						RaiseInputEvent(Xo4UnitInputSet.AReleased);
						break;
					case UnitInput.B:
						RaiseInputEvent(Xo4UnitInputSet.BReleased);
						break;
					case UnitInput.DOWN:
						RaiseInputEvent(Xo4UnitInputSet.DownReleased);
						break;
					case UnitInput.LEFT:
						RaiseInputEvent(Xo4UnitInputSet.LeftReleased);
						break;
					case UnitInput.RIGHT:
						RaiseInputEvent(Xo4UnitInputSet.RightReleased);
						break;
					case UnitInput.NORTH:
						RaiseInputEvent(Xo4UnitInputSet.NorthReleased);
						break;
					case UnitInput.EAST:
						RaiseInputEvent(Xo4UnitInputSet.EastReleased);
						break;
					case UnitInput.WEST:
						RaiseInputEvent(Xo4UnitInputSet.WestReleased);
						break;
					case UnitInput.SOUTH:
						RaiseInputEvent(Xo4UnitInputSet.SouthReleased);
						break;
					case UnitInput.JOYSTICK_NORTH:
						RaiseInputEvent(Xo4UnitInputSet.JoystickNorthReleased);
						break;
					case UnitInput.JOYSTICK_EAST:
						RaiseInputEvent(Xo4UnitInputSet.JoystickEastReleased);
						break;
					case UnitInput.JOYSTICK_WEST:
						RaiseInputEvent(Xo4UnitInputSet.JoystickWestReleased);
						break;
					case UnitInput.JOYSTICK_SOUTH:
						RaiseInputEvent(Xo4UnitInputSet.JoystickSouthReleased);
						break;
				}
			}
			else
			{
				//prevent mechanical change of switches initiated resting
				if (blockFootControlAndJoystickInput)
					return;
				else
					currentInput = input;
				// Example: press A sets currentInput to A and blocks. Pressing B while A is held
				// raises nothing. Releasing B raises BReleased but the block stays. Releasing A
				// raises AReleased and unblocks.
				blockFootControlAndJoystickInput = true; 


				// An input not in this switch still sets currentInput and the block, but raises no
				// event.
				switch (input)
				{
					case UnitInput.A:
						RaiseInputEvent(Xo4UnitInputSet.A);
						break;
					case UnitInput.B:
						RaiseInputEvent(Xo4UnitInputSet.B);
						break;
					case UnitInput.DOWN:
						RaiseInputEvent(Xo4UnitInputSet.Down);
						break;
					case UnitInput.LEFT:
						RaiseInputEvent(Xo4UnitInputSet.Left);
						break;
					case UnitInput.RIGHT:
						RaiseInputEvent(Xo4UnitInputSet.Right);
						break;
					case UnitInput.NORTH:
						RaiseInputEvent(Xo4UnitInputSet.North);
						break;
					case UnitInput.EAST:
						RaiseInputEvent(Xo4UnitInputSet.East);
						break;
					case UnitInput.WEST:
						RaiseInputEvent(Xo4UnitInputSet.West);
						break;
					case UnitInput.SOUTH:
						RaiseInputEvent(Xo4UnitInputSet.South);
						break;
					case UnitInput.JOYSTICK_NORTH:
						RaiseInputEvent(Xo4UnitInputSet.JoystickNorth);
						break;
					case UnitInput.JOYSTICK_EAST:
						RaiseInputEvent(Xo4UnitInputSet.JoystickEast);
						break;
					case UnitInput.JOYSTICK_WEST:
						RaiseInputEvent(Xo4UnitInputSet.JoystickWest);
						break;
					case UnitInput.JOYSTICK_SOUTH:
						RaiseInputEvent(Xo4UnitInputSet.JoystickSouth);
						break;
				}
			}
		}

		/// <summary>
		/// Runs on the guide form's thread. Null data throws, and data is dropped while input is
		/// ignored; otherwise it goes to InstrumentProgramChanged, which acts only for an activated
		/// instrument.
		/// </summary>
		private void HandleInstrumentDataChangedEvent(InstrumentData data)
		{
			if (data == null)
			{
				throw new NullReferenceException();
			}

			if (ignoreInput)
			{
				return;
			}

			try
			{
				InstrumentProgramChanged(data);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// Dropped while input is ignored. Otherwise only a forward, activated lamp uses the value.
		/// </summary>
		private void HandleInstrumentPrimaryParameterChanged(int newValue)
		{
			if (ignoreInput)
			{
				return;
			}
			InstrumentPrimaryParameterChanged(newValue);
		}

		public void StartPeristalticPump()
		{
			// A fixed command word is enqueued as is. StopPeristalticPump enqueues its own fixed
			// word.
			ushort OutgoingPacket = 33124;
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		public void StopPeristalticPump()
		{
			ushort OutgoingPacket = 132;
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		internal void SetWaterFlow(int waterFlow)
		{
			//get the code for the command.  It is in the format 1000ffff where f are flags
			ushort OutgoingPacket = (UInt16)(32768 + (byte)waterFlow);
			// waterFlow is cut to its low byte before the addition. For example, 10 gives 32768 +
			// 10 = 32778, and 300 gives byte 44, so 32812.
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		internal void SelectSpeed(int position, SpeedLevel level)
		{
			// Position is shifted into bits 4 and above and level added into the low bits. For
			// example, position 2 with a level of value 3 gives 20480 + 32 + 3 = 20515. Level
			// values of 16 or more add into the position bits.
			ushort OutgoingPacket = (UInt16)(20480 + ((byte)position << 4) + (byte)level);
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}


		internal void SelectSpray(int position, SprayLevel level)
		{
			// Same layout as SelectSpeed with base 24576. For example, position 1 with a level of
			// value 2 gives 24576 + 16 + 2 = 24594.
			ushort OutgoingPacket = (UInt16)(24576 + ((byte)position << 4) + (byte)level);
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		internal void SetChipBlow(int position, bool enabled)
		{
			// Example: position 3 gives 28672 + 48 = 28720. Enabling adds one, giving 28721.
			ushort OutgoingPacket = (UInt16)(28672 + ((byte)position << 4));
			if (enabled)
			{
				OutgoingPacket++;
			}
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		/// <summary>
		/// Two fixed words, with enable one greater than disable.
		/// </summary>
		internal void SetAutoReverse(bool enable)
		{
			ushort OutgoingPacket;
			if (enable)
			{
				OutgoingPacket = 145;
			}
			else
			{
				OutgoingPacket = 144;
			}
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		/// <summary>
		/// Both auto settings take their words from UnitCommand, not from literals.
		/// </summary>
		internal void SetAutoForward(bool enable)
		{
			ushort OutgoingPacket;
			if (enable)
			{
				OutgoingPacket = (ushort)UnitCommand.AutoForwardEnable;
			}
			else
			{
				OutgoingPacket = (ushort)UnitCommand.AutoForwardDisable;
			}
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		internal void SetAutoStop(bool enable)
		{
			ushort OutgoingPacket;
			if (enable)
			{
				OutgoingPacket = (ushort)UnitCommand.AutoStopEnable;
			}
			else
			{
				OutgoingPacket = (ushort)UnitCommand.AutoStopDisable;
			}
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		internal void SetTorque(double torque)
		{
			// Torque is scaled by 20 and truncated to a byte. For example, 1.5 gives 30, so 33310,
			// and 1.27 gives 25.4, truncated to 25, so 33305.
			ushort OutgoingPacket = (UInt16)(33280 + (byte)(torque * 20));
			commLayer.OutgoingCommandsQueue.Enqueue(OutgoingPacket);
		}

		/// <summary>
		/// Cup filler, cuspidor, suction and lamp commands each enqueue one UnitCommand word with
		/// no checks on current state.
		/// </summary>
		public void StartCupFiller()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.CupFillerStart);
		}

		public void StopCupFiller()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.CupFillerStop);
		}
		
		public void StartCuspidor()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.FlushStart);
		}

		public void StopCuspidor()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.FlushStop);
		}

		public void StartSuction()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.BigSuctionStart);
		}

		public void StopSuction()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.BigSuctionStop);
		}

		public void StopLittleSuction()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.LittleSuctionStop);
		}

		public void StartLittleSuction()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.LittleSuctionStart);
		}


		//turn off the LC lamp.  To turn on, just send command to the instrument
		public void TurnOffLCLamp()
		{
			// Only the turn-off direction exists here.
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.TurnLCLampOff);
		}

		/// <summary>
		/// Returns whatever instrumentSetup.ToggleSoftstartOnOff reports.
		/// </summary>
		public bool ToggleSoftstartOnOff(int nPosition)
		{
			return instrumentSetup.ToggleSoftstartOnOff();
		}

		public void InflateLumbar()
		{
			// The stop command is queued first, so any earlier lumbar movement ends before the
			// new one starts.
			commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.LumbarStop);
			commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.LumbarInflate);
		}

		/// <summary>
		/// Uses the same stop-then-move order as InflateLumbar.
		/// </summary>
		public void DeflateLumbar()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.LumbarStop);
			commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.LumbarDeflate);
		}

		public void StopLumbar()
		{
			commLayer.OutgoingCommandsQueue.Enqueue((ushort)UnitCommand.LumbarStop);
		}

		public void PlaySound(int sound)
		{
			// The range check throws before anything is queued, so 0 or 7 enqueue nothing.
			if ((sound < 1) || (sound > 6))
			{
				throw new IndexOutOfRangeException("sound index must be between 1 and 6");
			}

			// Each valid number maps to its own PlaySound command.
			switch (sound)
			{
				case 1:
					commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.PlaySound1);
					break;
				case 2:
					commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.PlaySound2);
					break;
				case 3:
					commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.PlaySound3);
					break;
				case 4:
					commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.PlaySound4);
					break;
				case 5:
					commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.PlaySound5);
					break;
				case 6:
					commLayer.OutgoingCommandsQueue.Enqueue((ushort) UnitCommand.PlaySound6);
					break;
			}
		}

		//the last instrument displayed on the screen forward.  Can be motor, camera, lamp, turbine or 
		//osseo (at the moment)
		public int PositionOfLastActiveInstrument
		{
			// Instance view of the static position shared by all instances.
			get { return LastActiveInstrumentPosition; }
		}
		
		/// <summary>
		/// Backed by a static, so writes through any instance are seen by all.
		/// </summary>
		public int CurrentlyActiveProgramNumber
		{
			get { return CurrentlyActiveProgramNumberEx; }
			set { CurrentlyActiveProgramNumberEx = value; }
		}
		#endregion
		#region
		//when an instrument button is pressed in the software on the Xo4, this method is called
		public void SelectProgram(Instrument instrument, int position, int number)
		{
			// The setup changes first, then the number is recorded.
			instrumentSetup.SelectProgram(instrument, position, number);
			this.CurrentlyActiveProgramNumber = number;
		}

		//this method is called when the treatment has been setup
		//and all that is left is to turn on the instrument
		public void EnterActiveMode(bool leftActivated, bool leftIsReverse, bool rightActivates, bool rightIsReverse)
		{
			// The four flags are passed unchanged to the instrument setup.
			instrumentSetup.EnterActiveMode(leftActivated, leftIsReverse, rightActivates, rightIsReverse);
		}

		public void LeaveActiveMode()
		{
			instrumentSetup.LeaveActiveMode();
		}

		public void GetConnectionStatistics(ref UInt64 recPcks, ref UInt64 recErrs, ref UInt64 trxPcks, ref UInt64 trxErrs, ref UInt64 trxKpAl)
		{
			// Fills the five ref parameters from the comm layer counters.
			recPcks = this.CommLayer.PacketsReceived;
			recErrs = this.CommLayer.Errors;
			trxPcks = this.CommLayer.PacketsSent;
			trxErrs = this.CommLayer.Corrections;
			trxKpAl = this.CommLayer.PacketsKeepAlive;
		}

		//called when we put in the unit dll 
		public void Load(string[] args)
		{
			// Publishes this unit under a fixed service name. ServiceManager must already be set
			// by SetServiceManager.
			ServiceManager.Expose(new PosService("XO_CARE_XO_4_UNIT_CONTROLLER", this));
		}

		/// <summary>
		/// Loads the Xo4 Unit
		/// </summary>
		/// <param name="standalone">If true loads the unit without connecting to Xo4 Unit. This can
		/// be used for testing and debugging the user interface</param>
		public void Initialize(bool standalone)
		{
			// Windows are created here because UpdateScreenSettings and the input handlers use all
			// six.
			standaloneModeEnabled = standalone;
			motorInstrumentWindow = new MotorInstrumentWindow();
			osseoMotorInstrumentWindow = new OsseoMotorInstrumentWindow();
			lampInstrumentWindow = new LampInstrumentWindow();
			turbineInstrumentWindow = new TurbineInstrumentWindow();
			scalerInstrumentWindow = new ScalerInstrumentWindow();
			motorMxInstrumentWindow = new MotorMxInstrumentWindow();

			// The interval is set later, in ScreenGuideTimer_Start, from settings.
			screenGuideTimer = new Timer();
			screenGuideTimer.Tick += ScreenGuideTimer_Tick;

			screenGuideTimer.InitializeLifetimeService();

			// Must run before InputDevices is read.
			setupInputDevices();

			//	Setup the hardware interface

			instance = this;

			// Standalone mode uses the singleton layers. Otherwise the scan layer is built on the
			// new CommLayer, and that cast only holds outside standalone mode.
			commLayer = standalone ? (AbstractCommLayer) StandaloneCommLayer.Instance : new CommLayer();
			scanLayer = standalone ? (AbstractScanLayer) StandaloneScanLayer.Instance : new ScanLayer((CommLayer) commLayer);

			//set up the input device event handler
			scanLayer.OnInput += HandleOnInput;
			// Scan layer callbacks go through the Invoke wrappers, which move them onto the guide
			// form's thread.
			scanLayer.OnInstrumentStateChanged += InvokeContextChanged;
			scanLayer.OnInstrumentDataChanged += InvokeHandleInstrumentDataChangedEvent;
			scanLayer.OnInstrumentPrimaryParameterChanged += InvokeHandleInstrumentPrimaryParameterChanged;

			// Each controller receives this unit and can use its comm layer through it.
			chair = new ChairController(this);
			nurseCall = new NurseCall(this);
			operationsLamp = new OperationsLampController(this);
		}

		/// <summary>
		/// Does nothing. Setup happens in Initialize and Connect.
		/// </summary>
		public Xo4Unit()
		{
		}

		/// <summary>
		/// Packs the arguments for Control.Invoke. Context changes arriving before OnReady are
		/// dropped.
		/// </summary>
		private void InvokeContextChanged(InstrumentState state, int position)
		{
			Xo4Unit.ContextChangedDelegate invoked = ContextChanged;

			object[] arguments = new object[]
				{
					state,
					position
				};

			if (FootControlScreenGuide != null)
			{
				FootControlScreenGuide.Invoke(invoked, arguments);
			}
		}

		/// <summary>
		/// Null data throws here, on the caller's thread, before any marshalling.
		/// </summary>
		private void InvokeHandleInstrumentDataChangedEvent(InstrumentData data)
		{
			if (data == null)
			{
				throw new NullReferenceException();
			}

			InstrumentDataChanged invoked = HandleInstrumentDataChangedEvent;
			object[] arguments = new object[]
				{
					data
				};

			if (FootControlScreenGuide != null)
			{
				FootControlScreenGuide.Invoke(invoked, arguments);
			}
		}

		private void InvokeHandleInstrumentPrimaryParameterChanged(int newValue)
		{
			InstrumentPrimaryParameterChanged invoked = HandleInstrumentPrimaryParameterChanged;
			object[] arguments = new object[]
				{
					newValue
				};

			if (FootControlScreenGuide != null)
			{
				FootControlScreenGuide.Invoke(invoked, arguments);
			}
		}

		/// <summary>
		/// Runs after a user change to select the first program.
		/// </summary>
		public void OnAfterUserChanged()
		{
			instrumentSetup.SelectFirst();
		}

		/// <summary>
		/// Clears every program before the user changes.
		/// </summary>
		public void OnBeforeUserChanged()
		{
			instrumentSetup.ClearAll();
		}

		/// <summary>
		/// A firmware version below MIN_SW_VERSION shows a message and ends the process with code
		/// 0, unless Start.IgnoreFirmwareVersion is set.
		/// </summary>
		private void checkSoftwareVersion(Xo4UnitPacket packet)
		{
			int value = packet.GetSoftwareVersion();
			if (!Start.IgnoreFirmwareVersion && value < MIN_SW_VERSION)
			{
				String title = Strings.STR_WARNING;
				String content = Strings.STR_OLD_SW_VERSION;

				// The version is shown divided by 100, so 340 reads as 3.4.
				MessageBox.Show(
					String.Format(Strings.STR_OLD_SW_SHUTDOWN, packet.GetSoftwareVersion()/100f), title);
				Environment.Exit(0);
			}
		}

		/// <summary>
		/// Returns true when connected, and on that path sets instrumentSetup and the serial
		/// fields. connectionData and showSetupConnectionWindow are written back to the caller.
		/// </summary>
		public bool Connect(ref byte[] connectionData, ref bool showSetupConnectionWindow)
		{
			// The standalone path skips the dialog, settings parsing, the firmware check and the
			// license check.
			if (standaloneModeEnabled)
			{
				showSetupConnectionWindow = false;
				Xo4UnitPacket initPacket = null;
				commLayer.Connect(new ConnectionSettings(), ref initPacket);
				instrumentSetup = Instruments.InstrumentSetup.CreateInstrumentSetupFromPacket(this, initPacket);
				serialNumber = null;
				serialNumberExtended = null;
				return true;
			}

			//double check the validity of the connection data
			ConnectionSettings cs = null;
			// Null, empty or unreadable connection data all fall back to default settings.
			if (connectionData == null || connectionData.Length == 0)
			{
				cs = new ConnectionSettings();
			}
			else
			{
				try
				{
					cs = ConnectionSettings.Deserialize(connectionData);
				}
				catch (Exception)
				{
					cs = new ConnectionSettings();
				}
			}

			// On the dialog path, OK checks the firmware version before the license, saves the
			// settings and stores the opposite of "do not show again".
			if (showSetupConnectionWindow)
			{
				//	Show the window before connecting
				var cw = new ConnectionSetupForm();
				cw.ConnectionSettings = cs;
				cw.CommLayer = (CommLayer) commLayer;
				cw.DoNotShowThisWindowAgain = false;
				if (cw.ShowDialog() == DialogResult.OK)
				{
					instrumentSetup = Instruments.InstrumentSetup.CreateInstrumentSetupFromPacket(this, cw.InitialPacket);
					serialNumber = cw.InitialPacket.GetSerialNumber(ref serialNumberExtended);
					checkSoftwareVersion(cw.InitialPacket);
					checkLicense();
					
					//Save the new connection sattings
					connectionData = ConnectionSettings.Serialize(cs);
					//Save the users preference
					showSetupConnectionWindow = !cw.DoNotShowThisWindowAgain;
					return true;
				}
				//Delete serialized data so we don't start without showing the window next time too
				connectionData = null;
				// A cancelled dialog also clears the serial fields and returns false.
				serialNumber = null;
				serialNumberExtended = null;
				return false;
			}


			//	Connect using the current data
			Xo4UnitPacket initialPacket = null;
			// Connecting directly checks the license before the firmware version. A failed connect
			// returns false and sets nothing.
			if (commLayer.Connect(cs, ref initialPacket))
			{
				instrumentSetup = Instruments.InstrumentSetup.CreateInstrumentSetupFromPacket(this, initialPacket);
				serialNumber = initialPacket.GetSerialNumber(ref serialNumberExtended);
				checkLicense();
				checkSoftwareVersion(initialPacket);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the license values from a registry key. When only the older key exists, its values
		/// are copied into the newer key, the older key is deleted and the newer one reopened. A
		/// missing, expired or mismatched license opens LicenseForm, and cancelling it ends the
		/// process.
		/// </summary>
		private void checkLicense()
		{
			RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\XO Care\POS\1.2",
				false);
			if (rk == null)
			{
				rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\XO Care\POS\1.1",
					false);
				// If copying fails with an access error, a message is shown and the lookup
				// continues with whatever key rk then refers to.
				if (rk != null)
				{
					try
					{
						RegistryKey rk2 =
							Registry.LocalMachine.CreateSubKey(@"SOFTWARE\XO Care\POS\1.2");
						String[] valueNames = rk.GetValueNames();
						// Copies every value name one by one, keeping each value's data.
						for (int i = 0; i <= rk.ValueCount - 1; i++)
						{
							rk2.SetValue(valueNames[i], rk.GetValue(valueNames[i]));
						}
						rk2.Close();
						rk.Close();
						Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\XO Care\POS\1.1");
						rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\XO Care\POS\1.2",
							false);
					}
					catch (SecurityException se)
					{
						MessageBox.Show("Insufficient registry access rights encountered. \n\n" +
						                "In         : " + se.Method + "\n\n" +
						                "Description: " + se.Message,
							"Registry administration problem.");
					}
					catch (UnauthorizedAccessException ae)
					{
						MessageBox.Show("Insufficient registry access rights encountered. \n\n" +
						                "Description: " + ae.Message,
							"Registry administration problem.");
					}
				}
			}

			// Any failure while reading, including having no key at all, leaves both values null
			// and leads to the license dialog.
			string akey = null;
			string pkey = null;
			try
			{
				akey = (string) rk.GetValue("ActivationKey");
				pkey = (string) rk.GetValue("XoPosKey");
			}
			catch
			{
			}

			if (akey == null || pkey == null)
			{
				// missing just pop the dialog
				MessageBox.Show(Strings.STR_MUST_LICENSE_SOFTWARE);
				LicenseForm lf = new LicenseForm();
				lf.SerialNumber = SerialNumber;
				if (lf.ShowDialog() == DialogResult.Cancel)
				{
					MessageBox.Show(Strings.STR_MISSING_LICENSE_SHUTDOWN);
					Environment.Exit(0);
				}
			}
			else
			{
				// A license is accepted only when the activation key's expiry is not past and the
				// key verifies against this unit's SerialNumber.
				if (LicenseForm.ExpiryDate(akey) >= DateTime.Now &&
				    LicenseForm.VerifyActivationKey(SerialNumber, pkey, akey))
				{
					// valid license

				}
				else
				{
					//license has expired or does not match this unit
					MessageBox.Show(Strings.STR_MUST_LICENSE_SOFTWARE);
					var lf = new LicenseForm();
					lf.SerialNumber = SerialNumber;
					if (lf.ShowDialog() == DialogResult.Cancel)
					{
						MessageBox.Show(Strings.STR_MISSING_LICENSE_SHUTDOWN);
						Environment.Exit(0);
					}
				}
			}
		}


		/// <summary>
		/// Hands disconnection to the comm layer. The instrument setup and serial fields are left
		/// as they were.
		/// </summary>
		public void Disconnect()
		{
			commLayer.Disconnect();
		}

		/// <summary>
		/// Lets inputs through again once the wait form's time has run out.
		/// </summary>
		private void waitingUserChangeForm_TimeElapsed(object sender, EventArgs e)
		{
			ignoreInput = false;
		}

		#endregion

		#region

		#endregion
	}
}
