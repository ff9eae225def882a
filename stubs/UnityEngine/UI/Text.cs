// Stand-in of the Unity runtime: UnityEngine.UI.Text, a label: it holds its string and font size.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private int m_FontSize = 14;

		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
	}
}
