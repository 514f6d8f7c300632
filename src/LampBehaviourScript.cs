/*
 * Manages a lamp the hero can carry and switch on. It has two polygon colliders, and GetLamp and
 * PutLamp swap which one is solid, reparent the lamp and toggle kinematic physics. Update uses Use
 * to pick it up when touching the hero, Drop to put it down, and the TriggerRight axis to keep the
 * light on while it is held. It reads and writes HeroBehaviourScript's static hero fields, so the
 * hero's Awake must run first.
 */
using UnityEngine;
using DG.Tweening;

[SelectionBase]
public class LampBehaviourScript : MonoBehaviour {

	[HideInInspector]
	public bool isTaken;

	private bool isOn;

	private MeshRenderer lampLight;

	private SVGImporter.SVGFrameAnimator lampFrameAnimator;

	private PolygonCollider2D colTaken;

	private PolygonCollider2D colFree;

	private Transform parentScene;

	private Vector2 pushPoint;

	private Collider2D pushCollider;

	[HideInInspector]
	public Rigidbody2D rb2d;

	public AudioClip audioLampOn;
	private AudioSource audioSource;

	// Use this for initialization
	void Awake () {
		// The first PolygonCollider2D on the object is the free-lying one and the second is the
		// carried one.
		colFree = GetComponents<PolygonCollider2D>()[0];
		colTaken = GetComponents<PolygonCollider2D>()[1];
		rb2d = GetComponent<Rigidbody2D>();

		CollisionManager.normalCollidersList.Add(colFree);
		CollisionManager.normalCollidersList.Add(colTaken);

		// While the lamp is carried, its solid collider must not push against the hero.
		Physics2D.IgnoreCollision(colTaken, HeroBehaviourScript.heroCollider, true);
		colTaken.isTrigger = true;


		lampFrameAnimator = transform.GetChild(1).GetComponent<SVGImporter.SVGFrameAnimator>();
		lampLight = transform.GetChild(2).GetComponent<MeshRenderer>();

		// The scene parent is remembered so PutLamp can put the lamp back under it.
		parentScene = transform.parent;

		Physics2D.IgnoreCollision(colTaken, HeroBehaviourScript.heroCollider, true);

		audioSource = GetComponent<AudioSource>();
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		//check part taking/dropping
		if	(Input.GetButtonDown("Use") && GetComponent<PolygonCollider2D>().IsTouching(HeroBehaviourScript.heroCollider)) {
			GetLamp();
		}
		
		if (Input.GetButtonDown("Drop") && isTaken) {
			PutLamp();
		}

		if (isTaken) {
			float trigger = Input.GetAxis("TriggerRight");
			// Holding the trigger past 0.5 keeps the light on, and letting go turns it off and
			// stops the source. Play runs the source's own clip, while TurnOn plays audioLampOn
			// once on the same source.
			if (trigger > 0.5f) {
				TurnOn();
				if (!audioSource.isPlaying) {
					audioSource.Play();
				}
			} else {
				TurnOff();
				if (audioSource.isPlaying) {
					audioSource.Stop();
				}
			}
		}
	}

	public void TurnOn() {
		// The isOn guard means the switch-on sound and frame change happen once per switch, not
		// every frame.
		if (!isOn)
		{
			isOn = true;
			lampFrameAnimator.frameIndex = 1;
			lampLight.enabled = true;
			audioSource.PlayOneShot(audioLampOn, 0.5f);
		}
	}

	public void TurnOff() {
		if (isOn) {
			isOn = false;
			lampFrameAnimator.frameIndex = 0;
			lampLight.enabled = false;
		}
	}

	public void GetLamp () {
		colFree.isTrigger = true;
		colTaken.isTrigger = false;

		Physics2D.IgnoreCollision(colTaken, HeroBehaviourScript.heroCollider, true);
		
		// The lamp is attached to the hero's first child, with its rotation reset, then lifted 0.8
		// along its own up axis, scaled by its world scale.
		transform.parent = HeroBehaviourScript.hero.transform.GetChild(0);
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.position = transform.TransformPoint(Vector3.up * 0.8f);

		// Kinematic so it follows the hero instead of falling.
		rb2d.isKinematic = true;
		isTaken = true;
		HeroBehaviourScript.heroScript.hasLamp = true;
		HeroBehaviourScript.heroScript.lamp = this.GetComponent<LampBehaviourScript>();
	}

	public void PutLamp() {
		colFree.isTrigger = false;
		colTaken.isTrigger = true;

		Physics2D.IgnoreCollision(colTaken, HeroBehaviourScript.heroCollider, false);
		isOn = false;
		lampFrameAnimator.frameIndex = 0;
		lampLight.enabled = false;

		transform.parent = parentScene;

		rb2d.isKinematic = false;
		// The dropped lamp is tossed up and to the right with a force of (50, 300).
		rb2d.AddForce(new Vector2(50, 300));
		isTaken = false;
		HeroBehaviourScript.heroScript.hasLamp = false;
		HeroBehaviourScript.heroScript.lamp = null;
	}

	private void SetPushPoint() {
		// Records the current position as the point Push later returns to.
		pushPoint = transform.position;
	}

	/// <summary>
	/// The lamp glides back to pushPoint at 4 units/s; a 2 unit gap takes 0.5 s. It stays kinematic
	/// until the tween finishes, and a carried or already kinematic lamp is not moved.
	/// </summary>
	private void Push(Collider2D col) {
		pushCollider = col;

		if (!rb2d.isKinematic && !isTaken) {
			rb2d.isKinematic = true;
			
			float duration = (pushPoint - (Vector2)transform.position).magnitude / 4;
			
			transform.DOMove(pushPoint, duration, false).SetEase(Ease.Linear).OnComplete (PushTweenComplete);
		}
	}

	/// <summary>
	/// Restores collision between colFree and the collider passed to Push, and makes the lamp
	/// dynamic again unless it is being carried.
	/// </summary>
	private void PushTweenComplete() {
		if (pushCollider != null) {
			Physics2D.IgnoreCollision(colFree, pushCollider, false);
		}
		if (!isTaken) {
			rb2d.isKinematic = false;
		}
	}

	/// <summary>
	/// Kills any running tween on the transform; the lamp becomes dynamic again unless it is being
	/// carried.
	/// </summary>
	private void StopPushing() {
		if (rb2d.isKinematic) {
			transform.DOKill();
			if (!isTaken) {
				rb2d.isKinematic = false;
			}
		}
	}
}
