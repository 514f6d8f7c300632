/*
 * When the player stands in this trigger and presses Use, runs a one-time cutscene. The hero walks
 * to this object's x position. Timed coroutines and DOTween sequences then fade the triangle
 * meshes in, ramp up the particles and camera shake, and reveal and drop the lamp. Once the lamp
 * lands, the cover and portal open and control returns. Hero movement is blocked from the start of
 * the walk until FinalFase, three seconds after the lamp lands. Most timings count from DoAction;
 * the last steps chain off the completion of the lamp tween.
 */
using UnityEngine;
using DG.Tweening;

public class LightBulbTemple : MonoBehaviour
{
	public Transform topTriangleTransform;
	public Transform leftTriangleTransform;
	public Transform rightTriangleTransform;
	public Transform centerTriangleTransform;
	public Transform cornerLeftTriangleTransform;
	public Transform cornerRightTriangleTransform;
	public Transform farLeftTriangleTransform;
	public Transform farRightTriangleTransform;
	public Transform bulbLogoTransform;
	
	public Transform lightBulb;
	public Transform cameraArea;
	public Transform cover;
	public Transform portal;
	public Transform tooltipShift;
	
	public AudioClip music1;
	public AudioClip music2;
	
	public AudioClip audioLampGet;
	public AudioClip audioStoneDoor;
	
	/// <summary>
	/// Renderers are resolved in Awake from the assigned transforms, and Start fades their
	/// materials to transparent so the triangles begin hidden.
	/// </summary>
	private MeshRenderer topTriangle;
	private MeshRenderer leftTriangle;
	private MeshRenderer rightTriangle;
	private MeshRenderer centerTriangle;
	private MeshRenderer cornerLeftTriangle;
	private MeshRenderer cornerRightTriangle;
	private MeshRenderer farLeftTriangle;
	private MeshRenderer farRightTriangle;
	private SVGImporter.SVGRenderer bulbLogo;
	
	private ParticleSystem ps;
	/// <summary>
	/// Module structs taken from the particle systems; setting their properties later changes the
	/// live systems.
	/// </summary>
	private ParticleSystem.EmissionModule em;
	private ParticleSystem.ForceOverLifetimeModule fl;
	private ParticleSystem ps2;
	private ParticleSystem.EmissionModule em2;
	
	private bool isSequenceRunning;
	
	private AudioSource audioSource;
	
	
	private void Awake()
	{
		topTriangle = topTriangleTransform.GetComponent<MeshRenderer>();
		leftTriangle = leftTriangleTransform.GetComponent<MeshRenderer>();
		rightTriangle = rightTriangleTransform.GetComponent<MeshRenderer>();
		centerTriangle = centerTriangleTransform.GetComponent<MeshRenderer>();
		cornerLeftTriangle = cornerLeftTriangleTransform.GetComponent<MeshRenderer>();
		cornerRightTriangle = cornerRightTriangleTransform.GetComponent<MeshRenderer>();
		farLeftTriangle = farLeftTriangleTransform.GetComponent<MeshRenderer>();
		farRightTriangle = farRightTriangleTransform.GetComponent<MeshRenderer>();
		bulbLogo = bulbLogoTransform.GetComponent<SVGImporter.SVGRenderer>();

		ps = transform.GetChild(0).GetComponent<ParticleSystem>();
		em = ps.emission;
		fl = ps.forceOverLifetime;
		ps2 = transform.GetChild(1).GetComponent<ParticleSystem>();
		em2 = ps2.emission;
		// The second particle system stays silent until DoAction enables it, and Fase4 disables it
		// again.
		em2.enabled = false;
		
		audioSource = GetComponent<AudioSource>();
	}
	
	void Start ()
	{
		topTriangle.material.DOFade(0, 0);
		leftTriangle.material.DOFade(0, 0);
		rightTriangle.material.DOFade(0, 0);
		centerTriangle.material.DOFade(0, 0);
		cornerLeftTriangle.material.DOFade(0, 0);
		cornerRightTriangle.material.DOFade(0, 0);
		farLeftTriangle.material.DOFade(0, 0);
		farRightTriangle.material.DOFade(0, 0);
	}
	
