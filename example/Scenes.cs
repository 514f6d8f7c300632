/*
 * Builds the game's objects in code. Register first makes the collectable and head-bulb prefabs
 * while Engine.makingPrefabs is set, which keeps them out of every scene and never wakes them,
 * then registers the MainScene and Rooftop1 builders by name, in that order. Each builder composes
 * small factories: Make creates an object and adds components by type, Box gives a
 * PolygonCollider2D a centred rectangle, and Hero, Lamp, Portal, Level and the rest add the tags,
 * layers, children and fields their scripts read. Builders run inside Engine.Build, so components
 * wake only after the whole scene exists, and every field set here is in place for Awake.
 */
using System;
using SVGImporter;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What Unity would load from the scene files: the two scenes, built from the game's components with
/// the fields their scripts need, and the prefabs they instantiate.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Prefab roots kept after Register and handed to GameManager by MainScene.
	/// </summary>
	public static Transform collectablePrefab;
	public static Transform headBulbPrefab;

	/// <summary>
	/// Makes the prefabs and registers MainScene (build index 0) and Rooftop1.
	/// </summary>
	public static void Register () {
		// The flag must be on while the prefabs are made and off again before any scene builds, or
		// scene objects would be marked as prefabs and never wake.
		Engine.makingPrefabs = true;
		// Make already adds a PolygonCollider2D, and Box reshapes that one rather than adding
		// another, so the collectable ends with a single 0.4 by 0.4 trigger.
		collectablePrefab = Make("Collectable", null, Vector2.zero, typeof(PolygonCollider2D)).transform;
		collectablePrefab.tag = "Collectable";
		Box(collectablePrefab.gameObject, 0.4f, 0.4f, true);
		// The head bulb is a whole lamp, children and LampBehaviourScript included.
		headBulbPrefab = Lamp("HeadBulb", null, Vector2.zero).transform;
		Engine.makingPrefabs = false;
		Engine.AddScene("MainScene", MainScene);
		Engine.AddScene("Rooftop1", Rooftop1);
	}

	/// <summary>
	/// Components are added in the order given, and CameraShake relies on that order to follow
	/// SmoothCamera2D. The position is local, so with a null parent it is the world position, and z
	/// is always 0.
	/// </summary>
	public static GameObject Make (string name, Transform parent, Vector2 position, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// Sets path 0 to a rectangle centred on the object's origin: width 0.4 and height 0.6 give
	/// corners (-0.2, -0.3) to (0.2, 0.3). An existing collider is reused, so calling Box again
	/// resizes it instead of stacking colliders.
	/// </summary>
	public static PolygonCollider2D Box (GameObject go, float width, float height, bool isTrigger = false) {
		PolygonCollider2D col = go.GetComponent<PolygonCollider2D>() ?? go.AddComponent<PolygonCollider2D>();
		col.SetPath(0, new[] { new Vector2(-width / 2, -height / 2), new Vector2(width / 2, -height / 2), new Vector2(width / 2, height / 2), new Vector2(-width / 2, height / 2) });
		col.isTrigger = isTrigger;
		return col;
	}

	/// <summary>
	/// 22050 samples at 44100 Hz make a mono clip half a second long; no sample data is set.
	/// </summary>
	public static AudioClip Clip (string name) {
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}

	/// <summary>
	/// A solid box one unit tall on the Platforms layer. With its centre at y -0.5 its top is at y
	/// 0; at x 10 with width 40 it spans x -10 to 30.
	/// </summary>
	public static GameObject Ground (Transform parent, Vector2 position, float width) {
		GameObject ground = Make("Ground", parent, position, typeof(PolygonCollider2D));
		ground.layer = LayerMask.NameToLayer("Platforms");
		Box(ground, width, 1f);
		return ground;
	}

	/// <summary>
	/// The body box is 0.8 by 1.6 and solid, so a hero placed at y 0.8 stands with its feet at y 0,
	/// on top of Ground.
	/// </summary>
	public static HeroBehaviourScript Hero (Vector2 position) {
		GameObject hero = Make("Hero", null, position, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(AudioSource), typeof(HeroSound));
		hero.tag = "Player";
		Box(hero, 0.8f, 1.6f);
		// Added after the Rigidbody2D, Animator, both AudioSources and HeroSound. The fields
		// assigned below are already set when it wakes, because waking waits for the scene build
		// to end.
		HeroBehaviourScript heroScript = hero.AddComponent<HeroBehaviourScript>();
		Make("Body", hero.transform, Vector2.zero, typeof(SVGRenderer));
		// The ground trigger sits at local y -0.8, the bottom edge of the body, and is 0.6 by 0.2,
		// so it reaches 0.1 below the feet.
		heroScript.groundTrigger = Make("GroundTrigger", hero.transform, new Vector2(0, -0.8f), typeof(PolygonCollider2D), typeof(HeroGroundTrigger)).transform;
		heroScript.ladderTrigger = Make("LadderTrigger", hero.transform, Vector2.zero, typeof(PolygonCollider2D), typeof(HeroLadderTrigger)).transform;
		// The wall triggers at x ±0.45 are 0.1 wide, covering 0.4 to 0.5 from the centre, just
		// past the body's half-width of 0.4.
		heroScript.wallLeftTrigger = Make("WallLeftTrigger", hero.transform, new Vector2(-0.45f, 0.1f), typeof(PolygonCollider2D), typeof(HeroWallTrigger)).transform;
		heroScript.wallRightTrigger = Make("WallRightTrigger", hero.transform, new Vector2(0.45f, 0.1f), typeof(PolygonCollider2D), typeof(HeroWallTrigger)).transform;
		Box(heroScript.groundTrigger.gameObject, 0.6f, 0.2f, true);
		Box(heroScript.ladderTrigger.gameObject, 0.4f, 1.4f, true);
		Box(heroScript.wallLeftTrigger.gameObject, 0.1f, 1f, true);
		Box(heroScript.wallRightTrigger.gameObject, 0.1f, 1f, true);
		heroScript.audioFall = Clip("fall");
		heroScript.audioJump = Clip("jump");
		heroScript.audioLadder = Clip("ladder");
		heroScript.audioCrystal = Clip("crystal");
		return heroScript;
	}

	/// <summary>
	/// A lamp: free and carried colliders, a frame animator on child 1 and its light on child 2.
	/// </summary>
	public static GameObject Lamp (string name, Transform parent, Vector2 position) {
		GameObject lamp = Make(name, parent, position, typeof(Rigidbody2D), typeof(AudioSource));
		lamp.tag = "PlayerLamp";
		Box(lamp, 0.4f, 0.6f);
		// Adds a second PolygonCollider2D and copies the first collider's outline into it, so the
		// lamp holds two colliders of the same 0.4 by 0.6 shape.
		lamp.AddComponent<PolygonCollider2D>().SetPath(0, lamp.GetComponent<PolygonCollider2D>().points);
		lamp.AddComponent<LampBehaviourScript>().audioLampOn = Clip("lampOn");
		// Creation order sets the child indices: Rope 0, Frames 1, Light 2.
		Make("Rope", lamp.transform, Vector2.zero);
		Make("Frames", lamp.transform, Vector2.zero, typeof(SVGFrameAnimator));
		GameObject light = Make("Light", lamp.transform, Vector2.zero, typeof(MeshFilter), typeof(MeshRenderer), typeof(PolygonCollider2D));
		// A 3 by 3 trigger centred on the lamp, with its MeshRenderer disabled.
		Box(light, 3f, 3f, true);
		light.GetComponent<MeshRenderer>().enabled = false;
		light.AddComponent<LightBehaviourScript>();
		return lamp;
	}

	public static PortalBehaviourScript Portal (string name, Transform parent, Vector2 position, string connectedLevel, bool isOn) {
		GameObject portal = Make(name, parent, position, typeof(PolygonCollider2D), typeof(AudioSource));
		portal.tag = "Portal";
		// Portals are 1 by 2 triggers.
		Box(portal, 1f, 2f, true);
		Make("Particles", portal.transform, Vector2.zero, typeof(ParticleSystem));
		// The Sign's Animator sits two levels down, under an empty Signs object.
		Make("Sign", Make("Signs", portal.transform, Vector2.zero).transform, Vector2.zero, typeof(Animator));
		PortalBehaviourScript portalScript = portal.AddComponent<PortalBehaviourScript>();
		// Start portals get an empty connectedLevel and isOn false; the portals that lead on name
		// a registered scene.
		portalScript.connectedLevel = connectedLevel;
		portalScript.isOn = isOn;
		portalScript.cameraSize = 5f;
		portalScript.audioTeleportSend = Clip("send");
		portalScript.audioTeleportReceive = Clip("receive");
		return portalScript;
	}

	public static Camera MainCamera (Transform target) {
		GameObject cam = Make("Main Camera", null, Vector2.zero, typeof(Camera), typeof(SmoothCamera2D), typeof(CameraShake));
		cam.tag = "MainCamera";
		// Since Make places everything at z 0, z -10 puts the camera in front of every object.
		cam.transform.position = new Vector3(0, 0, -10);
		cam.GetComponent<SmoothCamera2D>().target = target;
		return cam.GetComponent<Camera>();
	}

	public static MusicManager Music () {
		// Each scene builder calls this, so every scene makes its own MusicManager with two
		// AudioSources.
		return Make("MusicManager", null, Vector2.zero, typeof(AudioSource), typeof(AudioSource), typeof(MusicManager)).GetComponent<MusicManager>();
	}

	/// <summary>
	/// A level's root, holding its start portals.
	/// </summary>
	public static LevelScript Level (string name, params PortalBehaviourScript[] startPortals) {
		LevelScript level = Make(name, null, Vector2.zero, typeof(LevelScript)).GetComponent<LevelScript>();
		// The start portals, made with no parent, are moved under the level root. With none given,
		// the array is empty and nothing moves.
		level.startPortals = Array.ConvertAll(startPortals, p => p.transform);
		foreach (Transform portal in level.startPortals) {
			portal.parent = level.transform;
		}
		return level;
	}

	static GameObject Panel (Transform canvas, string name, params string[] buttons) {
		GameObject panel = Make(name, canvas, Vector2.zero);
		foreach (string command in buttons) {
			// Buttons become children in argument order, so the GetChild indices in MainScene
			// follow the lists passed to Panel.
			Button button = Make(command, panel.transform, Vector2.zero, typeof(Button)).GetComponent<Button>();
			// Each button runs the MainMenuCommands method of its name.
			button.onClick.AddListener(() => canvas.SendMessage(command));
		}
		// Panels start hidden.
		panel.SetActive(false);
		return panel;
	}

	static Slider VolumeSlider (GameObject panel, string name, string command) {
		Slider slider = Make(name, panel.transform, Vector2.zero, typeof(Slider)).GetComponent<Slider>();
		// The range runs from -80 to 0.
		slider.minValue = -80f;
		slider.maxValue = 0f;
		// The listener drops the new value and sends only the method name to the panel's parent,
		// the canvas.
		slider.onValueChanged.AddListener(value => panel.transform.parent.SendMessage(command));
		return slider;
	}

	static void MainScene () {
		Music();
		HeroBehaviourScript hero = Hero(new Vector2(0, 0.8f));

		GameManager manager = Make("GameManager", null, Vector2.zero).AddComponent<GameManager>();
		GameObject canvas = Make("MenuCanvas", null, Vector2.zero, typeof(Canvas), typeof(AudioSource), typeof(MenuUIBehaviour), typeof(MainMenuCommands));
		// Each menu button sends its own name to the canvas, which reaches every component there
		// that has a method of that name.
		manager.panelMainMenu = Panel(canvas.transform, "PanelMainMenu", "Continue", "NewGame", "OptionsEnter", "Exit");
		manager.panelNewGame = Panel(canvas.transform, "PanelNewGame", "NewGameStart");
		manager.panelPause = Panel(canvas.transform, "PanelPause", "ResumeGame", "RestartLevel", "OptionsEnter", "Exit");
		manager.panelOptions = Panel(canvas.transform, "PanelOptions", "OptionsExit");
		manager.panelEndGame = Panel(canvas.transform, "PanelEndGame", "EndGame");
		// On the main menu, child 0 is Continue, 1 is NewGame and 2 is OptionsEnter; on the pause
		// panel, 0 is ResumeGame and 2 is OptionsEnter.
		manager.buttonContinue = manager.panelMainMenu.transform.GetChild(0).gameObject;
		manager.buttonNewGame = manager.panelMainMenu.transform.GetChild(1).gameObject;
		manager.panelMainMenuOptionsButton = manager.panelMainMenu.transform.GetChild(2).gameObject;
		manager.panelNewGameDefaultButton = manager.panelNewGame.transform.GetChild(0).gameObject;
		manager.panelPauseDefaultButton = manager.panelPause.transform.GetChild(0).gameObject;
		manager.panelPauseOptionsButton = manager.panelPause.transform.GetChild(2).gameObject;
		manager.panelOptionsDefaultButton = manager.panelOptions.transform.GetChild(0).gameObject;
		manager.panelEndGameDefaultButton = manager.panelEndGame.transform.GetChild(0).gameObject;
		// The sliders are added after OptionsExit, so they are children 1 and 2 of the options
		// panel and child 0 stays OptionsExit.
		manager.musicSlider = VolumeSlider(manager.panelOptions, "MusicSlider", "ChangeMusicVolume");
		manager.soundSlider = VolumeSlider(manager.panelOptions, "SoundSlider", "ChangeSoundVolume");
		manager.mixerMusic = new AudioMixer();
		manager.mixerSound = new AudioMixer();
		manager.showTooltips = true;
		manager.collectablePrefab = collectablePrefab;
		manager.headBulbPrefab = headBulbPrefab;
		canvas.GetComponent<MainMenuCommands>().defaultSelected = manager.buttonNewGame;

		// NewGame is both the EventSystem's first selection and the menu's default.
		Make("EventSystem", null, Vector2.zero, typeof(EventSystem), typeof(EventSystemBehaviour)).GetComponent<EventSystem>().firstSelectedGameObject = manager.buttonNewGame;
		Make("FPSDisplay", null, Vector2.zero, typeof(FPSDisplay));
		MainCamera(hero.transform);

		// Stands at (0, 1), by the hero's start at (0, 0.8); it is off and names no level.
		PortalBehaviourScript startPortal = Portal("StartPortal", null, new Vector2(0, 1), "", false);
		LevelScript level = Level("Level1", startPortal);
		level.gameObject.AddComponent<PolygonClipManager>();
		level.gameObject.AddComponent<CollisionManager>();
		Ground(level.transform, new Vector2(10, -0.5f), 40f);
		// A crystal placed directly in the scene, shaped like the collectable prefab: a 0.4 square
		// trigger tagged Collectable.
		GameObject crystal = Make("Crystal", level.transform, new Vector2(3, 0.5f), typeof(PolygonCollider2D));
		crystal.tag = "Collectable";
		Box(crystal, 0.4f, 0.4f, true);
		PortalBehaviourScript portal = Portal("PortalToRooftop1", level.transform, new Vector2(8, 1), "Rooftop1", true);
		// The portal to Rooftop1, at x 8, is a checkpoint.
		portal.isCheckPoint = true;
		manager.firstTooltip = Make("FirstTooltip", level.transform, new Vector2(1, 2)).transform;
	}

	/// <summary>
	/// Builds no hero: the camera follows HeroBehaviourScript.hero, so a hero made by an earlier
	/// scene must still exist when this scene loads.
	/// </summary>
	static void Rooftop1 () {
		Music();
		MainCamera(HeroBehaviourScript.hero.transform);
		PortalBehaviourScript startPortal = Portal("StartPortal", null, new Vector2(-2, 1), "", false);
		LevelScript level = Level("Rooftop1", startPortal);
		// Ground from x -5 to 15, top at y 0, under both the start portal at x -2 and the return
		// portal at x 6.
		Ground(level.transform, new Vector2(5, -0.5f), 20f);
		Portal("PortalToMainScene", level.transform, new Vector2(6, 1), "MainScene", true);
	}
}
