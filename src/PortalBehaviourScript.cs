/*
 * Sends the hero to another level and brings the hero in at the arrival portal. DoTeleport ramps
 * the particles up, records the spawn portal for the next level, saves where set and fades the
 * music. After 1.5 seconds it loads the connected level or shows the end panel. DoReceive, called
 * from LevelScript.Start, places the camera and hero and ramps the particles down, then after 0.5
 * seconds restores the idle effect and frees the hero. isTeleporting blocks DoTeleport while
 * either sequence runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[SelectionBase]
public class PortalBehaviourScript : MonoBehaviour {

	public string connectedLevel;
	public int connectedPortalNumber;
	public bool isCheckPoint;
	public bool isOn;

	public Transform cameraTarget;
	public float cameraSize;
	public int saveNumber;
	public bool finalPortal;

	PortalBehaviourScript portal;

	bool canActivate;
	bool isTeleporting;

	ParticleSystem ps;
	public ParticleSystem.EmissionModule em;
	ParticleSystem.ForceOverLifetimeModule fl;

	Animator[] signs;

	Tooltip tooltipComponent;

	public AudioClip audioTeleportSend;
	public AudioClip audioTeleportReceive;
	AudioSource audioSource;


	void Awake() {
		
		portal = GetComponent<PortalBehaviourScript>();

		ps = transform.GetChild(0).GetComponent<ParticleSystem>();
		em = ps.emission;
		fl = ps.forceOverLifetime;

		signs = transform.GetChild(1).GetComponentsInChildren<Animator>();

		em.enabled = isOn;

		if (isOn) {
			foreach (Animator an in signs) {
				an.SetTrigger("turnOn");
			}
		}

		tooltipComponent = GetComponent<Tooltip>();
		audioSource = GetComponent<AudioSource>();
		
	}

	void DoTeleport() {

		if (isOn && !isTeleporting) {

			isTeleporting = true;

			foreach (Animator an in signs) {
				an.SetTrigger("turnOnLoop");
			}

			if (tooltipComponent) {
				tooltipComponent.HideTooltip();
			}

			HeroBehaviourScript.heroScript.FadeOut(1);

			AnimationCurve rc = new AnimationCurve();
			// Over the curve, emission rises from 10 to 80 and upward force from 4.17 to 300,
			// mirroring the receive curves. 10 and 4.17 are the idle values ReceiveComplete
			// restores.
			rc.AddKey(0, 10); 
			rc.AddKey(1, 80);
			AnimationCurve goy = new AnimationCurve();
			goy.AddKey(0, 4.17f); 
			goy.AddKey(1, 300);

			em.rate = new ParticleSystem.MinMaxCurve(1, rc);
			fl.y = new ParticleSystem.MinMaxCurve(1, goy);

			StartCoroutine(TeleportTimer());
			// The next level's LevelScript spawns the hero at startPortals[connectedPortalNumber].
			GameManager.startPortalNumber = connectedPortalNumber;

			if (isCheckPoint) {
				GameManager.savedPortalNumber = saveNumber;
				GameManager.savedLevelName = portal.connectedLevel;
				GameManager.gameManager.SaveGame();
			}

			// Requires a LevelScript on the root object; DoReceive makes the same lookup.
			LevelScript ls = transform.root.GetComponent<LevelScript>();

			if (ls.saveLevel) {
				// SendMessage without DontRequireReceiver expects a SaveLevel receiver on a level
				// that has saveLevel set.
				ls.gameObject.SendMessage("SaveLevel");
			}

			MusicManager.manager.audioMusic.DOFade(0, 1f);

			audioSource.PlayOneShot(audioTeleportSend);
		}
	}

	public IEnumerator TeleportTimer() {
		yield return new WaitForSeconds (1.5f);
		TeleportComplete ();
	}

	void TeleportComplete() {
		
		if (finalPortal) {
			GameManager.gameManager.ShowEndGamePanel();
		}
		else {
			GameManager.gameManager.LoadLevelAsync(connectedLevel);
		}
	}

	public void DoReceive() {

		em.enabled = true;
		// Cleared in ReceiveComplete, so the hero cannot leave through this portal during the
		// arrival.
		isTeleporting = true;

		// Any running camera tweens are stopped first so they cannot override the snapped size and
		// position.
		Camera.main.DOKill(false);
		Camera.main.orthographicSize = portal.cameraSize;

		if (portal.cameraTarget) {
			Camera.main.transform.position = portal.cameraTarget.position;
		}
		else {
			// Without a camera target, the camera centres on the portal and keeps its own z.
			Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
		}

		foreach (Animator an in signs) {
			an.SetTrigger("turnOnLoop");
		}

		AnimationCurve rc = new AnimationCurve();
		rc.AddKey(0, 80); 
		rc.AddKey(1, 10);
		AnimationCurve goy = new AnimationCurve();
		goy.AddKey(0, 300); 
		goy.AddKey(1, 4.17f);

		em.rate = new ParticleSystem.MinMaxCurve(1, rc);
		fl.y = new ParticleSystem.MinMaxCurve(1, goy);

		// The hero's lamp follows the level. One is added from the prefab if the level gives a
		// bulb; otherwise an existing lamp is destroyed and cleared.
		if (transform.root.GetComponent<LevelScript>().heroHasBulb) {
			if (!HeroBehaviourScript.heroScript.hasLamp) {
				HeroBehaviourScript.heroScript.GetLampFromPrefab();
			}
		}
		else {
			if (HeroBehaviourScript.heroScript.hasLamp && HeroBehaviourScript.heroScript.lamp) {
				Destroy(HeroBehaviourScript.heroScript.lamp.gameObject);
				HeroBehaviourScript.heroScript.hasLamp = false;
				HeroBehaviourScript.heroScript.lamp = null;
			}
		}

		HeroBehaviourScript.hero.transform.position = transform.position;
		HeroBehaviourScript.heroScript.FadeIn(0.5f);
		StartCoroutine(ReceiveTimer());

		MusicManager.manager.audioMusic.DOFade(MusicManager.manager.musicVolume, 1f);

		audioSource.PlayOneShot(audioTeleportReceive);
	}

	public IEnumerator ReceiveTimer() {
		yield return new WaitForSeconds (0.5f);
		ReceiveComplete ();
	}

	void ReceiveComplete() {
		
		HeroBehaviourScript.heroScript.canMove = true;

		em.rate = new ParticleSystem.MinMaxCurve(10);
		fl.y = new ParticleSystem.MinMaxCurve(4.17f);

		if (isOn) {
			foreach (Animator an in signs) {
				an.SetTrigger("turnOn");
			}
		}
		else {
			foreach (Animator an in signs) {
				an.SetTrigger("turnOff");
			}
		}

		isTeleporting = false;

		// An off portal still emits during an arrival and stops only once the arrival ends.
		if (!isOn) {
			em.enabled = false;
		}
	}

	public void TurnOn() {
		
		// TurnOn and TurnOff act only on a change of state, so repeated calls do not retrigger the
		// sign animators.
		if (!isOn) {
			isOn = true;
			em.enabled = true;
			foreach (Animator an in signs) {
				an.SetTrigger("turnOn");
			}
		}
	}

	public void TurnOff() {
		
		if (isOn) {
			isOn = false;
			em.enabled = false;
			foreach (Animator an in signs) {
				an.SetTrigger("turnOff");
			}
		}	
	}
}
