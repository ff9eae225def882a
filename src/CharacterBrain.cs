using UnityEngine;

public class CharacterBrain : MonoBehaviour
{
	public Vector2 idleTimeMinMax = new Vector2(5.0f, 15.0f);
	
	public float wanderRadius = 6.0f;
	
	public float minimumWanderDistance = 2.0f;
	
	private Animator animator;
	private Vector3 startLocalPosition;
	private Vector3 destinationLocalPosition;
	private Transform myTransform;
	
	private float idleTimer = 0;
	private bool started = false;
	
	void Awake()
	{
		myTransform = transform;
		animator = GetComponent<Animator>();
	}
	
	void Start()
	{
		startLocalPosition = myTransform.localPosition;
		started = true;
		FindWanderPoint();
	}
	
	void Update()
	{
		// A positive timer means idling; when it runs out a new destination is chosen and walking
		// resumes.
		if(idleTimer > 0.0f)
		{
			idleTimer -= Time.deltaTime;
			if(idleTimer <= 0.0f)
			{
				FindWanderPoint();
			}
		}
		else
		{
			UpdateMovement();
		}
	}
	
	public void OnEnable ()
	{
		// The first enable comes before Start has taken the start position; Start picks the
		// first point.
		if (started)
		{
			FindWanderPoint();
		}
	}
	
	public void OnDisable ()
	{
		// Setting a parameter on an Animator that has not initialised is avoided here.
		if (animator.isInitialized)
		{
			animator.SetBool("walk", false);
		}
	}
	
	private void FindWanderPoint()
	{
		// Find a position to wander to.
		float randomX = 0;
		// Keeps picking until the point is at least minimumWanderDistance away, but only while
		// wanderRadius exceeds it; otherwise a single roll is accepted so the loop cannot spin
		// forever.
		do
		{
			randomX = UnityEngine.Random.Range(-wanderRadius, wanderRadius);
			destinationLocalPosition = startLocalPosition;
			destinationLocalPosition.x += randomX;
		}
		while(Vector3.Distance(destinationLocalPosition, myTransform.localPosition) < minimumWanderDistance && wanderRadius > minimumWanderDistance);
		
		// If the destination is behind the player...
		if(((destinationLocalPosition.x - myTransform.localPosition.x) < 0) != (myTransform.forward.x < 0))
		{
			// ...turn around.
			animator.SetTrigger("turnAround");
		}
		
		animator.SetBool("walk", true);
	}
	
	private void UpdateMovement()
	{
		// Arrival within 0.1 units ends the walk and starts an idle of random length between
		// idleTimeMinMax.x and .y.
		if(Vector3.Distance(destinationLocalPosition, myTransform.localPosition) < 0.1f)
		{
			animator.SetBool("walk", false);
			idleTimer = UnityEngine.Random.Range(idleTimeMinMax.x, idleTimeMinMax.y);
		}
	}
	
	/// <summary>
	/// Faces the destination at the character's own height, then mirrors the X scale when facing
	/// negative X so the sprite reads correctly.
	/// </summary>
	public void SetXFlip()
	{
		var posTarg = destinationLocalPosition; 
		posTarg.y = transform.localPosition.y;
		// The destination is local to the parent, and LookAt takes a world point.
		transform.LookAt(transform.parent ? transform.parent.TransformPoint(posTarg) : posTarg);
		
		if (transform.forward.x < 0)
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
	}
}
