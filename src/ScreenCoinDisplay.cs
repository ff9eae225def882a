using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// The coin counter on the overlay canvas (prefab Screens/CoinDisplay), placed for the
	/// customisation screen or the post-game screen. It only shows coins: the wallet itself is
	/// SaveGameManager.Active.CurrentCoinAmount.
	/// </summary>
	public class ScreenCoinDisplay : MonoBehaviour
	{
		#region Public Variables
		public Text coinText;
		public Image background;
		public Vector2 customisationScreenPos;
		public Vector2 postGameScreenPos;

		/// <summary>
		/// Seconds AddCoins takes to count the text to its new value.
		/// </summary>
		public float countDuration = 1f;
		#endregion

		#region Private Variables
		private int coins;
		private int displayedCoins;
		#endregion

		#region Properties
		/// <summary>
		/// The text colour and place as built, which effects on the text start from.
		/// </summary>
		public Color OriginalColour { get; set; }
		public RectTransform CoinTextTransform { get; set; }
		public Vector2 OriginalCoinTextPos { get; set; }
		#endregion

		private void Awake()
		{
			CoinTextTransform = coinText.GetComponent<RectTransform>();
			OriginalColour = coinText.color;
			OriginalCoinTextPos = CoinTextTransform.anchoredPosition;
		}

		public void SetCoins(int coins)
		{
			this.coins = coins;
			ShowCoins(coins);
		}

		/// <summary>
		/// Counts the shown coins up (or down, for a negative amount) by coins.
		/// </summary>
		public void AddCoins(int coins)
		{
			this.coins += coins;
			// A hidden display cannot run the count, so it just shows the total.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(CountCoins(displayedCoins, this.coins));
			}
			else
			{
				ShowCoins(this.coins);
			}
		}

		private IEnumerator CountCoins(int from, int to)
		{
			for (float time = 0f; time < countDuration && to == coins; time += Time.deltaTime)
			{
				ShowCoins(Mathf.RoundToInt(Mathf.Lerp(from, to, time / countDuration)));
				yield return null;
			}

			// A later AddCoins runs its own count, which ends on the newest total.
			if (to == coins)
			{
				ShowCoins(to);
			}
		}

		private void ShowCoins(int shownCoins)
		{
			displayedCoins = shownCoins;
			coinText.text = shownCoins.ToString();
		}
	}
}
