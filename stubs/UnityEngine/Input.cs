// Stand-in of the Unity runtime: UnityEngine.Input. It reads the state the device (Player) sets for the frame:
// the mouse pointer, its buttons and wheel, keys, touches (none unless a test sets them) and axes (0 unless
// the device sets them); no joystick is named. "Down" and "Up" hold for the one frame in which the change happened.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 mouse;
		internal static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		internal static Vector2 scroll;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition => mouse;
		public static Vector2 mouseScrollDelta => scroll;
		public static int touchCount => touchList.Length;
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown[0] || buttonsDown[1] || buttonsDown[2];

		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonDown(int button) => buttonsDown[button];
		public static bool GetMouseButtonUp(int button) => buttonsUp[button];
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
		/// <summary>No controller is connected.</summary>
		public static string[] GetJoystickNames() => new string[0];

		/// <summary>Ends the frame's one-frame states: presses, releases and the wheel.</summary>
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; ++i)
				buttonsDown[i] = buttonsUp[i] = false;
			keysDown.Clear();
			keysUp.Clear();
			scroll = Vector2.zero;
		}

		internal static void Reset()
		{
			EndFrame();
			mouse = Vector3.zero;
			buttons[0] = buttons[1] = buttons[2] = false;
			keys.Clear();
			axes.Clear();
			touchList = new Touch[0];
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }

	/// <summary>The keys the game and the EventSystem read (Unity's values) and the joystick buttons.</summary>
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		M = 109,
		P = 112,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Home = 278,
		PageUp = 280,
		PageDown = 281,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349,
	}
}
