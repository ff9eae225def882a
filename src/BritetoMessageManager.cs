using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Fetches the server's messages newer than the last one seen (PlayerPrefs "lastMsgID") and
	/// queues the game's own messages, making a popup for each; ScreenMessages shows them. The server
	/// answers one message a line: "id|heading|body".
	/// </summary>
	public class BritetoMessageManager : MonoBehaviour
	{
		#region Constants
		private const string LAST_MESSAGE_ID_KEY = "lastMsgID";
		private const char MESSAGE_FIELD_SEPARATOR = '|';
		#endregion

		#region Fields
		public static BritetoMessageManager Instance { get; private set; }

		/// <summary>
		/// The address of the message server.
		/// </summary>
		public string DatabaseURL { get; set; }

		/// <summary>
		/// The last query to the server.
		/// </summary>
		public BritetoWWW www;

		/// <summary>
		/// False while a download is making its popups.
		/// </summary>
		public bool messagesReady = true;

		/// <summary>
		/// One past the popup on screen; -1 when no batch is being shown.
		/// </summary>
		public int messageDisplayedIndex = -1;

		/// <summary>
		/// The popups to show, in order.
		/// </summary>
		public List<GameObject> MessagePopups { get; private set; }

		[SerializeField] private GameObject messagePopupPrefab;
		[SerializeField] private Transform popupParent;
		#endregion

		private void Awake()
		{
			Instance = this;
			MessagePopups = new List<GameObject>();
		}

		#region Public methods
		/// <summary>
		/// Asks the server for the messages after the last one seen and makes their popups. Yield on
		/// it, then www.queryFailed tells whether the server answered with any new message.
		/// </summary>
		public IEnumerator DownloadMessages()
		{
			messagesReady = false;
			www = new BritetoWWW();
			yield return www.Query(DatabaseURL + "?" + LAST_MESSAGE_ID_KEY + "=" + PlayerPrefs.GetInt(LAST_MESSAGE_ID_KEY, -1));

			if (!www.queryFailed)
			{
				List<BritetoMessage> messages = new List<BritetoMessage>();
				foreach (string line in www.text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] fields = line.Split(new char[] { MESSAGE_FIELD_SEPARATOR }, 3);
					BritetoMessage message = new BritetoMessage();
					message.id = int.Parse(fields[0]);
					message.heading = fields[1];
					message.body = fields[2];
					messages.Add(message);
				}
				AddBritetoMessageArray(messages.ToArray());
				// An answer with nothing new is no download to show.
				www.queryFailed = messages.Count == 0;
			}
			messagesReady = true;
		}

		/// <summary>
		/// Makes a hidden popup for each message, queued after those waiting.
		/// </summary>
		public void AddBritetoMessageArray(BritetoMessage[] messages)
		{
			foreach (BritetoMessage message in messages)
			{
				GameObject popup = Instantiate(messagePopupPrefab, popupParent, false);
				popup.GetComponent<BritetoMessagePopup>().SetMessage(message);
				popup.SetActive(false);
				MessagePopups.Add(popup);
			}
		}
		#endregion
	}
}
