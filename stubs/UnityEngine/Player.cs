// Stand-in of the Unity runtime: the player loop and the device. Player is a stand-in-only name (Unity has no
// such class): it is what the start program (example/) and the tests drive. Frame() runs one frame of 1/30 s in
// Unity's order: Start for the new behaviours, FixedUpdate, OnMouseDown (a press on a collider), the UI click of
// the frame, the EventSystem's input module (Submit and moves of the selection), Update, coroutines and Invoke
// calls that are due, LateUpdate, WaitForEndOfFrame coroutines, then the destroys that are due. The device methods
// set the input for their frames and run them; pointer coordinates are screen pixels from the bottom left. Run
// reads the device commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		private const string Usage = "commands: wait S | tap X Y | drag X1 Y1 X2 Y2 [BUTTON] | down X Y | up | scroll D | key NAME [S] | axis NAME V | click NAME | screen | quit";
		/// <summary>The UI click to deliver in the next frame.</summary>
		private static Action click;

		/// <summary>Every line logged since the last Reset.</summary>
		public static IReadOnlyList<string> Log => Debug.lines;

		/// <summary>A fresh start: destroys everything in the scene, time and frames at 0, no input, an empty log,
		/// PlayerPrefs read back from disk. Loaded prefabs are kept.</summary>
		public static void Reset()
		{
			Scene.Clear();
			Time.frameCount = 0;
			Input.Reset();
			Debug.lines.Clear();
			PlayerPrefs.Load();
			Application.quitRequested = false;
			EventSystem.pointerOverUI = false;
			click = null;
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Scene.StartPending();
			Scene.SendToAll("FixedUpdate");
			Camera camera = Camera.main;
			if (Input.GetMouseButtonDown(0) && camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
				hit.collider.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			click?.Invoke();
			click = null;
			EventSystem.current?.Process();
			Scene.SendToAll("Update");
			Scene.RunCoroutines(false);
			Scene.RunInvokes();
			Scene.SendToAll("LateUpdate");
			Scene.RunCoroutines(true);
			Scene.DestroyDue();
			Input.EndFrame();
		}

		/// <summary>Runs frames for that many seconds (fewer if the game quits).</summary>
		public static void Wait(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.Step); i > 0 && !Application.quitRequested; --i)
				Frame();
		}

		#region Device
		/// <summary>Presses the pointer at x, y for one frame.</summary>
		public static void Down(float x, float y, int button = 0)
		{
			Input.mouse = new Vector3(x, y, 0f);
			Input.buttons[button] = Input.buttonsDown[button] = true;
			Frame();
		}

		/// <summary>Releases the pointer where it is, for one frame.</summary>
		public static void Up()
		{
			for (int button = 0; button < Input.buttons.Length; ++button)
			{
				Input.buttonsUp[button] = Input.buttons[button];
				Input.buttons[button] = false;
			}
			Frame();
		}

		/// <summary>A board tap: down for one frame, up the next.</summary>
		public static void Tap(float x, float y)
		{
			Down(x, y);
			Up();
		}

		/// <summary>Down at the first point, ten frames moving to the second, up there; button 2 (the middle one)
		/// pans the camera.</summary>
		public static void Drag(float x1, float y1, float x2, float y2, int button = 0)
		{
			Down(x1, y1, button);
			for (int i = 1; i <= 10; ++i)
			{
				Input.mouse = Vector3.Lerp(new Vector3(x1, y1, 0f), new Vector3(x2, y2, 0f), i / 10f);
				Frame();
			}
			Up();
		}

		/// <summary>One frame of the mouse wheel turned d notches (up positive).</summary>
		public static void Scroll(float d)
		{
			Input.scroll = new Vector2(0f, d);
			Frame();
		}

		/// <summary>Presses the key (a KeyCode name) for one frame, holds it holdSeconds more and releases it the next
		/// frame; false if there is no such key.</summary>
		public static bool Key(string keyCodeName, float holdSeconds = 0f)
		{
			if (!Enum.TryParse(keyCodeName, true, out KeyCode key))
				return false;
			Input.keys.Add(key);
			Input.keysDown.Add(key);
			Frame();
			Wait(holdSeconds);
			Input.keys.Remove(key);
			Input.keysUp.Add(key);
			Frame();
			return true;
		}

		/// <summary>Clicks the active UI object of that name through the EventSystem (the pointer is over UI for that
		/// frame) and runs the frame; false, with a log line, when there is no such clickable object.</summary>
		public static bool Click(string name)
		{
			EventSystem events = EventSystem.current;
			// As a click on a child graphic, a click on an object without a handler reaches its nearest ancestor with one.
			Component handler = Object.FindObjectsOfType<Transform>().Where(t => t.name == name)
				.Select(t => ClickHandlerOf(t)).OrderBy(c => c == null ? 2 : c.name == name ? 0 : 1).FirstOrDefault();
			if (events == null || handler == null)
			{
				Debug.LogWarning("click: no active UI object named " + name + " to click");
				return false;
			}
			click = () => events.Click(handler.gameObject);
			EventSystem.pointerOverUI = true;
			Frame();
			EventSystem.pointerOverUI = false;
			return true;
		}

		private static Component ClickHandlerOf(Transform target)
		{
			for (; target != null; target = target.parent)
			{
				Component handler = target.gameObject.GetComponents<Component>().FirstOrDefault(c => c is IPointerClickHandler && (!(c is Behaviour behaviour) || behaviour.enabled));
				if (handler != null)
					return handler;
			}
			return null;
		}

		/// <summary>Sets a controller axis (a stick or trigger of the input settings) until it is set again.</summary>
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }
		#endregion

		/// <summary>What the screen shows: the active texts and buttons (pressable or not, the selected one marked), then
		/// the objects with an enabled renderer whose position is in view of the camera that draws its layer (Camera.main
		/// first), at their screen positions.</summary>
		public static string Describe()
		{
			StringBuilder text = new StringBuilder("UI:\n");
			GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
			Component[] components = Object.FindObjectsOfType<Component>();
			foreach (Component c in components)
			{
				if (c is Text label && label.enabled)
					text.Append("  ").Append(label.name).Append(": \"").Append(label.text.Replace("\n", "\\n")).Append("\"\n");
				else if (c is Button button && button.enabled)
					text.Append("  ").Append(button.name).Append(button.IsInteractable() ? " (pressable)" : " (not pressable)")
						.Append(button.gameObject == selected ? " [selected]\n" : "\n");
			}
			text.Append("World:\n");
			Camera[] cameras = new[] { Camera.main }.Concat(Camera.allCameras).Where(c => c != null).ToArray();
			foreach (Renderer renderer in components.OfType<Renderer>())
			{
				Camera camera = cameras.FirstOrDefault(c => (c.cullingMask & (1 << renderer.gameObject.layer)) != 0);
				Vector3 point = camera != null && renderer.enabled ? camera.WorldToScreenPoint(renderer.transform.position) : Vector3.back;
				if (point.z > 0f && point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height)
					text.Append("  ").Append(renderer.name).Append(" at (").Append(Mathf.RoundToInt(point.x)).Append(", ").Append(Mathf.RoundToInt(point.y)).Append(")\n");
			}
			return text.ToString();
		}

		/// <summary>The device loop: reads one command a line until "quit", the end of input or Application.Quit,
		/// printing the game's log lines as they come (those logged before it started first) and the screen.</summary>
		public static void Run(TextReader input, TextWriter output)
		{
			foreach (string line in Debug.lines)
				output.WriteLine(line);
			Debug.output = output;
			try
			{
				for (string line; !Application.quitRequested && (line = input.ReadLine()) != null;)
				{
					string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (words.Length > 0 && !Command(words, output))
						break;
				}
			}
			finally
			{
				Debug.output = null;
			}
		}

		/// <summary>Runs one command; false for quit.</summary>
		private static bool Command(string[] words, TextWriter output)
		{
			float[] numbers = new float[words.Length - 1];
			bool numeric = words.Skip(1).Select((w, i) => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok);
			switch ((words[0], numbers.Length, numeric))
			{
				case ("quit", 0, _):
					return false;
				case ("wait", 1, true):
					Wait(numbers[0]);
					break;
				case ("tap", 2, true):
					Tap(numbers[0], numbers[1]);
					break;
				case ("drag", 4, true):
				case ("drag", 5, true) when numbers[4] >= 0 && numbers[4] <= 2:
					Drag(numbers[0], numbers[1], numbers[2], numbers[3], numbers.Length > 4 ? (int)numbers[4] : 0);
					break;
				case ("down", 2, true):
					Down(numbers[0], numbers[1]);
					break;
				case ("up", 0, _):
					Up();
					break;
				case ("scroll", 1, true):
					Scroll(numbers[0]);
					break;
				case ("key", 1, _) when Key(words[1]):
				case ("key", 2, false) when float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float hold) && Key(words[1], hold):
					break;
				case ("axis", 2, false) when float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
					SetAxis(words[1], value);
					break;
				case ("click", _, _) when words.Length > 1:
					Click(string.Join(" ", words.Skip(1)));
					break;
				case ("screen", 0, _):
					output.Write(Describe());
					break;
				default:
					output.WriteLine(Usage);
					break;
			}
			return true;
		}
	}
}
