using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Static helpers of the library: localisation lookup, resource paths, materials, layers,
	/// pointer picking and conversions, and small maths.
	/// </summary>
	public static class HelperFunctions
	{
		/// <summary>
		/// Resources folder of each customisation category, indexed by the category value; the item
		/// name is appended directly.
		/// </summary>
		private static readonly string[] CUSTOMISATION_CATEGORY_FOLDERS = { "Hats", "Scarves", "Shoes", "Skins", "Pets" };

		#region Localisation
		/// <summary>
		/// The localised string of prefix + code + suffix, or that key itself when it has none.
		/// </summary>
		public static string Localise(string code, string prefix = "", string suffix = "")
		{
			return LocalisationManager.Get(prefix + code + suffix);
		}
		#endregion

		#region Resources and materials
		/// <summary>
		/// Resources folder of a category's items, ending with '/', e.g. "CharacterCustomisation/Hats/".
		/// </summary>
		public static string GetCustomisationCategoryResourcesPath(CharacterCustomisationCategory category)
		{
			return "CharacterCustomisation/" + CUSTOMISATION_CATEGORY_FOLDERS[(int)category] + "/";
		}

		/// <summary>
		/// Every material of the renderers on the object and its children, in hierarchy order.
		/// </summary>
		public static Material[] GetMaterials(this GameObject gameObject)
		{
			List<Material> materials = new List<Material>();
			foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
			{
				materials.AddRange(renderer.materials);
			}
			return materials.ToArray();
		}

		/// <summary>
		/// Gives the preview's renderers the item's materials: renderer i gets objectData[i] (for skins
		/// the base body, then the alpha body).
		/// </summary>
		public static void ApplyMaterialsToPreviewItem(GameObject preview, CharacterCustomisationItem itemData)
		{
			Renderer[] renderers = preview.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length && i < itemData.objectData.Length; ++i)
			{
				Material material = itemData.objectData[i] as Material;
				if (null != material)
				{
					renderers[i].material = material;
				}
			}
		}
		#endregion

		#region Objects and transforms
		public static void SetLayerRecursively(GameObject gameObject, string layerName)
		{
			int layer = LayerMask.NameToLayer(layerName);
			foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
			{
				child.gameObject.layer = layer;
			}
		}

		/// <summary>
		/// Runs the action on the host at the end of the current frame.
		/// </summary>
		public static void DoActionAtEndOfFrame(MonoBehaviour host, Action action)
		{
			host.StartCoroutine(EndOfFrame(action));
		}

		private static IEnumerator EndOfFrame(Action action)
		{
			yield return new WaitForEndOfFrame();
			action();
		}

		public static void ResetLocalTransform(Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		public static float GetHeight(this RectTransform rectTransform)
		{
			return rectTransform.sizeDelta.y;
		}

		public static void SetHeight(this RectTransform rectTransform, float height)
		{
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
		}
		#endregion

		#region Pointer
		/// <summary>
		/// The object whose collider is nearest under the pointer, seen from the main camera, or null.
		/// </summary>
		public static GameObject ObjectUnderClick()
		{
			return ObjectUnderClick(Input.mousePosition);
		}

		public static GameObject ObjectUnderClick(Vector3 screenPosition)
		{
			return ObjectAt(Camera.main, screenPosition, Physics.DefaultRaycastLayers);
		}

		/// <summary>
		/// The object on the "UIOverlay" layer under the pointer, seen from the first camera that
		/// renders that layer, or null.
		/// </summary>
		public static GameObject ObjectUnderClickUIOverlay()
		{
			int mask = LayerMask.GetMask("UIOverlay");
			Camera camera = Array.Find(Camera.allCameras, c => 0 != (c.cullingMask & mask));
			return ObjectAt(camera, Input.mousePosition, mask);
		}

		private static GameObject ObjectAt(Camera camera, Vector3 screenPosition, int layerMask)
		{
			RaycastHit hit;
			return Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity, layerMask) ? hit.collider.gameObject : null;
		}

		/// <summary>
		/// Where the ray through the pointer meets the plane at world z.
		/// </summary>
		public static Vector3 GetMouseWorldPositionAtZ(Camera camera, float z)
		{
			return PointAtZ(camera, Input.mousePosition, z);
		}

		/// <summary>
		/// Where the ray through the screen point meets the board plane (z = 0), so a world point
		/// under the pointer stays comparable while the camera pans. The point's z is not used.
		/// </summary>
		public static Vector3 GetWorldPosAtInput(Camera camera, Vector3 inputPosition)
		{
			return PointAtZ(camera, inputPosition, 0.0f);
		}

		private static Vector3 PointAtZ(Camera camera, Vector3 screenPosition, float z)
		{
			Ray ray = camera.ScreenPointToRay(screenPosition);
			return ray.GetPoint((z - ray.origin.z) / ray.direction.z);
		}
		#endregion

		#region Maths
		/// <summary>
		/// Wraps value into [min, max): max - 1 + 1 gives min, min - 1 gives max - 1.
		/// </summary>
		public static int WrapInt(int value, int min, int max)
		{
			int range = max - min;
			return ((value - min) % range + range) % range + min;
		}

		/// <summary>
		/// Shuffles the array in place (Fisher-Yates, with Unity's Random).
		/// </summary>
		public static void ShuffleArray<T>(ref T[] array)
		{
			for (int i = array.Length - 1; i > 0; --i)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = array[i];
				array[i] = array[j];
				array[j] = temp;
			}
		}
		#endregion
	}
}
