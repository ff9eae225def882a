using System.Collections;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// A web query: Query fetches a URL, then text holds the answer, or queryFailed is set.
	/// </summary>
	public class BritetoWWW
	{
		public bool queryFailed;

		/// <summary>
		/// The answer of the last query; empty when it failed.
		/// </summary>
		public string text = string.Empty;

		/// <summary>
		/// Fetches the URL; yield on it to wait for the answer.
		/// </summary>
		public IEnumerator Query(string url)
		{
			using (WWW request = new WWW(url))
			{
				while (!request.isDone)
				{
					yield return null;
				}

				queryFailed = !string.IsNullOrEmpty(request.error);
				if (queryFailed)
				{
					Debug.LogWarning("Query failed: " + url + ": " + request.error);
				}
				text = queryFailed ? string.Empty : request.text;
			}
		}
	}
}
