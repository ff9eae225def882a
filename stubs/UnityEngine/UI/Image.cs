// Stand-in of the Unity runtime: UnityEngine.UI.Image, which holds its sprite and fill settings.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public enum Type { Simple = 0, Filled = 3 }

		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Type m_Type = Type.Simple;
		[SerializeField] private float m_FillAmount = 1f;
		private Sprite m_OverrideSprite;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

		/// <summary>The sprite shown in place of sprite; reads as sprite while none is set.</summary>
		public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }

		public Type type { get => m_Type; set => m_Type = value; }

		/// <summary>Part of a Filled image shown, 0 to 1.</summary>
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}
}
