// Stand-in of the Unity runtime: UnityEngine.Transform, a node of the scene hierarchy with its local position,
// rotation and scale; the world values are worked out through the parents. The scene's root transforms and
// each transform's children keep their sibling order.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] private Vector3 m_LocalScale = Vector3.one;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		#region Position, rotation, scale
		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentRaw is null ? m_LocalPosition : parentRaw.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = parentRaw is null ? value : parentRaw.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentRaw is null ? m_LocalRotation : parentRaw.rotation * m_LocalRotation;
			set => m_LocalRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		/// <summary>The world scale, leaving out any skew from rotated parents (as Unity's lossyScale).</summary>
		public Vector3 lossyScale => parentRaw is null ? m_LocalScale : Vector3.Scale(parentRaw.lossyScale, m_LocalScale);

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>A point from this transform's space to world space.</summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return parentRaw is null ? inParent : parentRaw.TransformPoint(inParent);
		}

		/// <summary>A point from world space to this transform's space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = parentRaw is null ? position : parentRaw.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition), m_LocalScale);
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

		public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);

		public void LookAt(Transform target) => LookAt(target.position);

		/// <summary>Turns forward towards the point, keeping up as near to the world's up as it can.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction);
		}

		/// <summary>a / b per axis, 0 where b is 0.</summary>
		private static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		#endregion

		#region Hierarchy
		public Transform parent { get => parentRaw; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		/// <summary>Moves under parent (last among its children); with worldPositionStays the world position, rotation
		/// and scale are kept, else the local ones. The life cycle follows a change of activeInHierarchy.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (!parent)
				parent = null;
			if (parent == parentRaw)
				return;
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			bool was = gameObject.activeInHierarchy;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = parent is null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			Scene.ActiveChanged(gameObject, was);
		}

		/// <summary>The list this transform is kept in: its parent's children, or the scene's roots (none for a
		/// prefab's root).</summary>
		private List<Transform> Siblings => parentRaw is null ? (gameObject.isPrefab ? null : Scene.roots) : parentRaw.children;

		/// <summary>Moves under parent as its last child, with no life cycle and no change of local values.</summary>
		internal void SetParentRaw(Transform parent)
		{
			Siblings?.Remove(this);
			parentRaw = parent;
			Siblings?.Add(this);
		}

		internal void CopyLocal(Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_LocalRotation = other.m_LocalRotation;
			m_LocalScale = other.m_LocalScale;
		}

		/// <summary>Takes other's parent, sibling slot and children (a Transform turned into a RectTransform).</summary>
		internal void TakePlaceOf(Transform other)
		{
			parentRaw = other.parentRaw;
			List<Transform> siblings = Siblings;
			if (siblings != null)
				siblings[siblings.IndexOf(other)] = this;
			foreach (Transform child in other.children)
				child.parentRaw = this;
			children.AddRange(other.children);
			other.children.Clear();
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = Siblings;
			if (siblings == null)
				return;
			siblings.Remove(this);
			siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		#endregion
	}
}
