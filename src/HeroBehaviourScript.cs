/*
 * Drives the player character: FixedUpdate turns the Horizontal and Vertical axes into Rigidbody2D
 * velocity, and Update handles climbing, jumping, grabbing nearby objects with a DistanceJoint2D,
 * wall blocking, sounds and animator parameters. The grounded and overlapsLadder flags it reads
 * come from its own collision callbacks and from public methods such as OnLadderEnter and
 * GroundTriggerEnter, while wall blocking reads HeroWallTrigger.isColliding. Awake must run before
 * anything else uses the hero, since it fills the static hero fields that the lamp and ladder-top
 * scripts read and builds the disabled pull joint. While isFading is set, both update loops do
 * nothing.
 */
using UnityEngine;
using DG.Tweening;
using SVGImporter;

[SelectionBase]
public class HeroBehaviourScript : MonoBehaviour {

	/// <summary>
	/// Axis input after the 0.3 dead zone. FixedUpdate writes these, and Update reads them from the
	/// last physics step for ladder entry and the animator.
	/// </summary>
	private float moveHorizontal;
	private float moveVertical;
	public float maxSpeed = 6f;
	public float jumpPower = 600f;
	public Transform ladderTrigger;
	public Transform groundTrigger;
	public Transform wallLeftTrigger;
	public Transform wallRightTrigger;
	public AudioClip audioFall;
	public AudioClip audioJump;
	public AudioClip audioLadder;
	public AudioClip audioCrystal;
	private AudioSource audioSource;
	private string[] canPullTags = {"NormalPhysicsObject", "ShadowPhysicsObject", "TVBox"};
	private HeroWallTrigger wallLeftTriggerComp;
	private HeroWallTrigger wallRightTriggerComp;
	private HeroGroundTrigger groundTriggerComp;

	[HideInInspector]
	public bool canMove = true;
	/// <summary>
	/// Set by the collision callbacks and the ground trigger methods. Jumping and grabbing need it,
	/// and wall blocking applies only while it is false.
	/// </summary>
	public bool grounded = true;
	private bool canMoveLeft = true;
	private bool canMoveRight = true;
	/// <summary>
	/// overlapsLadder means the ladder trigger is touching a ladder. onLadder means actually
	/// climbing with gravity off, which Update sets only once there is vertical input during an
	/// overlap.
	/// </summary>
	private bool overlapsLadder;
	public bool onLadder;
	[HideInInspector]
	public Rigidbody2D rb2d;
	/// <summary>
	/// These refer to the most recent hero whose Awake ran. LampBehaviourScript and
	/// LadderTopPlatform reach the hero through them.
	/// </summary>
	public static PolygonCollider2D heroCollider;
	public static GameObject hero;
	public static HeroBehaviourScript heroScript;

	[HideInInspector]
	public bool hasLamp;
	[HideInInspector]
	public LampBehaviourScript lamp;

	public static Transform collectable;
	/// <summary>
	/// Null means nothing is grabbed, and Update needs that before it starts a new grab.
	/// </summary>
	private Transform pullObject;

	[HideInInspector]
	public DistanceJoint2D pullJoint;

	[HideInInspector]
	public Animator animator;

	private float blinkTime;

	private bool isFading;

	private float distToGround;

	/// <summary>
	/// Sign of the filtered horizontal input: -1, 0 or 1.
	/// </summary>
	private int walkDirection;

	/// <summary>
	/// Counts consecutive Updates spent airborne while a body is attached to the pull joint.
	/// </summary>
	private int breakCounter;

	void Awake() {
		// The hero survives scene loads, so a scene that brings its own hero produces a second
		// instance, which the check below resolves.
		DontDestroyOnLoad(transform);

		// If a hero already exists, the else branch destroys the older one and this instance takes
		// over all three statics, so the newest Awake wins.
		if (hero == null) {
			hero = gameObject;
			heroCollider = GetComponent<PolygonCollider2D>();
			heroScript = GetComponent<HeroBehaviourScript>();
		}
		else {
			Destroy(hero);
			hero = gameObject;
			heroCollider = GetComponent<PolygonCollider2D>();
			heroScript = GetComponent<HeroBehaviourScript>();
		}
		
		// The joint starts disabled and Update enables it while Grab is held. With maxDistanceOnly
		// it only stops the object getting farther than the grab distance and still lets it come
		// closer. enableCollision keeps the hero and the object colliding.
		pullJoint = gameObject.AddComponent<DistanceJoint2D>();
		pullJoint.enableCollision = true;
		pullJoint.maxDistanceOnly = true;
		pullJoint.enabled = false;
		// This relies on heroCollider having just been set to this object's collider above.
		distToGround = heroCollider.bounds.extents.y;
		wallLeftTriggerComp = wallLeftTrigger.GetComponent<HeroWallTrigger>();
		wallRightTriggerComp = wallRightTrigger.GetComponent<HeroWallTrigger>();
		groundTriggerComp = groundTrigger.GetComponent<HeroGroundTrigger>();
		rb2d = GetComponent<Rigidbody2D>();
		animator = GetComponent<Animator>();

		// This takes the second AudioSource on the object, so the object needs at least two or the
		// index throws.
		audioSource = GetComponents<AudioSource>()[1];
	}

