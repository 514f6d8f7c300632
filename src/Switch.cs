/*
 * A lever the player toggles by holding Use inside its trigger. If CheckIfCanActivate passes,
 * SwitchOn rotates the stick to -45 degrees over 0.8s, powers the circuit, and plays animation and
 * sound; when the tween ends, SwitchOnComplete sets isOn and sends commandOn to the target. If the
 * check fails, the stick only wiggles. SwitchOff mirrors this with commandOff unless oneShotMode
 * is set. isSwitching blocks new toggles while a tween runs.
 */
using UnityEngine;
using DG.Tweening;

[SelectionBase]
public class Switch : MonoBehaviour
{

	public Transform target;
	public string commandOn;
	public string commandOff;
	public bool isOn;
	public bool canActivate = true;
	public bool oneShotMode;
	public Transform circuit;
	public Transform [] bigSigns;
	public bool stopHeroAfterTurnOn;
	public bool turnMusicOn;

	Transform stick;
	static float STICK_ANGLE = 45f;
	bool isSwitching;
	Animator bigCircuitAnimator;
	AudioSource audioSource;

	void Awake ()
	{
		stick = transform.GetChild (0);
		bigCircuitAnimator = transform.GetChild(1).GetComponent<Animator>();
		bigCircuitAnimator.SetBool ("isLooping", true);
		bigCircuitAnimator.SetFloat ("speed", 0.5f);

		if (isOn) {
			// The initial pose is set directly with no tween; a switch that starts on still gets
			// SwitchOnComplete in Start, so the target receives commandOn.
			stick.eulerAngles = new Vector3 (0, 0, -STICK_ANGLE);
			bigCircuitAnimator.SetTrigger ("turnOn");
		} else {
			stick.eulerAngles = new Vector3 (0, 0, STICK_ANGLE);
		}

		audioSource = GetComponent<AudioSource> ();
	}

	void Start ()
	{
		if (isOn) {
			if (circuit) {
				circuit.GetComponent<Circuit> ().SetActive (50);
			}

			SwitchOnComplete ();
		}

	}

	void OnTriggerStay2D (Collider2D other)
	{
		// Runs every physics step while Use is held; once a toggle completes and isSwitching
		// clears, a still-held button toggles again.
		if (other.tag == "Player" && Input.GetButton ("Use")) {

			if (isOn) {
				SwitchOff ();
			} else {
				SwitchOn ();
			}
		}
	}

	public void SwitchOn ()
	{

		if (CheckIfCanActivate ()) {
			if (isSwitching) {
				return;
			}
			isSwitching = true;
			stick.DORotate (new Vector3 (0f, 0f, -STICK_ANGLE), 0.8f)
				.OnComplete (SwitchOnComplete);

			if (circuit) {
				circuit.GetComponent<Circuit> ().SetActive (50);
			}

			bigCircuitAnimator.SetTrigger ("turnOn");

			if (stopHeroAfterTurnOn) {
				HeroBehaviourScript.heroScript.StopMoving();
			}

            gameObject.SendMessage("SwitchedOn", SendMessageOptions.DontRequireReceiver);

			audioSource.Play ();
		} else {
			Sequence seq = DOTween.Sequence ();
			// Refusal feedback: the stick goes to 45 - 45/6 = 37.5 degrees and back to 45, 0.1s
			// each.
			seq.Append (stick.DORotate (new Vector3 (0f, 0f, STICK_ANGLE - STICK_ANGLE / 6), 0.1f));
			seq.Append (stick.DORotate (new Vector3 (0f, 0f, STICK_ANGLE), 0.1f));
		}
	}

	public void SwitchOff ()
	{
		if (oneShotMode) {
			return;
		}

		if (isSwitching) {
			return;
		}
		isSwitching = true;
		stick.DORotate (new Vector3 (0f, 0f, STICK_ANGLE), 0.8f)
			.OnComplete (SwitchOffComplete);

		if (circuit) {
			circuit.GetComponent<Circuit> ().SetActive (0);
		}

		bigCircuitAnimator.SetTrigger ("turnOff");

		audioSource.Play ();
	}

	void SwitchOnComplete ()
	{
		isOn = true;
		target.gameObject.SendMessage (commandOn);
		isSwitching = false;

		gameObject.SendMessage("SwitchCompleted", SendMessageOptions.DontRequireReceiver);

		if (turnMusicOn && !MusicManager.manager.audioMusic.isPlaying) {
			MusicManager.manager.audioMusic.Play ();
		}
	}

	void SwitchOffComplete ()
	{
		isOn = false;
		target.gameObject.SendMessage (commandOff);
		isSwitching = false;
	}

	bool CheckIfCanActivate() {
		// With no bigSigns the Inspector value of canActivate decides; otherwise it becomes true
		// only if every listed SignScript is on.
		if (bigSigns.Length > 0) {
			canActivate = true;
			foreach (Transform t in bigSigns) {
				canActivate = canActivate && t.GetComponent<SignScript> ().isOn;
			}
		}

		return canActivate;
	}
}
