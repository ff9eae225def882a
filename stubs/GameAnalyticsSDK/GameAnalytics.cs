// Stand-in of the GameAnalytics Unity SDK (namespace GameAnalyticsSDK): no service here. Every event the game
// sends is kept in Events, in order, for the life of the process, and written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		/// <summary>An event as sent: its kind ("Resource", "Business", "Progression", "Design", "Error"), its
		/// fields joined by ':' as GameAnalytics names events, and its number (amount, score or value) if any.</summary>
		public sealed record Event(string Kind, string Id, float? Value);

		public static readonly List<Event> Events = new List<Event>();

		/// <summary>Id "Source|Sink:currency:itemType:itemId", value the amount.</summary>
		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
			Record("Resource", amount, flowType.ToString(), currency, itemType, itemId);

		/// <summary>Id "currency:itemType:itemId:cartType", value the amount.</summary>
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) =>
			Record("Business", amount, currency, itemType, itemId, cartType);

		/// <summary>Id "Start|Complete|Fail:progression01[:progression02[:progression03]]", no value.</summary>
		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03) =>
			Record("Progression", null, progressionStatus.ToString(), progression01, progression02, progression03);

		/// <summary>As above, with the score as value.</summary>
		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) =>
			Record("Progression", score, progressionStatus.ToString(), progression01, progression02, progression03);

		/// <summary>Id the event name, no value.</summary>
		public static void NewDesignEvent(string eventName) => Record("Design", null, eventName);

		/// <summary>Id the event name, with its value.</summary>
		public static void NewDesignEvent(string eventName, float eventValue) => Record("Design", eventValue, eventName);

		/// <summary>Id "severity:message", no value.</summary>
		public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message) =>
			Record("Error", null, severity.ToString(), message);

		/// <summary>Keeps and logs the event; empty (null) trailing fields are left out of its id.</summary>
		private static void Record(string kind, float? value, params string[] fields)
		{
			int count = fields.Length;
			while (count > 0 && string.IsNullOrEmpty(fields[count - 1]))
				--count;
			Event e = new Event(kind, string.Join(":", fields, 0, count), value);
			Events.Add(e);
			Debug.Log("GameAnalytics " + kind + " " + e.Id + (value.HasValue ? " " + value.Value : ""));
		}
	}
}
