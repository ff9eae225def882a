namespace Briteto
{
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// On the main camera: follows targetObject at targetOffset plus a distance of targetZoom along
	/// z (targetOffset.z adds to the zoom), smoothed over smoothingTime. Keeps the background
	/// centred behind the view at BackgroundLocation and eases its scale toward BackgroundScale.
	/// </summary>
	public class SmoothCameraFollow : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// Distance within which the camera counts as arrived.
		/// </summary>
		private const float ARRIVAL_DISTANCE = 0.1f;

		private const float BACKGROUND_SCALE_SPEED = 2f;

		private const float WORLD_INTRO_ZOOM = -400f;
		private const float WORLD_INTRO_DURATION = 4f;
		private const float WORLD_INTRO_HEIGHT = 4f;
		#endregion

		#region Public Variables
		public Transform targetObject;
		public Vector3 targetOffset = Vector3.zero;
		public float targetZoom = -792f;
		public float smoothingTime = 0.25f;

		/// <summary>
		/// The background (the background manager's object); hidden in the party room.
		/// </summary>
		public GameObject Background;
		#endregion

		#region Private Variables
		private Vector3 velocity = Vector3.zero;
		private Coroutine cameraAnimation = null;
		private Transform animationTarget = null;
		#endregion

		#region Properties
		/// <summary>
		/// Scale the background eases toward.
		/// </summary>
		public Vector3 BackgroundScale { get; set; }

		/// <summary>
		/// Background position from the point of the board under the camera.
		/// </summary>
		public Vector3 BackgroundLocation { get; set; }

		private Vector3 TargetPosition
		{
			get { return targetObject.position + targetOffset + new Vector3(0f, 0f, targetZoom); }
		}
		#endregion

		#region Unity callbacks
		private void Awake()
		{
			BackgroundScale = Vector3.one;
		}

		private void LateUpdate()
		{
			if (null != targetObject)
			{
				transform.position = Vector3.SmoothDamp(transform.position, TargetPosition, ref velocity, smoothingTime);
			}

			if (null != Background)
			{
				Transform background = Background.transform;
				background.position = new Vector3(transform.position.x, transform.position.y, 0f) + BackgroundLocation;
				background.localScale = Vector3.Lerp(background.localScale, BackgroundScale, BACKGROUND_SCALE_SPEED * Time.deltaTime);
			}
		}
		#endregion

		#region Public methods
		public void UpdateTarget(Transform target, bool moveInstantly)
		{
			targetObject = target;
			if (moveInstantly)
			{
				InstantlyMoveCameraToTarget();
			}
		}

		public void InstantlyMoveCameraToTarget()
		{
			velocity = Vector3.zero;
			transform.position = TargetPosition;
		}

		/// <summary>
		/// Drops the camera's leftover motion, so a new press or pan starts from rest.
		/// </summary>
		public void ResetFollowPlayer()
		{
			velocity = Vector3.zero;
		}

		/// <summary>
		/// Waits until the camera reaches its target, at most maxWait seconds.
		/// </summary>
		public IEnumerator WaitCameraArrivesAtTarget(float maxWait)
		{
			for (float waited = 0f; waited < maxWait && null != targetObject && Vector3.Distance(transform.position, TargetPosition) > ARRIVAL_DISTANCE; waited += Time.deltaTime)
			{
				yield return null;
			}
		}

		/// <summary>
		/// A world's first-visit intro: the camera slowly closes in on the world's place on the
		/// select strip, until FinishCameraAnimation.
		/// </summary>
		public void PlayWorldIntroCutscene(FlipperLevelManager.LevelTheme theme)
		{
			FinishCameraAnimation();
			cameraAnimation = StartCoroutine(WorldIntroAnimation(theme));
		}

		public void FinishCameraAnimation()
		{
			if (null != cameraAnimation)
			{
				StopCoroutine(cameraAnimation);
				cameraAnimation = null;
			}
		}
		#endregion

		#region Private methods
		private IEnumerator WorldIntroAnimation(FlipperLevelManager.LevelTheme theme)
		{
			if (null == animationTarget)
			{
				animationTarget = new GameObject("CameraAnimationTarget").transform;
			}
			animationTarget.position = new Vector3(ScreenWorldSelect.GetWorldDisplayMidPoint((int)theme), WORLD_INTRO_HEIGHT, 0f);
			targetObject = animationTarget;
			targetOffset = Vector3.zero;

			float startZoom = targetZoom;
			for (float time = 0f; time < WORLD_INTRO_DURATION; time += Time.deltaTime)
			{
				targetZoom = Mathf.Lerp(startZoom, WORLD_INTRO_ZOOM, time / WORLD_INTRO_DURATION);
				yield return null;
			}
			targetZoom = WORLD_INTRO_ZOOM;
			cameraAnimation = null;
		}
		#endregion
	}
}
