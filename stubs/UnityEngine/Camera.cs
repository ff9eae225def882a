// Stand-in of the Unity runtime: UnityEngine.Camera. A perspective camera looking along its transform's forward
// (+z), covering the whole screen. Screen points are pixels from the bottom left; the z of a screen or viewport
// point is the distance in world units in front of the camera, along its forward. Computed in double, since the
// game uses a 1 degree field of view from hundreds of units away.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private int m_CullingMask = -1;

		/// <summary>The first enabled camera tagged "MainCamera" in the scene, or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		/// <summary>The enabled cameras in the scene.</summary>
		public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), camera => camera.enabled);

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
		public float nearClipPlane => m_NearClipPlane;
		public float farClipPlane => m_FarClipPlane;

		/// <summary>The layers it renders, a bit each (all by default).</summary>
		public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }

		/// <summary>Width over height: the screen's.</summary>
		public float aspect => (float)Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			double z = local.z, tan = HalfHeight();
			return new Vector3((float)(0.5 + 0.5 * local.x / (z * tan * aspect)), (float)(0.5 + 0.5 * local.y / (z * tan)), (float)z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			double z = position.z, tan = HalfHeight();
			Vector3 local = new Vector3((float)((2.0 * position.x - 1.0) * z * tan * aspect), (float)((2.0 * position.y - 1.0) * z * tan), position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		public Vector3 ScreenToViewportPoint(Vector3 position) =>
			new Vector3((float)((double)position.x / Screen.width), (float)((double)position.y / Screen.height), position.z);
		public Vector3 ViewportToScreenPoint(Vector3 position) =>
			new Vector3((float)((double)position.x * Screen.width), (float)((double)position.y * Screen.height), position.z);

		/// <summary>The ray from the near plane through the screen point, away from the camera.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}

		/// <summary>Tangent of half the vertical field of view.</summary>
		private double HalfHeight() => Math.Tan(fieldOfView * Math.PI / 360.0);
	}
}