	// Use this for initialization
	void Start () {

	}

	void FixedUpdate() {
		if (isFading)
			return;
		// Nothing is applied to a kinematic body; its velocity is left as it is.
		if (!rb2d.isKinematic) {
			
			if (canMove) {
				moveHorizontal = Input.GetAxis("Horizontal");
				moveVertical = Input.GetAxis("Vertical");
			}
			else {
				// The zeroed inputs still go through the code below, so a frozen hero gets zero
				// horizontal velocity, and a climber stops completely.
				moveHorizontal = 0.0f;
				moveVertical = 0.0f;
			}

			// This is a dead zone with no rescaling. A drift of 0.2 becomes 0, and 0.35 passes
			// unchanged.
			if (Mathf.Abs(moveHorizontal) < 0.3f) {
				moveHorizontal = 0;
			}
			if (Mathf.Abs(moveVertical) < 0.3f) {
				moveVertical = 0;
			}
			
			if (moveHorizontal > 0) {
				walkDirection = 1;
			} else if (moveHorizontal < 0) {
				walkDirection = -1;
			}

			if (moveHorizontal == 0) {
				walkDirection = 0;
			}

			if (!onLadder) {
				// Horizontal velocity is written only when not pushing into a blocked side.
				// Pressing left against a wall in mid-air keeps the previous x velocity, so
				// gravity still controls the fall.
				if ((canMoveLeft && walkDirection < 0) || (canMoveRight && walkDirection > 0) ||
					(walkDirection == 0)) {
					rb2d.velocity = new Vector2(moveHorizontal * maxSpeed, rb2d.velocity.y);
				}
			}
			else {
				// On a ladder gravity is off and both axes run at 80% speed. With maxSpeed 6, that
				// is 4.8 units/s.
				rb2d.velocity = new Vector2(moveHorizontal * maxSpeed * 0.8f, moveVertical * maxSpeed * 0.8f);
			}

			// When the hero is on the ladder but standing on ground, this overrides the line above
			// so walking off the ladder uses full horizontal speed.
			if (onLadder && grounded) {
				rb2d.velocity = new Vector2(moveHorizontal * maxSpeed, moveVertical * maxSpeed * 0.8f);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (isFading) {
			return;
		}
		// Climbing starts once vertical input is above 0.1; because of the 0.3 dead zone, the real
		// threshold is 0.3. Standing on ground with no vertical input leaves the ladder and
		// restores gravity.
		if (overlapsLadder) {
			if (Mathf.Abs(moveVertical) > 0.1f) {
				rb2d.gravityScale = 0;
				onLadder = true;
			} else if (grounded) {
				rb2d.gravityScale = 1;
				onLadder = false;
			}
		}
		if (canMove) {
			// A jump while climbing drops the hero off the ladder first. If the hero is also
			// grounded, the next check jumps in the same frame.
			if (Input.GetButtonDown("Jump") && onLadder && !rb2d.isKinematic) {
				onLadder = false;
				rb2d.gravityScale = 1;
			}
			//check jump, also test grounded
			if (Input.GetButtonDown("Jump") && grounded && !rb2d.isKinematic) {
				// The jump force is added in a single call. The jump also releases any grabbed
				// object.
				rb2d.AddForce(new Vector2(0, jumpPower));
				audioSource.PlayOneShot (audioJump, 0.4f);
				BreakPullJoint();
			}
		}
		
		//check actions
		//check get pull joint
		if (Input.GetButtonDown("Grab") && grounded && pullObject == null) {
			RaycastHit2D rh = Physics2D.Raycast(transform.position, -Vector2.right, 0.6f, LayerMask.GetMask(new string[] {"Normal Objects"}));
			RaycastHit2D rh2 = Physics2D.Raycast(transform.position, Vector2.right, 0.6f, LayerMask.GetMask(new string[] {"Normal Objects"}));

			if (rh && rh2) {
				if (rh.distance < rh2.distance) {
					SetPullJointFromRaycast(rh);
				} else {
					SetPullJointFromRaycast(rh2);
				}
			} else if(rh) {
				SetPullJointFromRaycast(rh);
			} else if(rh2) {
				SetPullJointFromRaycast(rh2);
			}
		}
		
		//check to turn off the pull joint
		if (pullJoint.connectedBody != null) {
			if (Input.GetButton("Grab")) {
				pullJoint.enabled = true;
			}
			else {
				BreakPullJoint();
			}
			// Airborne, the grab survives only until the third Update in a row spent off the ground.
			if (!grounded) {
				breakCounter++;
				if (breakCounter == 3) {
					BreakPullJoint();
					breakCounter = 0;
				}
			}
			else {
				breakCounter = 0;
			}
		}

		//check left and right collisions for MovementHero
		if (!grounded && wallLeftTriggerComp.isColliding) {
			canMoveLeft = false;
		}
		else {
			canMoveLeft = true;
		}
		if (!grounded && wallRightTriggerComp.isColliding) {
			canMoveRight = false;
		}
		else {
			canMoveRight = true;
		}
		
		if (onLadder) {
			// The ladder sound is skipped while the source is already playing, so the clips do not
			// pile up.
			if (rb2d.velocity.magnitude > 0.3f && !audioSource.isPlaying) {
				audioSource.PlayOneShot(audioLadder, 0.9f);
			}
		}

		//update animator
		float animSpeed = rb2d.velocity.x / maxSpeed;
		animSpeed = Mathf.Sign(animSpeed) * Mathf.Max(0.3f, Mathf.Abs(animSpeed));
		if (canMove) {
			animator.SetFloat ("speedX", moveHorizontal);
			// The walk animation speed is scaled by -1.7, so an animSpeed of -1 plays at 1.7.
			animator.SetFloat ("walkSpeed", -1.7f * animSpeed);
		}
		// Breathing never runs slower than 0.5, even when standing still.
		float breathSpeed = Mathf.Max(0.5f, Mathf.Abs(animSpeed));
		animator.SetFloat ("breathSpeed", breathSpeed);
		animator.SetBool ("turnBack", onLadder);

		DoEyesBlink();
	}

	/// <summary>
	/// The joint distance is set to the current centre-to-centre distance, so the grab holds the
	/// object where it is rather than pulling it in. The joint is enabled later, in Update.
	/// </summary>
	private void SetPullJointFromRaycast(RaycastHit2D rh) {
		pullObject = rh.transform;
		pullJoint.connectedBody = pullObject.GetComponent<Rigidbody2D>();
		Vector2 distance = transform.position - pullObject.position;
		pullJoint.distance = distance.magnitude;
	}

	/// <summary>
	/// Clearing all three is what lets the next Grab press make a new connection.
	/// </summary>
	private void BreakPullJoint() {
		pullJoint.enabled = false;
		pullJoint.connectedBody = null;
		pullObject = null;
	}

	/// <summary>
	/// The animator values are reset here because Update stops writing them while canMove is false.
	/// </summary>
	public void StopMoving() {
		canMove = false;
		animator.SetFloat("speedX", 0);
		animator.SetFloat("walkSpeed", 0);
	}

	/// <summary>
	/// This only marks the overlap; Update decides when climbing begins.
	/// </summary>
	public void OnLadderEnter() {
		overlapsLadder = true;
	}

	/// <summary>
	/// Leaving the ladder area ends climbing immediately and restores gravity.
	/// </summary>
	public void OnLadderExit() {
		overlapsLadder = false;
		onLadder = false;
		rb2d.gravityScale = 1;
	}

	/// <summary>
	/// Deactivating the crystal stops it from being counted twice.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Collectable") {
			other.gameObject.SetActive(false);
			GameManager.crystalsCollected++;
			Debug.Log("Crystals: " + GameManager.crystalsCollected);
			audioSource.PlayOneShot (audioCrystal, 0.8f);
		}
	}