	private void OnTriggerStay2D(Collider2D other)
	{
		// OnTriggerStay2D fires each physics step while overlapping; the flag is set before
		// starting and never cleared, so the cutscene runs at most once per instance.
		if(other.tag == "Player" && Input.GetButton("Use") && isSequenceRunning == false)
		{
			isSequenceRunning = true;
			DoHeroMove();
		}
	}
	
	private void DoHeroMove()
	{
		HeroBehaviourScript.heroScript.canMove = false;
		float distX = transform.position.x - HeroBehaviourScript.heroScript.rb2d.position.x;
		
		// Duration is the distance divided by 3, a constant 3 units per second, so a hero 6 units
		// away takes 2 seconds; completion continues with HeroMoveComplete.
		HeroBehaviourScript.heroScript.rb2d.DOMoveX(transform.position.x, Mathf.Abs(distX)/3).SetEase(Ease.Linear).OnComplete(HeroMoveComplete);
		HeroBehaviourScript.heroScript.animator.SetFloat("speedX", Mathf.Sign(distX)*3);
		HeroBehaviourScript.heroScript.animator.SetFloat("walkSpeed", -0.85f);
	}
	
	private void HeroMoveComplete()
	{
		HeroBehaviourScript.heroScript.animator.SetFloat("speedX", 0);
		HeroBehaviourScript.heroScript.animator.SetFloat("walkSpeed", 0);
		DoAction();
	}
	
	private void DoAction()
	{
		Camera.main.GetComponent<CameraShake>().ShakeCamera(0.5f, 1);
		em.rate = new ParticleSystem.MinMaxCurve(20f);
		fl.y = new ParticleSystem.MinMaxCurve(50f);
		em2.enabled = true;
		
		// PrependInterval below shifts every insert by 0.5 s, so the fades run top 0.5–1.5, center
		// 1–2, sides 1.5–2.5, corners 2–3 and far pair 2.5–3.5, and the logo brightens from 3 to
		// 5.
		Sequence actionSequence = DOTween.Sequence();
		
		actionSequence.Insert(0, topTriangle.material.DOFade(1, 1));
		
		actionSequence.Insert(0.5f, centerTriangle.material.DOFade(1, 1));
		
		actionSequence.Insert(1, leftTriangle.material.DOFade(1, 1));
		actionSequence.Insert(1, rightTriangle.material.DOFade(1, 1));
		
		actionSequence.Insert(1.5f, cornerLeftTriangle.material.DOFade(1, 1));
		actionSequence.Insert(1.5f, cornerRightTriangle.material.DOFade(1, 1));
		
		actionSequence.Insert(2, farLeftTriangle.material.DOFade(1, 1));
		actionSequence.Insert(2, farRightTriangle.material.DOFade(1, 1));
	
		actionSequence.Insert(2.5f, DOTween.To(()=> bulbLogo.color, x=> bulbLogo.color = x, Color.white, 2).SetEase(Ease.Linear));
		
		actionSequence.PrependInterval(0.5f);
		
		// These coroutines run independently of the sequence and count from this call: particles
		// rise at 1.5 and 2.5 s, shakes come at 1.5, 2.5 and 4 s, the lamp appears at 4.5 s and it
		// starts falling at 8 s.
		StartCoroutine(Fase0(1.5f));
		StartCoroutine(Fase1(2.5f));
		StartCoroutine(Fase2(4f));
		StartCoroutine(Fase3(4.5f));
		StartCoroutine(Fase4(8));
		
		MusicManager.manager.audioMusic.PlayOneShot(music1, 0.8f);
	}
	
	private System.Collections.IEnumerator Fase0(float time)
	{
		yield return new WaitForSeconds(time);
		em.rate = new ParticleSystem.MinMaxCurve(40f);
		fl.y = new ParticleSystem.MinMaxCurve(100f);
		Camera.main.GetComponent<CameraShake>().ShakeCamera(1, 1);
	}
	
