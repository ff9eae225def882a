namespace Briteto
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The game's named input actions, read from UnityEngine.Input: keyboard keys and the mouse
	/// wheel, and a controller's joystick buttons and axes (the axes of the input settings named
	/// below).
	/// </summary>
	public static class FlipperInput
	{
		#region Constants
		private const string STICK_LEFT_X = "JoystickLeftX";
		private const string STICK_LEFT_Y = "JoystickLeftY";
		private const string STICK_RIGHT_X = "JoystickRightX";
		private const string STICK_RIGHT_Y = "JoystickRightY";
		private const string DPAD_X = "JoystickDPadX";
		/// <summary>
		/// Right trigger positive, left trigger negative.
		/// </summary>
		private const string TRIGGERS = "JoystickTriggers";

		private const int JOYSTICK_BUTTON_COUNT = 20;
		private const float CONTROLLER_AXIS_THRESHOLD = 0.5f;

		/// <summary>
		/// Button actions: keyboard key and joystick button (A 0, B 1, X 2, Y 3, LB 4, RB 5, Start 7, right stick 9).
		/// </summary>
		private static readonly Dictionary<string, KeyCode[]> Buttons = new Dictionary<string, KeyCode[]>
		{
			{ "Submit",           new[] { KeyCode.Return, KeyCode.JoystickButton0 } },
			{ "SetDestination",   new[] { KeyCode.JoystickButton0 } },
			{ "Cancel",           new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
			{ "InteractWithTile", new[] { KeyCode.JoystickButton2 } },
			{ "OpenPartyRoom",    new[] { KeyCode.P, KeyCode.JoystickButton3 } },
			{ "PreviousMenuPage", new[] { KeyCode.PageUp, KeyCode.JoystickButton4 } },
			{ "NextMenuPage",     new[] { KeyCode.PageDown, KeyCode.JoystickButton5 } },
			{ "OpenMenu",         new[] { KeyCode.M, KeyCode.JoystickButton7 } },
			{ "ResetCamera",      new[] { KeyCode.Home, KeyCode.JoystickButton9 } },
		};

		/// <summary>
		/// Axis actions: keys for -1 and +1, the controller axis, and whether the mouse wheel drives it
		/// (up positive: zoom in).
		/// </summary>
		private static readonly Dictionary<string, (KeyCode negative, KeyCode positive, string axis, bool mouseWheel)> Axes =
			new Dictionary<string, (KeyCode, KeyCode, string, bool)>
		{
			{ "MenuHorizontal",       (KeyCode.LeftArrow, KeyCode.RightArrow, STICK_LEFT_X, false) },
			{ "MoveCursorHorizontal", (KeyCode.None, KeyCode.None, STICK_LEFT_X, false) },
			{ "MoveCursorVertical",   (KeyCode.None, KeyCode.None, STICK_LEFT_Y, false) },
			{ "MoveFoxHorizontal",    (KeyCode.None, KeyCode.None, DPAD_X, false) },
			{ "PanCameraHorizontal",  (KeyCode.None, KeyCode.None, STICK_RIGHT_X, false) },
			{ "PanCameraVertical",    (KeyCode.None, KeyCode.None, STICK_RIGHT_Y, false) },
			{ "Zoom",                 (KeyCode.None, KeyCode.None, TRIGGERS, true) },
		};

		private static readonly string[] ControllerAxes = { STICK_LEFT_X, STICK_LEFT_Y, STICK_RIGHT_X, STICK_RIGHT_Y, DPAD_X, TRIGGERS };
		#endregion

		#region Public methods
		public static float GetAxis(string actionName)
		{
			var binding = Axes[actionName];
			if (Input.GetKey(binding.positive))
			{
				return 1f;
			}
			if (Input.GetKey(binding.negative))
			{
				return -1f;
			}
			if (binding.mouseWheel && 0f != Input.mouseScrollDelta.y)
			{
				return Input.mouseScrollDelta.y;
			}
			return Input.GetAxis(binding.axis);
		}

		public static bool GetButton(string actionName)
		{
			return AnyKey(actionName, Input.GetKey);
		}

		public static bool GetButtonDown(string actionName)
		{
			return AnyKey(actionName, Input.GetKeyDown);
		}

		public static bool GetButtonUp(string actionName)
		{
			return AnyKey(actionName, Input.GetKeyUp);
		}

		/// <summary>
		/// A joystick button pressed this frame or a controller axis pushed past half way.
		/// </summary>
		public static bool AnyControllerInputDown()
		{
			for (int i = 0; i < JOYSTICK_BUTTON_COUNT; ++i)
			{
				if (Input.GetKeyDown(KeyCode.JoystickButton0 + i))
				{
					return true;
				}
			}
			foreach (string axis in ControllerAxes)
			{
				if (Mathf.Abs(Input.GetAxis(axis)) > CONTROLLER_AXIS_THRESHOLD)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Whether any key of the button action passes the given key test.
		/// </summary>
		private static bool AnyKey(string actionName, Func<KeyCode, bool> keyTest)
		{
			foreach (KeyCode key in Buttons[actionName])
			{
				if (keyTest(key))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
