// Stand-in of the Unity runtime: the attributes scripts put on their classes and fields. SerializeField marks a
// private field that Instantiate copies; the inspector ones (HideInInspector, Header, Tooltip, Range,
// ExecuteInEditMode) change nothing here; RequireComponent makes AddComponent add the required one first;
// Prefab (a stand-in-only attribute) marks a static method that builds the prefab at a Resources path.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	/// <summary>Marks a static method returning the root GameObject of the prefab at path (see Resources).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class PrefabAttribute : Attribute
	{
		public string path { get; }
		public PrefabAttribute(string path) { this.path = path; }
	}
}