	private System.Collections.IEnumerator Fase1(float time)
	{
		yield return new WaitForSeconds(time);
		em.rate = new ParticleSystem.MinMaxCurve(80f);
		fl.y = new ParticleSystem.MinMaxCurve(300f);
		
		Camera.main.GetComponent<CameraShake>().ShakeCamera(2, 1.5f);
	}
	
	private System.Collections.IEnumerator Fase2(float time)
	{
		yield return new WaitForSeconds(time);
		Camera.main.GetComponent<CameraShake>().ShakeCamera(1, 0.5f);
	}
	
	private System.Collections.IEnumerator Fase3(float time)
	{
		yield return new WaitForSeconds(time);
		// The lamp object is activated before TurnOn is called on it; emission then stops, and a
		// separate tween fades the logo to clear over 2 s.
		lightBulb.gameObject.SetActive(true);
		lightBulb.GetComponent<LampBehaviourScript>().TurnOn();
		em.rate = new ParticleSystem.MinMaxCurve(0f);
		fl.y = new ParticleSystem.MinMaxCurve(0.97f);
		em.enabled = false;
		
		DOTween.To(()=> bulbLogo.color, x=> bulbLogo.color = x, Color.clear, 2);
	}
	
	private System.Collections.IEnumerator Fase4(float time)
	{
		yield return new WaitForSeconds(time);
		// The lamp drops 11.3 units over 8 s, so LampFallComplete fires 16 s after DoAction.
		lightBulb.GetComponent<Rigidbody2D>().DOMoveY(lightBulb.position.y - 11.3f, 8).SetEase(Ease.Linear).OnComplete(LampFallComplete);
		
		// Fade-out mirrors the fade-in from the outside: far pair at 0 s, corners at 1.5, sides at
		// 3, center at 4.5 and top at 6, each over 2 s, so the last one ends as the lamp lands.
		Sequence actionSequence = DOTween.Sequence();
		
		actionSequence.Insert(6, topTriangle.material.DOFade(0, 2));
		
		actionSequence.Insert(4.5f, centerTriangle.material.DOFade(0, 2));
		
		actionSequence.Insert(3, leftTriangle.material.DOFade(0, 2));
		actionSequence.Insert(3, rightTriangle.material.DOFade(0, 2));
		
		actionSequence.Insert(1.5f, cornerLeftTriangle.material.DOFade(0, 2));
		actionSequence.Insert(1.5f, cornerRightTriangle.material.DOFade(0, 2));
		
		actionSequence.Insert(0, farLeftTriangle.material.DOFade(0, 2));
		actionSequence.Insert(0, farRightTriangle.material.DOFade(0, 2));
		em2.enabled = false;
		
		MusicManager.manager.audioMusic.PlayOneShot(music2, 0.8f);
	}
	
	private void LampFallComplete()
	{
		lightBulb.GetComponent<LampBehaviourScript>().TurnOff();
		lightBulb.GetComponent<LampBehaviourScript>().GetLamp();
		
		audioSource.PlayOneShot(audioLampGet, 0.5f);
		
		// DontRequireReceiver keeps SendMessage from logging an error when no camera component
		// handles LockXY.
		Camera.main.gameObject.SendMessage("LockXY", cameraArea, SendMessageOptions.DontRequireReceiver);
		
		cover.DOMoveY(cover.position.y - 10, 5);
		
		portal.GetComponent<PortalBehaviourScript>().TurnOn();
		// FinalFase restores hero movement and shows the tooltip 3 s after the lamp lands.
		StartCoroutine(FinalFase(3));
		Camera.main.GetComponent<CameraShake>().ShakeCamera(0.5f, 2f);
		audioSource.PlayOneShot(audioStoneDoor);
	}
	
	private System.Collections.IEnumerator FinalFase(float time)
	{
		yield return new WaitForSeconds(time);
		HeroBehaviourScript.heroScript.canMove = true;
		tooltipShift.gameObject.SetActive(true);
	}
}
