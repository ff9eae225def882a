using System;

namespace Briteto
{
	/// <summary>
	/// The content of one message popup. Server messages carry their id (0 or more); messages made
	/// by the game itself keep the id -1, so showing them does not move the last seen server id.
	/// </summary>
	[Serializable]
	public class BritetoMessage
	{
		public int id = -1;
		public string heading = string.Empty;
		public string body = string.Empty;
	}
}
