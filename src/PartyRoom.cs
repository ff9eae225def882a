using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Briteto
{
	/// <summary>
	/// A world's party room (prefab PartyRooms/&lt;Theme&gt;_PartyRoom), entered after a level that
	/// won a party item box or from level select. It holds the mailbox and balloons (PartyButton),
	/// one party item for each present of the world, shown once won, and the party characters.
	/// The entrance frames the room, shows ScreenPartyRoom and fades the wipe back in. A tap on an
	/// item plays it; a newly won item is revealed and starts the party: every item plays its party
	/// action and the characters dance.
	/// </summary>
	public class PartyRoom : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// A present, and so a party item, sits on every fifth level of a world.
		/// </summary>
		private const int LEVELS_PER_PARTY_ITEM = 5;
		#endregion

		#region Public Variables
		public Transform CameraLocator;
		public float CameraZoom = -700f;

		/// <summary>
		/// One per present of the world, in level order.
		/// </summary>
		public BasePartyItem[] PartyItems;
		public PartyCharacter[] PartyCharacters;

		public float NewItemRevealDelay = 0.5f;
		public float NewItemScaleDuration = 0.5f;
		#endregion

		#region Unity Methods
		private void Awake()
		{
			bool[] itemsUnlocked = SaveGameManager.Active.GetPartyItemsUnlocked(FlipperManager.Instance.CurrentLevelTheme);
			for (int i = 0; i < PartyItems.Length; i++)
			{
				PartyItems[i].gameObject.SetActive(i < itemsUnlocked.Length && itemsUnlocked[i]);
			}
		}

		private void Update()
		{
			// Taps on the room, not on the UI, play the party item under the pointer.
			if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
			{
				GameObject touched = HelperFunctions.ObjectUnderClick();
				BasePartyItem partyItem = touched ? touched.GetComponent<BasePartyItem>() : null;
				if (partyItem)
				{
					partyItem.PartyItemTouched();
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Entrance after level levelNumber won its party item box.
		/// </summary>
		public void UnlockNewItem(int levelNumber)
		{
			StartCoroutine(EntranceCoroutine(levelNumber / LEVELS_PER_PARTY_ITEM - 1));
		}

		public void PlayStandardEntrance()
		{
			StartCoroutine(EntranceCoroutine(-1));
		}
		#endregion

		#region Private Methods
		private IEnumerator EntranceCoroutine(int newItemIndex)
		{
			UI ui = UI.Instance;
			SmoothCameraFollow smoothCamera = FlipperManager.Instance.smoothCamera;
			smoothCamera.targetOffset = Vector3.zero;
			smoothCamera.targetZoom = CameraZoom;
			smoothCamera.UpdateTarget(CameraLocator, true);

			// The new item is already saved as won; it stays hidden until its reveal.
			BasePartyItem newItem = (0 <= newItemIndex && newItemIndex < PartyItems.Length) ? PartyItems[newItemIndex] : null;
			if (null != newItem)
			{
				newItem.gameObject.SetActive(false);
			}

			// Level select is still up when the room is opened from it.
			ui.TurnOffAllMenus();
			ui.ScreenPartyRoom.RoomTitle.text = HelperFunctions.Localise(FlipperManager.Instance.CurrentLevelTheme.ToString(), "party_room_");
			ui.ScreenPartyRoom.gameObject.SetActive(true);
			yield return ui.StartCoroutine(ui.FadeInAndOut(false));

			if (null != newItem)
			{
				yield return new WaitForSeconds(NewItemRevealDelay);

				Transform itemTransform = newItem.transform;
				Vector3 itemScale = itemTransform.localScale;
				itemTransform.localScale = Vector3.zero;
				newItem.gameObject.SetActive(true);
				FlipperAudioManager.Instance.PlaySound("MU_sting_positive_long");
				yield return FlipperEffectManager.ScaleTo(this, newItem.gameObject, itemScale, NewItemScaleDuration, FlipperEffectManager.TransformData.TransitionType.Exponential);

				StartParty();
			}
		}

		private void StartParty()
		{
			for (int i = 0; i < PartyItems.Length; i++)
			{
				if (PartyItems[i].gameObject.activeSelf)
				{
					PartyItems[i].PartyCompleteAction();
				}
			}

			for (int i = 0; i < PartyCharacters.Length; i++)
			{
				PartyCharacters[i].DanceTheNightAway();
			}
		}
		#endregion
	}
}
