namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// A companion that follows the fox: it keeps heading for a spot behind and above the fox, or
	/// for a destination it was sent to, and calls back on arrival. While HoldPos is set it stays put.
	/// </summary>
	public class Pet : MonoBehaviour
	{
		#region Delegates
		public delegate void CallbackOnArrival(Pet pet);
		#endregion

		#region Constants
		private const float SPEED = 4f;
		private const float FAST_SPEED = 16f;

		/// <summary>
		/// Where the pet follows, from the fox; x is mirrored to stay behind the fox.
		/// </summary>
		private static readonly Vector3 FOLLOW_OFFSET = new Vector3(-1.5f, 1.5f, -1f);
		#endregion

		#region Public Variables
		public bool moveToPosFast;
		#endregion

		#region Private Variables
		private Vector3 destination;
		private bool hasDestination = false;
		private CallbackOnArrival onArrival = null;
		#endregion

		#region Properties
		public bool HoldPos { get; set; }
		#endregion

		#region Public methods
		/// <summary>
		/// Picks the next spot to follow the fox to.
		/// </summary>
		public void GetDestination()
		{
			Transform fox = FlipperManager.Instance.PlayerCharacter.transform;
			Vector3 offset = FOLLOW_OFFSET;
			offset.x *= (fox.forward.x < 0f) ? -1f : 1f;
			destination = fox.position + offset;
			hasDestination = true;
			onArrival = null;
		}

		/// <summary>
		/// Sends the pet to a point, fast or not, calling back when it gets there; releaseHold lets a
		/// held pet move.
		/// </summary>
		public void SetDestination(Vector3 newDestination, bool fast, CallbackOnArrival callback, bool releaseHold)
		{
			destination = newDestination;
			hasDestination = true;
			moveToPosFast = fast;
			onArrival = callback;
			if (releaseHold)
			{
				HoldPos = false;
			}
		}

		/// <summary>
		/// Turns the pet to face +x (true) or -x.
		/// </summary>
		public void SetXFacing(bool facePositiveX)
		{
			transform.rotation = Quaternion.Euler(0f, facePositiveX ? 90f : 270f, 0f);
		}
		#endregion

		#region Unity callbacks
		private void Update()
		{
			if (HoldPos)
			{
				return;
			}
			if (!hasDestination)
			{
				GetDestination();
			}

			Vector3 position = transform.position;
			if (destination.x != position.x)
			{
				SetXFacing(destination.x > position.x);
			}
			transform.position = Vector3.MoveTowards(position, destination, (moveToPosFast ? FAST_SPEED : SPEED) * Time.deltaTime);

			if (transform.position == destination)
			{
				hasDestination = false;
				CallbackOnArrival callback = onArrival;
				onArrival = null;
				if (null != callback)
				{
					callback(this);
				}
			}
		}
		#endregion
	}
}