	/// <summary>
	/// This runs every physics step while Use is held, so the target can receive DoTeleport, TurnOn
	/// or DoWalk several times.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		if (other.tag == "Portal" && Input.GetButton("Use")) {
			other.gameObject.SendMessage("DoTeleport");
		}

		if (other.tag == "PowerBrick" && Input.GetButton("Use")) {
			other.GetComponent<PowerBrick>().TurnOn();
		}

		if	(other.tag == "Door" && Input.GetButton("Use")) {
			other.gameObject.SendMessage("DoWalk");
		}
	}

	/// <summary>
	/// Contacts made while climbing are ignored. A landing sound plays when the relative y velocity
	/// is below -5 and the source is free.
	/// </summary>
	void OnCollisionEnter2D(Collision2D hit) {
		if (onLadder) return;
		grounded = groundTriggerComp.isColliding;
		if (hit.relativeVelocity.y < -5){
			if(!audioSource.isPlaying) {
				audioSource.PlayOneShot (audioFall, 0.9f);
			}
		}
	}

	void OnCollisionStay2D(Collision2D hit) {
		grounded = groundTriggerComp.isColliding;
	}

	/// <summary>
	/// Leaving any collision clears grounded, even a side wall. OnCollisionStay2D or the ground
	/// trigger methods set it again.
	/// </summary>
	void OnCollisionExit2D(Collision2D hit) {
		grounded = false;
	}

	public void GroundTriggerEnter() {
		grounded = true;
	}

	/// <summary>
	/// This does not set grounded while climbing.
	/// </summary>
	public void GroundTriggerStay() {
		if (!onLadder && !grounded) {
			grounded = true;
		}
	}

	public void GroundTriggerExit() {
		grounded = false;
	}

	/// <summary>
	/// Instantiate runs the clone's Awake first, so its colliders are ready when GetLamp attaches
	/// the lamp to the hero.
	/// </summary>
	public void GetLampFromPrefab() {
		Transform lampClone = Transform.Instantiate(GameManager.gameManager.headBulbPrefab);
		LampBehaviourScript lampScript = lampClone.GetComponent<LampBehaviourScript>();
		lampScript.GetLamp();
	}

	/// <summary>
	/// Countdown timer. blinkTime starts at 0, so the first Update blinks at once, and after each
	/// blink the next one comes 5 to 10 seconds later.
	/// </summary>
	private void DoEyesBlink() {
		if (blinkTime <= 0) {
			animator.SetTrigger("eyesBlink");
			blinkTime = Random.Range(5f, 10f);
		}
		blinkTime -= Time.deltaTime;
	}

	/// <summary>
	/// Fades out over 0.5 s, then back in over 0.5 s.
	/// </summary>
	private void FadeOutIn() {
    	if (isFading) {
			return;
		}
		// While isFading is true, Update and FixedUpdate return early, freezing the hero, and any
		// further fade call is ignored until OnComplete clears the flag.
		isFading = true;
		var svgList = this.gameObject.GetComponentsInChildren<SVGRenderer>();
		Sequence sequence = DOTween.Sequence();
		
		for (int i = 0; i < svgList.Length; i++) {
			SVGRenderer svgR = svgList[i];
			// svgR is declared inside the loop, so each tween's lambdas capture their own
			// renderer.
			sequence.Insert(0, DOTween.To(() => svgR.color, x => svgR.color = x, Color.clear, 0.5f).SetEase(Ease.Linear));
		}
		
		for (int i = 0; i < svgList.Length; i++) {
			SVGRenderer svgR = svgList[i];
			// The fade-in targets white, not whatever colour the renderer had before.
			sequence.Insert(0.5f, DOTween.To(() => svgR.color, x => svgR.color = x, Color.white, 0.5f).SetEase(Ease.Linear));
		}
		
		sequence.OnComplete (FadeOutInComplete);
	}

	private void FadeOutInComplete() {
		isFading = false;
	}

	/// <summary>
	/// Every child SVGRenderer goes to transparent over t seconds. The hero stays invisible
	/// afterwards, but control returns when the sequence completes.
	/// </summary>
	public void FadeOut(float t) {
		if (isFading) {
			return;
		}
		isFading = true;
		var svgList = this.gameObject.GetComponentsInChildren<SVGRenderer>();
		Sequence sequence = DOTween.Sequence();
		
		for (int i = 0; i < svgList.Length; i++) {
			SVGRenderer svgR = svgList[i];
			sequence.Insert(0, DOTween.To(() => svgR.color, x => svgR.color = x, Color.clear, t).SetEase(Ease.Linear));
		}

		sequence.OnComplete (FadeOutInComplete);
	}

	/// <summary>
	/// Every child SVGRenderer goes back to white over t seconds, and the hero is frozen until that
	/// finishes.
	/// </summary>
	public void FadeIn(float t) {
		if (isFading) {
			return;
		}
		isFading = true;
		var svgList = this.gameObject.GetComponentsInChildren<SVGRenderer>();
		Sequence sequence = DOTween.Sequence();
		
		for (int i = 0; i < svgList.Length; i++) {
			SVGRenderer svgR = svgList[i];
			sequence.Insert(0, DOTween.To(() => svgR.color, x => svgR.color = x, Color.white, t).SetEase(Ease.Linear));
		}
		
		sequence.OnComplete (FadeOutInComplete);
	}
}
