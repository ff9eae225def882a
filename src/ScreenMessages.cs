/*
 * Shows the popups held by BritetoMessageManager one at a time: each new popup slides in from the
 * left, and the one before it slides out to the right, by animating its anchors. Messages come
 * either from an online download or from AddOfflineMessages. DisplayAllMessages waits until the
 * manager reports ready, moves the popups not yet shown off-screen, and starts a chain only if
 * none is running. Each popup's OK and no-thanks buttons call ShowNextMessage, so clicks advance
 * the chain. The manager's messageDisplayedIndex is shared state, one past the popup on screen; it
 * is set to -1 when the chain ends and the list is cleared.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{
	public class ScreenMessages : MonoBehaviour
	{
		public GameObject Background;
		private GameObject lastSelectedObj; // when using controller we keep track of the lastSelectedObj so we can return there after viewing messages

		private const string NOTIFICATION_SOUND_NAME = "MU_sting_notification";

		/// <summary>
		/// True from the first popup shown until a chain ends with no popups left.
		/// </summary>
		public bool DisplayingMessages
		{
			get;
			private set;
		}

		public void GetMessages()
		{
			BritetoMessageManager.Instance.DatabaseURL = "http://messages.example/game/index.php";
			StartCoroutine(DownloadOnlineMessages());
		}

		/// <summary>
		/// Waits for the manager's download. If the query failed, it stops without displaying
		/// anything.
		/// </summary>
		IEnumerator DownloadOnlineMessages(bool showMessagesImmediately = true)
		{
			BritetoMessageManager messageManager = BritetoMessageManager.Instance;

			yield return messageManager.DownloadMessages();

			if (messageManager.www.queryFailed == true)
			{
				yield break;
			}

			if (showMessagesImmediately)
			{
				yield return DisplayAllMessages();
			}
		}

		public void AddOfflineMessages(BritetoMessage msg)
		{
			AddOfflineMessages(msg, true);
		}

		public void AddOfflineMessages(BritetoMessage msg, bool showMessagesImmediately)
		{
			// A single message is wrapped in a one-element array so all three overloads share one
			// path.
			BritetoMessage[] msgs = new BritetoMessage[1];
			msgs[0] = msg;

			AddOfflineMessages(msgs, showMessagesImmediately);
		}

		public void AddOfflineMessages(BritetoMessage[] messages, bool showMessagesImmediately = true)
		{
			BritetoMessageManager.Instance.AddBritetoMessageArray(messages);

			if (showMessagesImmediately)
			{
				// The returned Coroutine is not awaited; display carries on by itself once
				// messages are ready.
				DisplayAllMessages();
			}
		}

		public Coroutine DisplayAllMessages()
		{
			return StartCoroutine(DisplayAllMessagesCorotuine());
		}

		IEnumerator DisplayAllMessagesCorotuine()
		{
			BritetoMessageManager messageManager = BritetoMessageManager.Instance;

			// Polls once per frame with no time limit.
			while (messageManager.messagesReady == false)
			{
				yield return null; // wait until we're ready
			}

			// Overwritten on every call, including calls made while a chain is already showing
			// popups.
			lastSelectedObj = UI.SelectedObject;

			// -1 or 0 both start at 0. Example: index 2 means popup 1 is on screen, so the loop
			// leaves popups 0 and 1 alone and parks from 2 onward.
			int startIndex = messageManager.messageDisplayedIndex <= 0 ? 0 : messageManager.messageDisplayedIndex;

			for (int i = startIndex; i < messageManager.MessagePopups.Count; i++)
			{
				GameObject msgPopup = messageManager.MessagePopups[i];
				RectTransform rect = msgPopup.GetComponent<RectTransform>();

				rect.anchoredPosition = Vector3.zero;

				// Anchors at x -0.5 put the popup's centre half a parent width to the left of the
				// parent, out of view.
				rect.anchorMin = new Vector2(-0.5f, 0.5f);
				rect.anchorMax = new Vector2(-0.5f, 0.5f);

				msgPopup.SetActive(false);
			}

			if (messageManager.MessagePopups.Count > 0)
			{
				Background.SetActive(true);
			}

			// If a popup is already showing, newly added popups are simply appended. The OK chain
			// will reach them, so a second chain is not started. With no popups there is nothing
			// to start.
			if (!DisplayingMessages && messageManager.MessagePopups.Count > 0)
			{
				FlipperAudioManager.Instance.PlaySound(NOTIFICATION_SOUND_NAME);
				ShowNextMessage();
			}
		}

		public void ShowNextMessage()
		{
			StartCoroutine(MessageSlideIn());
		}

		public IEnumerator MessageSlideIn()
		{
			float duration = 0.25f;
			BritetoMessageManager messageManager = BritetoMessageManager.Instance;

			// An index above 0 means popup index-1 is on screen; it slides from centre (0.5) out
			// to the right (1.5).
			if (messageManager.messageDisplayedIndex > 0)
			{
				GameObject oldMsgPopup = messageManager.MessagePopups[messageManager.messageDisplayedIndex - 1];
				RectTransform oldRect = oldMsgPopup.GetComponent<RectTransform>();

				TransitionManager.StartTransition((anchor) =>
				{
					oldRect.anchorMin = (Vector2)anchor;
				}, new object[] { new Vector2(0.5f, 0.5f), new Vector2(1.5f, 0.5f) }, duration, TransitionManager.TransitionSmooth);

				TransitionManager.StartTransition((anchor) =>
				{
					oldRect.anchorMax = (Vector2)anchor;
				}, new object[] { new Vector2(0.5f, 0.5f), new Vector2(1.5f, 0.5f) }, duration, TransitionManager.TransitionSmooth);

				// remove the listeners from the last message so that more dont open if it is clicked again
				oldMsgPopup.GetComponent<BritetoMessagePopup>().ButtonOK.onClick.RemoveAllListeners();
				oldMsgPopup.GetComponent<BritetoMessagePopup>().ButtonURLNoThanks.onClick.RemoveAllListeners();
			}
			// The popup just slid out was the last one.
			if (messageManager.messageDisplayedIndex >= messageManager.MessagePopups.Count)
			{
				messageManager.MessagePopups.Clear();
				// Nothing in the list is on screen now, so popups added during the wait start at 0.
				messageManager.messageDisplayedIndex = 0;

				// Waits for the slide-out to finish before the background is hidden.
				yield return new WaitForSeconds(duration);

				// Popups added during the wait are shown in this chain.
				if (messageManager.MessagePopups.Count > 0)
				{
					ShowNextMessage();
					yield break;
				}

				DisplayingMessages = false;
				Background.SetActive(false);
				messageManager.messageDisplayedIndex = -1;
				FlipperManager flipMan = FlipperManager.Instance;

				// With no saved selection, the level or world select screen is told to resume
				// controller use. In other states nothing is selected.
				if (flipMan.ControllerActive)
				{
					if (null == lastSelectedObj)
					{
						switch(flipMan.State)
						{
							case FlipperManager.GameState.LEVELSELECT:
								UI.Instance.ScreenLevelSelect.SetUsingController(true);
								break;
							case FlipperManager.GameState.WORLDSELECT:
								UI.Instance.ScreenWorldSelect.SetUsingController(true);
								break;
						}
					}
					else
					{
						UI.SelectedObject = lastSelectedObj;
					}
				}
				yield break;
			}

			// Turns the idle value -1 into 0 for the first popup of a new chain.
			if (messageManager.messageDisplayedIndex < 0)
			{
				messageManager.messageDisplayedIndex = 0;
			}

			DisplayingMessages = true;

			GameObject msgPopup = messageManager.MessagePopups[messageManager.messageDisplayedIndex];
			// Example: index 0 shows popup 0 and leaves index at 1, one past the popup on screen.
			messageManager.messageDisplayedIndex++;

			msgPopup.SetActive(true);

			RectTransform rect = msgPopup.GetComponent<RectTransform>();

			TransitionManager.StartTransition((anchor) =>
			{
				rect.anchorMin = (Vector2)anchor;
			}, new object[] { new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f) }, 0.25f, TransitionManager.TransitionSmooth);

			TransitionManager.StartTransition((anchor) =>
			{
				rect.anchorMax = (Vector2)anchor;
			}, new object[] { new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f) }, 0.25f, TransitionManager.TransitionSmooth);

			BritetoMessagePopup popup = msgPopup.GetComponent<BritetoMessagePopup>();

			// Clearing first means a popup shown a second time advances the chain only once per
			// click.
			popup.ButtonOK.onClick.RemoveAllListeners();
			popup.ButtonOK.onClick.AddListener(ShowNextMessage);

			popup.ButtonURLNoThanks.onClick.RemoveAllListeners();
			popup.ButtonURLNoThanks.onClick.AddListener(ShowNextMessage);

			// Update the Last Message Seen PlayerPref
			if (popup.BritetoMsg.id >= 0)
			{
				PlayerPrefs.SetInt("lastMsgID", popup.BritetoMsg.id);
				PlayerPrefs.Save();
			}

			if(FlipperManager.Instance.ControllerActive)
			{
				// Waits until the 0.25-second slide-in ends before giving a button focus.
				yield return new WaitForSeconds(0.25f);
				SelectAppropriateMessageButton(popup);
			}
		}

		public void SetUsingController(bool usingController)
		{
			// Acts only when switching to a controller while popups are showing.
			if(false == usingController || false == DisplayingMessages)
			{
				return;
			}

			FlipperManager.Instance.controllerInputCursor.SetControllerCursorActive(false, true);
			BritetoMessageManager messageManager = BritetoMessageManager.Instance;
			// After the last popup the list is cleared while it slides out; nothing is left to select.
			if (messageManager.messageDisplayedIndex < 1)
			{
				return;
			}
			// messageDisplayedIndex - 1 is the popup on screen.
			BritetoMessagePopup messagePopup = messageManager.MessagePopups[messageManager.messageDisplayedIndex - 1].GetComponent<BritetoMessagePopup>();
			SelectAppropriateMessageButton(messagePopup);
		}

		protected void SelectAppropriateMessageButton(BritetoMessagePopup popup)
		{
			// activeSelf checks only the OK button's own flag, not its parents; if it is off,
			// focus goes to the no-thanks button.
			if (popup.ButtonOK.gameObject.activeSelf)
			{
				popup.ButtonOK.Select();
			}
			else
			{
				popup.ButtonURLNoThanks.Select();
			}
		}
	}
}
