/*
 * Opens and closes a door by tweening its first child's Y scale and local Y position over one
 * second, and can pass each open or close on to a paired door. While open, a walk fades the hero
 * out, waits half a second, moves it under the paired door and fades it back in. The isWalking
 * flag keeps a second walk from starting during that wait.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[SelectionBase]
public class Door : MonoBehaviour
{
	public Transform connectedDoor;
	public bool isOpened;
	public bool controlConnectedDoor;

	float scaleFrom = 1f;
	float scaleTo = .01f;
	/// <summary>
	/// Left at 0, so a closed door's moving part sits at local Y 0, while an open one is squashed
	/// to 0.01 scale at local Y 1.4.
	/// </summary>
	float moveFrom;
	float moveTo = 1.4f;
	Door connectedDoorComponent;

	Transform movingPart;
	Animator sign;
	bool isWalking;
	AudioSource audioSource;

	void Awake ()
	{
		movingPart = transform.GetChild (0);
		sign = transform.GetChild (1).GetComponent<Animator> ();
		// connectedDoor must be assigned here, because the paired Door is looked up during Awake.
		connectedDoorComponent = connectedDoor.GetComponent<Door>();

		if (isOpened) {
			movingPart.localScale = new Vector2 (movingPart.localScale.x, scaleTo);
			movingPart.localPosition = new Vector2 (movingPart.localPosition.x, moveTo);
			if (sign) {
				sign.SetTrigger("turnOn");
			}             
		} else {
			movingPart.localScale = new Vector2 (movingPart.localScale.x, scaleFrom);
			movingPart.localPosition = new Vector2 (movingPart.localPosition.x, moveFrom);
		}

		audioSource = GetComponent<AudioSource> ();
	}

	public void DoOpen(){
		movingPart.DOScaleY (scaleTo, 1f);
		movingPart.DOLocalMoveY (moveTo, 1f);
		if (sign) {
			sign.SetTrigger ("turnOn");
		}
		isOpened = true;

		if (controlConnectedDoor) {
			// The paired door runs its own DoOpen, which in turn follows that door's own
			// controlConnectedDoor setting.
			connectedDoorComponent.DoOpen ();
		}
	}

	public void DoClose(){
		movingPart.DOScaleY (scaleFrom, 1f);
		movingPart.DOLocalMoveY (moveFrom, 1f);
		if (sign) {
			sign.SetTrigger ("turnOff");
		}
		isOpened = false;

		if (controlConnectedDoor) {
			connectedDoorComponent.DoClose ();
		}
	}

	void DoWalk(){
		if (connectedDoor && isOpened && !isWalking) {
			isWalking = true;
			HeroBehaviourScript.hero.GetComponent<HeroBehaviourScript>().FadeOut(.5f);
			HeroBehaviourScript.heroScript.animator.SetBool ("turnBack", true);
			StartCoroutine (WalkTimer ());
			audioSource.Play ();
		}
	}

	public IEnumerator WalkTimer(){		
		yield return new WaitForSeconds (.5f);
		WalkComplete ();
	}

	void WalkComplete(){
		// The hero lands 0.7 units below the paired door's pivot.
		HeroBehaviourScript.hero.transform.position = connectedDoor.position - Vector3.up * .7f;
		HeroBehaviourScript.hero.GetComponent<HeroBehaviourScript>().FadeIn(.5f);
		isWalking = false;
	}
}
