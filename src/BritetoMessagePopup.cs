using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// One message popup: its heading and body, an OK button, and the No Thanks button of a message
	/// that offers a link (hidden otherwise). ScreenMessages slides it in and, when it is done, out to
	/// the right; a popup that has left the screen there removes itself.
	/// </summary>
	public class BritetoMessagePopup : MonoBehaviour
	{
		/// <summary>
		/// The anchor x ScreenMessages slides a finished popup out to.
		/// </summary>
		private const float SLID_OUT_ANCHOR_X = 1.5f;

		public Button ButtonOK;
		public Button ButtonURLNoThanks;
		public Text HeadingText;
		public Text BodyText;

		/// <summary>
		/// The message shown.
		/// </summary>
		public BritetoMessage BritetoMsg;

		private RectTransform rectTransform;

		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
		}

		private void Update()
		{
			if (rectTransform.anchorMin.x >= SLID_OUT_ANCHOR_X)
			{
				Destroy(gameObject);
			}
		}

		public void SetMessage(BritetoMessage message)
		{
			BritetoMsg = message;
			HeadingText.text = message.heading;
			BodyText.text = message.body;
		}
	}
}
