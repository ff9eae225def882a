// Stand-in of the Unity runtime: UnityEngine.Material. No shader: it keeps the property values set on it by name
// (a float is kept as the x of a vector, as colours and vectors share one set of names).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[Serializable]
		private struct Property
		{
			public string name;
			public Vector4 value;
		}

		[SerializeField] private List<Property> m_Properties = new List<Property>();

		/// <summary>An empty material, as the resource loader makes for a blank placeholder.</summary>
		internal Material() { }

		/// <summary>A copy of source with all its property values.</summary>
		public Material(Material source)
		{
			name = source.name;
			m_Properties = new List<Property>(source.m_Properties);
		}

		/// <summary>The "_Color" property.</summary>
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

		/// <summary>The tiling of the main texture: x, y of "_MainTex_ST" (1, 1 until set).</summary>
		public Vector2 mainTextureScale
		{
			get => HasProperty("_MainTex_ST") ? (Vector2)(Vector3)GetVector("_MainTex_ST") : Vector2.one;
			set
			{
				Vector4 st = GetVector("_MainTex_ST");
				SetVector("_MainTex_ST", new Vector4(value.x, value.y, st.z, st.w));
			}
		}

		/// <summary>Whether a value has been given to the property.</summary>
		public bool HasProperty(string name) => m_Properties.FindIndex(p => p.name == name) >= 0;

		public void SetFloat(string name, float value) { SetVector(name, new Vector4(value, 0f, 0f, 0f)); }
		public void SetColor(string name, Color value) { SetVector(name, value); }
		public Color GetColor(string name) => GetVector(name);

		public void SetVector(string name, Vector4 value)
		{
			int index = m_Properties.FindIndex(p => p.name == name);
			if (index < 0)
				m_Properties.Add(new Property { name = name, value = value });
			else
				m_Properties[index] = new Property { name = name, value = value };
		}

		/// <summary>The property's value; zero when it has none.</summary>
		public Vector4 GetVector(string name)
		{
			int index = m_Properties.FindIndex(p => p.name == name);
			return index < 0 ? default : m_Properties[index].value;
		}
	}
}
