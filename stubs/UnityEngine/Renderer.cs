// Stand-in of the Unity runtime: UnityEngine.Renderer. Draws nothing; it holds its materials and tells whether
// a camera would see it.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		/// <summary>Whether the materials are this renderer's own copies (not kept by Instantiate, as in Unity).</summary>
		private bool materialsOwned;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }

		/// <summary>True while the object is active, the renderer enabled, and its bounds in the view of a camera
		/// that renders its layer.</summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy
			&& Array.Exists(Camera.allCameras, camera => (camera.cullingMask & (1 << gameObject.layer)) != 0 && InView(camera));

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set
			{
				m_Materials = new[] { value };
				materialsOwned = false;
			}
		}

		/// <summary>This renderer's own copy of the first material, copied from the shared one on first use.</summary>
		public Material material
		{
			get => m_Materials.Length > 0 ? materials[0] : null;
			set => sharedMaterial = value;
		}

		/// <summary>This renderer's own copies of its materials, copied from the shared ones on first use.</summary>
		public Material[] materials
		{
			get
			{
				if (!materialsOwned)
				{
					for (int i = 0; i < m_Materials.Length; ++i)
					{
						if (m_Materials[i] != null)
							m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
					}
					materialsOwned = true;
				}
				return (Material[])m_Materials.Clone();
			}
		}

		/// <summary>The local points that bound what this renderer draws: its mesh's vertices, else its origin.</summary>
		internal virtual Vector3[] LocalBoundsPoints()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.mesh : null;
			return mesh != null && mesh.vertices.Length > 0 ? mesh.vertices : new[] { Vector3.zero };
		}

		/// <summary>Whether the box around the bounds points overlaps the camera's view in front of it.</summary>
		private bool InView(Camera camera)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue, minZ = float.MaxValue;
			foreach (Vector3 point in LocalBoundsPoints())
			{
				Vector3 view = camera.WorldToViewportPoint(transform.TransformPoint(point));
				minZ = Mathf.Min(minZ, view.z);
				maxZ = Mathf.Max(maxZ, view.z);
				if (view.z <= 0f)
					continue;
				minX = Mathf.Min(minX, view.x); maxX = Mathf.Max(maxX, view.x);
				minY = Mathf.Min(minY, view.y); maxY = Mathf.Max(maxY, view.y);
			}
			return maxZ >= camera.nearClipPlane && minZ <= camera.farClipPlane && minX <= 1f && maxX >= 0f && minY <= 1f && maxY >= 0f;
		}
	}
}
