using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// The screen shown over everything while the store is asked for a purchase; FlipperIAPManager
	/// shows and hides it. Screens ignore Cancel while it is up.
	/// </summary>
	public class ScreenPurchaseIAP : MonoBehaviour
	{
	}
}
