using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// The start: does what the Unity player does for this game and no more. It builds the main
	/// scene's root objects as the scene holds them, FlipperManager first, and hands them to the
	/// stand-in engine's player loop, the device that reads commands from standard input.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			BuildScene();
			Player.Run(Console.In, Console.Out);
		}

		/// <summary>
		/// The main scene. Every root with scripts is built inactive and woken once its inspector
		/// fields are set, as a loaded scene is; FlipperManager wakes first, so its managers and
		/// save profile exist when the UI builds its screens.
		/// </summary>
		public static void BuildScene()
		{
			Player.Reset();

			// The main camera, looking along +z at the board, with its follow script and background.
			GameObject cameraObject = NewRoot("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = new Vector3(10f, 4f, -792f);
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.fieldOfView = 1f;
			camera.cullingMask = ~LayerMask.GetMask("UIOverlay");
			SmoothCameraFollow smoothCamera = cameraObject.AddComponent<SmoothCameraFollow>();

			// The overlay canvas's camera: it draws the UIOverlay layer, one unit a pixel at the canvas. It stands
			// as far from the canvas as the main camera from the fox while customising (UI.ZoomInToCharacter), so a
			// UI point carried through its screen point into the main camera (the pet's anchor) lands by the fox.
			GameObject uiCameraObject = NewRoot("UICamera");
			uiCameraObject.transform.position = new Vector3(0f, 0f, -171f);
			Camera uiCamera = uiCameraObject.AddComponent<Camera>();
			uiCamera.fieldOfView = 144.86f;
			uiCamera.cullingMask = LayerMask.GetMask("UIOverlay");
			GameObject background = BuildBackground();
			smoothCamera.Background = background;

			GameObject managerObject = NewRoot("FlipperManager");
			FlipperManager manager = managerObject.AddComponent<FlipperManager>();
			manager.CharacterPrefab = Resources.Load<GameObject>("Prefabs/Fox");
			manager.MoveMarker = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/MoveMarker"));
			manager.smoothCamera = smoothCamera;
			manager.UiCamera = uiCamera;
			manager.cannonParticles = new ParticleSystem[] { new GameObject("CannonParticles").AddComponent<ParticleSystem>() };
			manager.levelSelectCameraLocator = new GameObject("LevelSelectCameraLocator").transform;
			manager.worldSelectCameraLocator = new GameObject("WorldSelectCameraLocator").transform;
			manager.levelSelectCameraLocator.position = manager.worldSelectCameraLocator.position = new Vector3(10f, 4f, 0f);
			manager.worldCharacterPrefabs = new GameObject[(int)FlipperLevelManager.LevelTheme.WorldCount];
			for (int i = 0; i < manager.worldCharacterPrefabs.Length; i++)
			{
				manager.worldCharacterPrefabs[i] = Resources.Load<GameObject>("Prefabs/WorldCharacter_0" + i);
			}

			GameObject eventSystem = NewRoot("EventSystem");
			eventSystem.AddComponent<EventSystem>();

			GameObject canvas = BuildCanvas();

			// The background wakes before FlipperManager: its Start caches the fox that
			// FlipperManager's first theme change may read.
			cameraObject.SetActive(true);
			uiCameraObject.SetActive(true);
			background.SetActive(true);
			managerObject.SetActive(true);
			eventSystem.SetActive(true);
			canvas.SetActive(true);
		}

		private static GameObject NewRoot(string name)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			return root;
		}

		/// <summary>
		/// The UI canvas (UI, CanvasScaler, the legacy Menu object and the fox wipe, which starts
		/// covering the screen) and beside it the overlay canvas (UI.canvasOverlay).
		/// </summary>
		private static GameObject BuildCanvas()
		{
			GameObject root = NewRoot("UICanvas");
			GameObject uiObject = UIBuilder.AddObject(root.transform, "UI", Vector2.zero);
			uiObject.AddComponent<CanvasScaler>();
			UI ui = uiObject.AddComponent<UI>();
			ui.Menu = UIBuilder.AddObject(uiObject.transform, "Menu", Vector2.zero);

			Image foxWipe = UIBuilder.AddImage(uiObject.transform, "FoxWipe", Vector2.zero);
			foxWipe.color = Color.black;
			foxWipe.transform.localScale = 12f * Vector3.one;
			ui.FoxWipe = foxWipe.gameObject;

			ui.canvasOverlay = UIBuilder.AddObject(root.transform, "CanvasOverlay", Vector2.zero).transform;
			return root;
		}

		/// <summary>
		/// The background (SmoothCameraFollow.Background): FlipperBackgroundManager with the sky as
		/// its first renderer, one WorldBackgroundData child per theme in theme order (their layers
		/// and suns start hidden; ChangeToTheme fades the current world's in) and the World_02 fox glow.
		/// </summary>
		private static GameObject BuildBackground()
		{
			GameObject root = NewRoot("Background");
			FlipperBackgroundManager manager = root.AddComponent<FlipperBackgroundManager>();

			Color[] skyTopColours = { new Color(0.55f, 0.8f, 1f, 1f), new Color(0.4f, 0.75f, 1f, 1f), new Color(0.95f, 0.55f, 0.35f, 1f), new Color(0.1f, 0.1f, 0.3f, 1f) };
			Color[] skyBottomColours = { new Color(0.9f, 0.95f, 1f, 1f), new Color(0.8f, 1f, 0.85f, 1f), new Color(1f, 0.9f, 0.6f, 1f), new Color(0.5f, 0.2f, 0.6f, 1f) };

			// The sky material is the manager's: its gradient is _Color1 (top) to _Color2 (bottom).
			manager.Sky = AddLayer(root.transform, "Sky", new Vector3(0f, 0f, 100f), "Materials/Background/Sky", true);
			Material skyMaterial = manager.Sky.GetComponent<Renderer>().sharedMaterial;
			skyMaterial.SetColor("_Color1", skyTopColours[0]);
			skyMaterial.SetColor("_Color2", skyBottomColours[0]);
			manager.Sky.transform.localScale = new Vector3(60f, 35f, 1f);

			manager.worldData = new WorldBackgroundData[skyTopColours.Length];
			for (int i = 0; i < manager.worldData.Length; i++)
			{
				GameObject worldObject = new GameObject("World_0" + i);
				worldObject.transform.SetParent(root.transform, false);
				WorldBackgroundData world = worldObject.AddComponent<WorldBackgroundData>();
				world.skyTopColor = skyTopColours[i];
				world.skyBottomColor = skyBottomColours[i];
				world.Sun = AddLayer(worldObject.transform, "Sun", new Vector3(12f, 8f, 90f), "Materials/Background/BackgroundLayer", false);
				world.SunBottom = AddLayer(worldObject.transform, "SunBottom", new Vector3(12f, 8f, 91f), "Materials/Background/BackgroundLayer", false);
				world.ParalaxGroup = AddLayer(worldObject.transform, "ParalaxGroup", new Vector3(0f, -6f, 80f), "Materials/Background/BackgroundLayer", false);
				world.ParalaxGroup2 = AddLayer(worldObject.transform, "ParalaxGroup2", new Vector3(0f, -9f, 70f), "Materials/Background/BackgroundLayer", false);
				manager.worldData[i] = world;
			}

			// Drifting clouds in World_01 and passing cars in World_03.
			AddLayer(manager.worldData[1].ParalaxGroup.transform, "Cloud", new Vector3(40f, 14f, 0f), "Materials/Background/BackgroundLayer", true).AddComponent<Clouds>();
			// The road is drawn at a tenth of the scale of the car's path (x -120..90, y 30..70), so the cars pass in view.
			GameObject road = new GameObject("Road");
			road.transform.SetParent(manager.worldData[3].ParalaxGroup2.transform, false);
			road.transform.localPosition = new Vector3(0f, 3f, 0f);
			road.transform.localScale = 0.1f * Vector3.one;
			AddLayer(road.transform, "Car", Vector3.zero, "Materials/Background/BackgroundLayer", true).AddComponent<World3Car>();

			// Shown in World_02, following the fox's hips just in front of it.
			manager.World02_FoxGlow = AddLayer(root.transform, "World02_FoxGlow", Vector3.zero, "Materials/Background/BackgroundLayer", false);
			manager.World02_FoxGlow.AddComponent<SmoothSimpleFollow>().offset = new Vector3(0f, 0f, 1f);
			return root;
		}

		/// <summary>
		/// A drawn layer with its own copy of the material, fully opaque.
		/// </summary>
		private static GameObject AddLayer(Transform parent, string name, Vector3 localPosition, string materialPath, bool active)
		{
			GameObject layer = new GameObject(name);
			layer.transform.SetParent(parent, false);
			layer.transform.localPosition = localPosition;
			Material material = new Material(Resources.Load<Material>(materialPath));
			material.SetColor("_Color", Color.white);
			layer.AddComponent<MeshRenderer>().sharedMaterial = material;
			layer.SetActive(active);
			return layer;
		}
	}
}
