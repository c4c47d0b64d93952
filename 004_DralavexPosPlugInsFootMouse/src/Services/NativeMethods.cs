using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Dralavex.Pos.PlugIns.FootMouse.Services
{
	/// <summary>
	/// Defines the Win32 API methods that are used by the mouse and keyboard methods.
	/// </summary>
	internal class NativeMethods : System.MarshalByRefObject
	{

		~NativeMethods()
		{
		}

		#region DllImport Functions to interact with the Windows Message System.


		/// <summary>
		/// This method sends a message to the system to simulate mouse actions or keyboard inputs,
		/// depending on what parameters are sent through.
		/// </summary>
		/// <param name="nInputs">The number of structures in the pInputs array.</param>
		/// <param name="pInputs">A pointer to the array KeyboardInputs or MouseInputs structures.</param>
		/// <param name="cbSize">The size of an INPUT structure including flags and inputs.</param>
		/// <returns>Could return zero, device driver intercepts input, meaning a uncontrollable an unmappable device or input data (ex. a key macro on a gaming mouse)</returns>
		[DllImport("user32.dll", EntryPoint = "SendInput", ExactSpelling = true, CharSet = CharSet.Auto)]
		private static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);

		#region INPUT Structures


		/// <summary>
		/// This enumeration gives the type of input, either given from Hardware, Keyboard or the Mouse.
		/// </summary>
		public enum InputFlags
		{
			/// <summary>
			/// This flag is used for the Mouse to identify that the Mouse will be doing input.
			/// </summary>
			Mouse,
			/// <summary>
			/// This flag is used for the Keyboard to identify that the Keyboard will be doing input.
			/// </summary>
			Keyboard,
			/// <summary>
			/// This flag is used for Hardware to identify that Hardware will be doing input.
			/// </summary>
			Hardware
		}

		/// <summary>
		/// This structure is used to describe each key stroke event. Each event has a scan code and whether it is a key down or key up event.
		/// </summary>
		private struct KEYBDINPUT
		{
			public ushort wVk;
			public ushort wScan;
			public KeyboardFlags dwFlags;
			public int time;
			public IntPtr dwExtraInfo;
		}

		/// <summary>
		/// This structure is used to describe a mouse event.
		/// </summary>
		private struct MOUSEINPUT
		{
			public int dx;
			public int dy;
			public int mouseData;
			public MouseFlags dwFlags;
			public int time;
			public IntPtr dwExtraInfo;
		}

		/// <summary>
		/// This structure is used to describe an input event that is neither a key stroke nor a mouse event.
		/// </summary>
		private struct HARDWAREINPUT
		{
			public int uMsg;
			public short wParamL;
			public short wParamH;
		}

		/// <summary>
		/// Declare a specific event for simulated input.
		/// </summary>
		private struct INPUT
		{
			/// <summary>
			/// The union follows the 4-byte type field at its own alignment: at offset 4 in a
			/// 32-bit process and at 8 in a 64-bit one, where dwExtraInfo is 8 bytes wide.
			/// </summary>
			public InputFlags dwType;
			public INPUTUNION u;
		}

		/// <summary>
		/// Explicit layout makes mi, ki and hi share offset 0 as a union. Only the member that
		/// matches dwType is read.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct INPUTUNION
		{
			[FieldOffset(0)]
			public MOUSEINPUT mi;
			[FieldOffset(0)]
			public KEYBDINPUT ki;
			[FieldOffset(0)]
			public HARDWAREINPUT hi;
		}


		/// <summary>
		/// All the flags for the KEYBDINPUT structure with their constant value assigned from winuser.h in the PSDK.
		/// </summary>
		public enum KeyboardFlags
		{
			EXTENDEDKEY = 0x0001,
			KEYUP = 0x0002,
			UNICODE = 0x0004,
			SCANCODE = 0x0008
		}


		/// <summary>
		/// All the flags for the MOUSEINPUT structure with their constant value assigned from winuser.h in the PSDK.
		/// </summary>
		public enum MouseFlags
		{
			/// <summary>
			/// Move the mouse.
			/// </summary>
			MOVE = 0x0001,
			/// <summary>
			/// Left button down.
			/// </summary>
			LEFTDOWN = 0x0002,
			/// <summary>
			/// Left button up.
			/// </summary>
			LEFTUP = 0x0004,
			/// <summary>
			/// Right button down.
			/// </summary>
			RIGHTDOWN = 0x0008,
			/// <summary>
			/// Right button up.
			/// </summary>
			RIGHTUP = 0x0010,
			/// <summary>
			/// Middle button down.
			/// </summary>
			MIDDLEDOWN = 0x0020,
			/// <summary>
			/// Middle button up.
			/// </summary>
			MIDDLEUP = 0x0040,
			/// <summary>
			/// XBUTTON1 (4th) button down.
			/// </summary>
			XDOWN = 0x0080,
			/// <summary>
			/// XBUTTON1 (4th) button up.
			/// </summary>
			XUP = 0x0100,
			/// <summary>
			/// Maps coordinates to the entire desktop. Must be used with ABSOLUTE.
			/// </summary>
			VIRTUALDESK = 0x0400,
			/// <summary>
			/// The wheel was moved; the amount of movement is given in mouseData.
			/// </summary>
			WHEEL = 0x0800,
			/// <summary>
			/// Specifies that dx or dy contain normalized $Point or $Size absolute data; if not set, the dx and dy contain relative data.
			/// </summary>
			ABSOLUTE = 0x8000
		}


		/// <summary>
		/// Virtual key Codes.
		/// http://msdn.microsoft.com/en-us/library/ms645540(VS.85).aspx
		/// </summary>
		public enum VK : ushort
		{
			SHIFT = 0x10,
			CONTROL = 0x11,
			MENU = 0x12,
			ESCAPE = 0x1B,
			BACK = 0x08,
			TAB = 0x09,
			RETURN = 0x0D,
			PRIOR = 0x21,
			NEXT = 0x22,
			END = 0x23,
			HOME = 0x24,
			LEFT = 0x25,
			UP = 0x26,
			RIGHT = 0x27,
			DOWN = 0x28,
			SELECT = 0x29,
			PRINT = 0x2A,
			EXECUTE = 0x2B,
			SNAPSHOT = 0x2C,
			INSERT = 0x2D,
			DELETE = 0x2E,
			HELP = 0x2F,
			NUMPAD0 = 0x60,
			NUMPAD1 = 0x61,
			NUMPAD2 = 0x62,
			NUMPAD3 = 0x63,
			NUMPAD4 = 0x64,
			NUMPAD5 = 0x65,
			NUMPAD6 = 0x66,
			NUMPAD7 = 0x67,
			NUMPAD8 = 0x68,
			NUMPAD9 = 0x69,
			MULTIPLY = 0x6A,
			ADD = 0x6B,
			SEPARATOR = 0x6C,
			SUBTRACT = 0x6D,
			DECIMAL = 0x6E,
			DIVIDE = 0x6F,
			F1 = 0x70,
			F2 = 0x71,
			F3 = 0x72,
			F4 = 0x73,
			F5 = 0x74,
			F6 = 0x75,
			F7 = 0x76,
			F8 = 0x77,
			F9 = 0x78,
			F10 = 0x79,
			F11 = 0x7A,
			F12 = 0x7B,
			OEM_1 = 0xBA,
			OEM_PLUS = 0xBB,
			OEM_COMMA = 0xBC,
			OEM_MINUS = 0xBD,
			OEM_PERIOD = 0xBE,
			OEM_2 = 0xBF,
			OEM_3 = 0xC0,
			MEDIA_NEXT_TRACK = 0xB0,
			MEDIA_PREV_TRACK = 0xB1,
			MEDIA_STOP = 0xB2,
			MEDIA_PLAY_PAUSE = 0xB3,
			LWIN = 0x5B,
			RWIN = 0x5C
		}

		#endregion

		#endregion

		#region Simulate Mouse Action

		/// <summary>
		/// This method takes in the scaled up point
		/// and uses that to send information for where the new point of the mouse will be for other methods.
		/// (Other methods include: Left Mouse Click, Left Mouse Down, Left Mouse Up, Right Mouse Click, Right Mouse Down, and Right Mouse Up.
		/// </summary>
		/// <param name="flags">The type of Mouse action that is going to be used.</param>
		/// <param name="newPoint">The new point to move the Mouse to.</param>
		/// <param name="wheelData">The amount the Mouse wheel will be changing</param>
		public static void DoMouseAction(MouseFlags flags, Point newPoint, int wheelData)
		{


			// SendInput takes an array and a count; one element means one event per call, so a
			// press and a release always go out as two separate calls.
			INPUT[] inputs = new INPUT[1];
			inputs[0] = new INPUT();



			inputs[0].dwType = InputFlags.Mouse;
			inputs[0].u.mi = new MOUSEINPUT();

			inputs[0].u.mi.dwExtraInfo = IntPtr.Zero;
			// The integer division runs first, so on a screen 1920 wide 65535 / 1920 gives 34, and
			// X = 1920 maps to 65280 rather than 65535. Each axis is scaled by its own screen
			// size.
			inputs[0].u.mi.dx = (newPoint.X) * (65535 / Screen.FromPoint(newPoint).Bounds.Width);
			// The same truncation applies here: for a height of 1080, 65535 / 1080 gives 60, so Y
			// = 1080 maps to 64800.
			inputs[0].u.mi.dy = (newPoint.Y) * (65535 / Screen.FromPoint(newPoint).Bounds.Height);
			inputs[0].u.mi.time = 0;
			// Windows reads mouseData only for wheel and X-button flags; for plain moves and left
			// or right clicks it can be passed as zero.
			inputs[0].u.mi.mouseData = wheelData;
			inputs[0].u.mi.dwFlags = flags;

			// cbSize must equal the marshalled size of one INPUT: 28 bytes in a 32-bit process, 40
			// in a 64-bit one.
			int size = Marshal.SizeOf(inputs[0]);
			// The count of events injected is returned but not checked, so blocked or intercepted
			// input goes unnoticed.
			SendInput((uint)inputs.Length, inputs, size);

		}

		#endregion
	}
}
