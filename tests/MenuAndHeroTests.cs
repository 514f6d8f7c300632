/*
 * Tests the main menu, pause and options flow, saving to a file, the objects kept across scene
 * loads, and the hero's walking, climbing, grabbing, sounds and animation on the test engine. Menu
 * tests write PlayerPrefs before StartMainScene, because start-up reads the saved level and
 * volumes. They then press UI buttons by name with Click and the Cancel input with Hold. Hero
 * tests set axes and buttons, build blocks on named layers around the hero's start at x 0, and
 * move time forward with Engine.Run or Engine.Frame.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {

	/// <summary>
	/// Starts a new game with MainScene as the saved level, so NewGame needs no confirmation, then
	/// runs 0.2 s before the caller goes on.
	/// </summary>
	static void Play () {
		PlayerPrefs.SetString("savedLevelName", "MainScene");
		StartMainScene();
		Click("NewGame");
		Engine.Run(0.2f);
	}

	[Fact]
	public void StartUpShowsTheMenuAndReadsTheVolumesBack () {
		// A saved music volume of -20 reaches both the slider and the music mixer's MasterVolume.
		// With no other saved level, Continue is not interactable and NewGame is selected.
		PlayerPrefs.SetFloat("volumeMusic", -20f);
		StartMainScene();
		Assert.True(Manager.panelMainMenu.activeSelf);
		Assert.False(Manager.buttonContinue.GetComponent<Button>().interactable);
		Assert.Same(Manager.buttonNewGame, EventSystem.current.currentSelectedGameObject);
		Assert.Equal(-20f, Manager.musicSlider.value);
		Manager.mixerMusic.GetFloat("MasterVolume", out float music);
		Assert.Equal(-20f, music);
	}

	[Fact]
	public void StartUpSelectsContinueWithASavedLevel () {
		// A saved level other than MainScene makes Continue interactable and selected.
		PlayerPrefs.SetString("savedLevelName", "Rooftop1");
		StartMainScene();
		Assert.True(Manager.buttonContinue.GetComponent<Button>().interactable);
		Assert.Same(Manager.buttonContinue, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void NewGameWithoutProgressStartsAtOnceKeepingTheVolumes () {
		// Four crystals are saved but the level is MainScene. NewGame therefore starts at once,
		// hides both panels, resets the saved crystals to 0 and keeps the saved volume of -10.
		PlayerPrefs.SetInt("crystalsCollected", 4);
		PlayerPrefs.SetFloat("volumeMusic", -10f);
		StartMainScene(0.05f);
		Click("NewGame");
		Assert.False(Manager.panelMainMenu.activeSelf);
		Assert.False(Manager.panelNewGame.activeSelf);
		Engine.Run(0.12f);
		Assert.True(Hero.canMove);
		Assert.True(Manager.firstTooltip.gameObject.activeSelf);
		Assert.Equal(GameManager.GameState.GAME, GameManager.gameState);
		Assert.Equal(0, PlayerPrefs.GetInt("crystalsCollected"));
		Assert.Equal(-10f, PlayerPrefs.GetFloat("volumeMusic"));
	}

	[Fact]
	public void NewGameWithProgressAsksFirst () {
		// With progress saved, NewGame opens the confirmation panel and stays in MAIN_MENU.
		// NewGameStart then starts the game and saves MainScene as the level.
		PlayerPrefs.SetString("savedLevelName", "Rooftop1");
		StartMainScene();
		Click("NewGame");
		Assert.True(Manager.panelNewGame.activeSelf);
		Assert.Equal(GameManager.GameState.MAIN_MENU, GameManager.gameState);
		Click("NewGameStart");
		Engine.Run(0.12f);
		Assert.False(Manager.panelNewGame.activeSelf);
		Assert.Equal(GameManager.GameState.GAME, GameManager.gameState);
		Assert.Equal("MainScene", PlayerPrefs.GetString("savedLevelName"));
	}

	[Fact]
	public void ContinueFadesThenLoadsTheSavedLevel () {
		// Continue fades first: the scene is still MainScene at 1.9 s and Rooftop1 by 2.1 s.
		// Rooftop1 places the hero at x -2, free to move after 0.6 s more.
		PlayerPrefs.SetString("savedLevelName", "Rooftop1");
		StartMainScene();
		Click("Continue");
		Engine.Run(1.9f);
		Assert.Equal("MainScene", Scene);
		Engine.Run(0.2f);
		Assert.Equal("Rooftop1", Scene);
		Assert.False(Manager.panelMainMenu.activeSelf);
		Engine.Run(0.6f);
		Assert.Equal(-2f, Hero.transform.position.x, 2);
		Assert.True(Hero.canMove);
	}

	[Fact]
	public void CancelPausesAndResumesClosingTheOptionsOpenedFromPause () {
		// Cancel pauses the game with timeScale 0 and the listener paused. Options opened from
		// pause return to pause on OptionsExit, but Cancel inside them resumes the game with no
		// panel shown.
		Play();
		Hold("Cancel", 0.05f);
		Assert.True(Manager.panelPause.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.Same(Manager.panelPauseDefaultButton, EventSystem.current.currentSelectedGameObject);
		Click("OptionsEnter");
		Assert.False(Manager.panelPause.activeSelf);
		Click("OptionsExit");
		Assert.True(Manager.panelPause.activeSelf);
		Click("OptionsEnter");
		Hold("Cancel", 0.05f);
		Assert.False(Manager.panelPause.activeSelf || Manager.panelOptions.activeSelf || Manager.panelMainMenu.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Hold("Cancel", 0.05f);
		Click("ResumeGame");
		Assert.Equal(GameManager.GameState.GAME, GameManager.gameState);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void RestartLevelLoadsTheSavedLevelAgain () {
		// RestartLevel sets timeScale back to 1 at once. After the reload the hero stands at
		// Rooftop1's start, x -2, though it was moved to x 3.
		PlayerPrefs.SetString("savedLevelName", "Rooftop1");
		StartMainScene();
		Click("Continue");
		Engine.Run(2.8f);
		Hero.transform.position = new Vector3(3, 0.8f, 0);
		Hold("Cancel", 0.05f);
		Click("RestartLevel");
		Assert.Equal(1f, Time.timeScale);
		Engine.Run(2.7f);
		Assert.Equal("Rooftop1", Scene);
		Assert.Equal(-2f, Hero.transform.position.x, 2);
		Assert.Equal(GameManager.GameState.GAME, GameManager.gameState);
	}

	[Fact]
	public void OptionsSetTheVolumesAndReturnToTheMainMenu () {
		// Each slider writes its value to its mixer's MasterVolume and the sound value to
		// PlayerPrefs. Leaving Options from the main menu selects the menu's options button.
		StartMainScene();
		Click("OptionsEnter");
		Assert.True(Manager.panelOptions.activeSelf);
		Assert.False(Manager.panelMainMenu.activeSelf);
		Manager.musicSlider.value = -30f;
		Manager.soundSlider.value = -40f;
		Manager.mixerMusic.GetFloat("MasterVolume", out float music);
		Manager.mixerSound.GetFloat("MasterVolume", out float sound);
		Assert.Equal(new[] { -30f, -40f }, new[] { music, sound });
		Assert.Equal(-40f, PlayerPrefs.GetFloat("volumeSound"));
		Click("OptionsExit");
		Assert.True(Manager.panelMainMenu.activeSelf);
		Assert.Same(Manager.panelMainMenuOptionsButton, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void ExitQuits () {
		// Exit only raises the engine's quit flag.
		StartMainScene();
		Click("Exit");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void TheFinalPortalEndsTheGameAndBringsBackTheMenu () {
		// The final portal shows the end panel. EndGame then replaces the GameManager with a new
		// one whose main menu sits on MenuCanvas, with one of each lasting root. Progress resets
		// to MainScene and 0 crystals while the sound volume of -15 is kept, and Cancel on that
		// menu does not pause.
		Play();
		Manager.soundSlider.value = -15f;
		PortalBehaviourScript portal = Object.FindObjectsOfType<PortalBehaviourScript>().First(p => p.isOn);
		portal.finalPortal = true;
		Hero.transform.position = portal.transform.position;
		Hold("Use");
		Engine.Run(1.5f);
		Assert.True(Manager.panelEndGame.activeSelf);
		Assert.Equal(GameManager.GameState.END_GAME, GameManager.gameState);
		GameManager ended = Manager;
		Click("EndGame");
		Engine.Run(2.1f);
		Assert.NotSame(ended, Manager);
		Assert.Same(MenuUIBehaviour.canvas.transform, Manager.panelMainMenu.transform.parent);
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "GameManager" || t.name == "MenuCanvas"));
		Assert.True(Manager.panelMainMenu.activeSelf);
		Assert.Equal("MainScene", PlayerPrefs.GetString("savedLevelName"));
		Assert.Equal(0, PlayerPrefs.GetInt("crystalsCollected"));
		Assert.Equal(-15f, PlayerPrefs.GetFloat("volumeSound"));
		Hold("Cancel", 0.05f);
		Assert.False(Manager.panelPause.activeSelf);
		Assert.Equal(GameManager.GameState.MAIN_MENU, GameManager.gameState);
	}

	[Fact]
	public void ProgressIsSavedToTheFileAndLoadedInTheNextRun () {
		// SaveGame writes to the temp file. Fresh and a second start read it back like a new run,
		// restoring crystals and the portal and enabling Continue. The file is deleted before the
		// asserts so a failing assert still removes it.
		string file = Path.GetTempFileName();
		Engine.SetPlayerPrefsFile(file);
		StartMainScene();
		GameManager.crystalsCollected = 3;
		GameManager.savedPortalNumber = 2;
		GameManager.savedLevelName = "Rooftop1";
		Manager.SaveGame();
		Fresh();
		Engine.SetPlayerPrefsFile(file);
		StartMainScene(0.05f);
		File.Delete(file);
		Assert.Equal(3, GameManager.crystalsCollected);
		Assert.Equal(2, GameManager.savedPortalNumber);
		Assert.True(Manager.buttonContinue.GetComponent<Button>().interactable);
	}

	[Fact]
	public void AClickOnEmptySpaceKeepsTheSelection () {
		// A cleared selection comes back to NewGame within one step, and SetDefaultSelected moves
		// it from Continue back to NewGame.
		StartMainScene();
		EventSystem.current.SetSelectedGameObject(null);
		Engine.Run(0.02f);
		Assert.Same(Manager.buttonNewGame, EventSystem.current.currentSelectedGameObject);
		EventSystem.current.SetSelectedGameObject(Manager.buttonContinue);
		Object.FindObjectsOfType<MainMenuCommands>()[0].SetDefaultSelected();
		Assert.Same(Manager.buttonNewGame, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void OneOfEachLastingObjectAcrossSceneLoads () {
		// Loading MainScene twice and then Rooftop1 must leave a single instance of each object
		// that lives across loads, with exactly two lasting roots named GameManager and
		// MenuCanvas.
		StartMainScene();
		foreach (string scene in new[] { "MainScene", "MainScene", "Rooftop1" }) {
			SceneManager.LoadScene(scene);
			Engine.Run(0.1f);
		}
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "GameManager" || t.name == "MenuCanvas"));
		Assert.Single(Object.FindObjectsOfType<MenuUIBehaviour>());
		Assert.Single(Object.FindObjectsOfType<EventSystemBehaviour>());
		Assert.Single(Object.FindObjectsOfType<FPSDisplay>());
		Assert.Single(Object.FindObjectsOfType<HeroBehaviourScript>());
	}
}

public class HeroTests : GameTest {

	[Fact]
	public void HorizontalWalksAtMaxSpeedIgnoringDrift () {
		StartMainScene();
		Engine.SetAxis("Horizontal", 0.2f);
		Engine.Run(0.3f);
		Assert.Equal(0f, Hero.transform.position.x, 2);
		Engine.SetAxis("Horizontal", -1f);
		Engine.Run(0.5f);
		Assert.Equal(-3f, Hero.transform.position.x, 1);
	}

	[Fact]
	public void AWalkIntoACratePushesItAndItStopsWithTheHeroMadeBeforeOrAfterIt () {
		// Runs twice: first with the crate built before the scene start and kept through the load
		// with DontDestroyOnLoad, then built after the start. Each time the pushed crate must end
		// past x 2 and stay where it was one step after the hero stopped.
		foreach (bool before in new[] { true, false }) {
			Fresh();
			System.Func<Transform> make = () => Build(() => Block("Crate", new Vector2(1.5f, 0.5f), 1f, 1f, "Normal Objects", false, typeof(Rigidbody2D))).transform;
			Transform crate = before ? make() : null;
			if (before) {
				Object.DontDestroyOnLoad(crate);
			}
			StartMainScene();
			crate = crate ?? make();
			Engine.SetAxis("Horizontal", 1f);
			Engine.Run(0.5f);
			Engine.SetAxis("Horizontal", 0f);
			Engine.Run(0.02f);
			float stopped = crate.position.x;
			Engine.Run(1f);
			Assert.True(stopped > 2f);
			Assert.Equal(stopped, crate.position.x, 2);
		}
	}

	[Fact]
	public void InTheAirTheHeroCannotPushIntoATouchedWall () {
		StartMainScene();
		// The wall centred at 0.95 with width 1 has its left face at 0.45, touching the hero in
		// the air. Pushing right keeps the hero at x 0, while pushing left still moves it past
		// -0.5.
		Build(() => Block("Wall", new Vector2(0.95f, 4), 1f, 6f, "Platforms"));
		Hero.transform.position = new Vector3(0, 5, 0);
		Engine.Run(0.1f);
		Engine.SetAxis("Horizontal", 1f);
		Engine.Run(0.2f);
		Assert.Equal(0f, Hero.transform.position.x, 2);
		Engine.SetAxis("Horizontal", -1f);
		Engine.Run(0.2f);
		Assert.True(Hero.transform.position.x < -0.5f);
	}

	[Fact]
	public void JumpPushesUpOnlyWhenGroundedAndLetsGoOfAPull () {
		StartMainScene();
		// Grab joins the box at x 0.75. A grounded Jump gives an upward speed over 5, plays the
		// second AudioSource and frees the joint. A second Jump 0.1 s later, in the air, adds
		// nothing, so the speed keeps falling.
		Rigidbody2D box = Build(() => Block("Box", new Vector2(0.75f, 0.5f), 0.6f, 1f, "Normal Objects", false, typeof(Rigidbody2D))).GetComponent<Rigidbody2D>();
		Engine.Run(0.1f);
		Engine.SetButton("Grab", true);
		Engine.Run(0.05f);
		Assert.Same(box, Hero.pullJoint.connectedBody);
		Hold("Jump", 0.05f);
		Assert.True(Hero.rb2d.velocity.y > 5f);
		Assert.True(Hero.GetComponents<AudioSource>()[1].isPlaying);
		Assert.Null(Hero.pullJoint.connectedBody);
		Engine.Run(0.1f);
		float rising = Hero.rb2d.velocity.y;
		Hold("Jump", 0.05f);
		Assert.True(Hero.rb2d.velocity.y < rising);
	}

	/// <summary>
	/// A 1 by 6 trigger on the Ladders layer tagged Ladder, centred on position so it reaches 3
	/// units above and below.
	/// </summary>
	static GameObject Ladder (Vector2 position) {
		return Build(() => {
			GameObject ladder = Block("Ladder", position, 1f, 6f, "Ladders", true);
			ladder.tag = "Ladder";
			return ladder;
		});
	}

	[Fact]
	public void OnALadderVerticalClimbsWithoutGravityAndJumpLetsGo () {
		StartMainScene();
		// Pressing up on the ladder sets gravity to 0 and climbs at 4.8. Jump leaves the ladder
		// and sets gravity back to 1.
		Ladder(new Vector2(0, 3));
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(0.5f);
		Assert.True(Hero.onLadder);
		Assert.Equal(0f, Hero.rb2d.gravityScale);
		Assert.Equal(4.8f, Hero.rb2d.velocity.y, 2);
		Assert.True(Hero.transform.position.y > 2f);
		Engine.SetAxis("Vertical", 0f);
		Engine.Run(0.05f);
		Hold("Jump", 0.05f);
		Assert.False(Hero.onLadder);
		Assert.Equal(1f, Hero.rb2d.gravityScale);
	}

	[Fact]
	public void LeavingALadderRestoresGravityAndDownDropsThroughItsTop () {
		StartMainScene();
		GameObject ladder = Ladder(new Vector2(0, 3));
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(0.2f);
		Engine.SetAxis("Vertical", 0f);
		// Moving the ladder away from the hero ends the climb and restores gravity. On the
		// LadderTopPlatform below, holding down makes the platform ignore the hero's collider. The
		// hero falls below y 1, and by then the ignore has been lifted.
		ladder.transform.position = new Vector3(5, 3, 0);
		Engine.Run(0.05f);
		Assert.False(Hero.onLadder);
		Assert.Equal(1f, Hero.rb2d.gravityScale);
		PolygonCollider2D top = Build(() => Block("Top", new Vector2(-4, 2), 2f, 0.2f, "Platforms", false, typeof(LadderTopPlatform))).GetComponent<PolygonCollider2D>();
		Hero.transform.position = new Vector3(-4, 3, 0);
		Engine.Run(0.5f);
		Assert.True(Hero.transform.position.y > 2.5f);
		Engine.SetAxis("Vertical", -1f);
		Engine.Run(0.1f);
		Engine.SetAxis("Vertical", 0f);
		Assert.True(Physics2D.GetIgnoreCollision(top, HeroBehaviourScript.heroCollider));
		Engine.Run(0.8f);
		Assert.True(Hero.transform.position.y < 1f);
		Assert.False(Physics2D.GetIgnoreCollision(top, HeroBehaviourScript.heroCollider));
	}

	[Fact]
	public void GrabJoinsTheNearerObjectUntilReleasedOrThreeUpdatesInARowInTheAir () {
		StartMainScene();
		// The near box at 0.75 is closer than the far one at -0.85, so Grab joins the near one.
		// Releasing the button clears the joint one step later.
		Rigidbody2D near = Build(() => Block("Near", new Vector2(0.75f, 0.5f), 0.6f, 1f, "Normal Objects", false, typeof(Rigidbody2D))).GetComponent<Rigidbody2D>();
		Build(() => Block("Far", new Vector2(-0.85f, 0.5f), 0.6f, 1f, "Normal Objects", false, typeof(Rigidbody2D)));
		GameObject ground = Object.FindObjectsOfType<LevelScript>()[0].transform.Cast<Transform>().First(t => t.name == "Ground").gameObject;
		Engine.Run(0.1f);
		Hold("Grab", 0.05f);
		Assert.Same(near, Hero.pullJoint.connectedBody);
		Assert.True(Hero.pullJoint.enabled);
		Engine.Run(0.02f);
		Assert.Null(Hero.pullJoint.connectedBody);
		Engine.SetButton("Grab", true);
		// The ground goes for one frame in four, which never leaves the hero three updates in a row in the air.
		for (int frame = 1; frame < 13; frame++) {
			ground.SetActive(frame % 4 != 0);
			Engine.Frame(0.02f);
		}
		Assert.Same(near, Hero.pullJoint.connectedBody);
		// With the ground gone for good, the joint is dropped within 0.04 s.
		ground.SetActive(false);
		Engine.Run(0.04f);
		Assert.Null(Hero.pullJoint.connectedBody);
	}

	[Fact]
	public void TouchingACrystalCollectsIt () {
		StartMainScene();
		// Walking right for 0.6 s reaches the Crystal in MainScene's level, which is deactivated
		// and counted as one.
		Transform crystal = Object.FindObjectsOfType<LevelScript>()[0].transform.Cast<Transform>().First(t => t.name == "Crystal");
		Engine.SetAxis("Horizontal", 1f);
		Engine.Run(0.6f);
		Assert.False(crystal.gameObject.activeSelf);
		Assert.Equal(1, GameManager.crystalsCollected);
	}

	[Fact]
	public void UseInsideAPortalPowerBrickOrDoorSendsItsCommand () {
		StartMainScene();
		// Portal, Door and PowerBrick triggers all sit on the hero, so one Use reaches each of
		// them. The brick targets the portal's Recorder, so the portal logs CommandOn after
		// DoTeleport; Distinct drops the repeats from the 0.05 s hold. The brick's child 0 holds
		// no signs, and it turns on.
		Recorder[] targets = Build(() => new[] { "Portal", "Door" }.Select(tag => {
			GameObject target = Block(tag, Hero.transform.position, 1f, 1f, "Default", true, typeof(Recorder));
			target.tag = tag;
			return target.GetComponent<Recorder>();
		}).ToArray());
		PowerBrick brick = Build(() => {
			GameObject go = WithChildren(Block("Brick", Hero.transform.position, 1f, 1f, "Default", true), new System.Type[0]);
			go.tag = "PowerBrick";
			return go.AddComponent<PowerBrick>();
		});
		brick.target = targets[0].transform;
		brick.command = "CommandOn";
		Hold("Use", 0.05f);
		Assert.Equal(new[] { "DoTeleport", "CommandOn" }, targets[0].calls.Distinct());
		Assert.Contains("DoWalk", targets[1].calls);
		Assert.True(brick.isOn);
	}

	[Fact]
	public void FadesTweenTheHeroAndBlockInput () {
		StartMainScene();
		SVGImporter.SVGRenderer body = Hero.GetComponentsInChildren<SVGImporter.SVGRenderer>()[0];
		// FadeOut over 1 s gives alpha about 0.5 halfway and clear at the end, and walk input has
		// no effect meanwhile. FadeIn over 0.5 s brings the body back to white.
		Hero.FadeOut(1f);
		Engine.SetAxis("Horizontal", 1f);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, body.color.a, 1);
		Assert.Equal(0f, Hero.transform.position.x, 2);
		Engine.SetAxis("Horizontal", 0f);
		Engine.Run(0.55f);
		Assert.Equal(Color.clear, body.color);
		Hero.FadeIn(0.5f);
		Engine.Run(0.55f);
		Assert.Equal(Color.white, body.color);
	}

	[Fact]
	public void TheAnimatorFollowsWalkingAndBlinks () {
		StartMainScene();
		// After a short walk right, speedX is 1, walkSpeed -1.7 and breathSpeed 1. One eyesBlink
		// falls within the first 4 s and at least a second within 10 s.
		Engine.SetAxis("Horizontal", 1f);
		Engine.Run(0.2f);
		Engine.SetAxis("Horizontal", 0f);
		Animator animator = Hero.animator;
		Assert.Equal(1f, animator.GetFloat("speedX"));
		Assert.Equal(-1.7f, animator.GetFloat("walkSpeed"), 3);
		Assert.Equal(1f, animator.GetFloat("breathSpeed"), 3);
		Assert.False(animator.GetBool("turnBack"));
		Engine.Run(4f);
		Assert.Single(animator.triggers, t => t == "eyesBlink");
		Engine.Run(6f);
		Assert.True(animator.triggers.Count(t => t == "eyesBlink") >= 2);
	}

	[Fact]
	public void InTheAirStepsAreMutedAndAHardLandingSounds () {
		StartMainScene();
		// Dropped from y 6, the hero's first AudioSource is muted while it falls, and the landing
		// unmutes it and plays the second.
		Hero.transform.position = new Vector3(0, 6, 0);
		Engine.Run(0.2f);
		Assert.True(Hero.GetComponent<AudioSource>().mute);
		Assert.False(Hero.GetComponents<AudioSource>()[1].isPlaying);
		Engine.Run(1f);
		Assert.False(Hero.GetComponent<AudioSource>().mute);
		Assert.True(Hero.GetComponents<AudioSource>()[1].isPlaying);
	}

	[Fact]
	public void GroundAndWallTriggersReportOnlyTheirLayers () {
		StartMainScene();
		HeroGroundTrigger ground = Hero.groundTrigger.GetComponent<HeroGroundTrigger>();
		HeroWallTrigger wall = Hero.wallRightTrigger.GetComponent<HeroWallTrigger>();
		Assert.True(ground.isColliding);
		// The 0.3 by 0.4 block at (0.6, 1.2) reaches the right wall trigger, which reports it only
		// once it is moved to Shadow Objects. Moving the hero to (-3, 5) clears both triggers.
		GameObject block = Build(() => Block("Block", new Vector2(0.6f, 1.2f), 0.3f, 0.4f));
		Engine.Run(0.1f);
		Assert.False(wall.isColliding);
		block.layer = LayerMask.NameToLayer("Shadow Objects");
		Engine.Run(0.1f);
		Assert.True(wall.isColliding);
		Hero.transform.position = new Vector3(-3, 5, 0);
		Engine.Run(0.1f);
		Assert.False(ground.isColliding);
		Assert.False(wall.isColliding);
	}

	[Fact]
	public void GetLampFromPrefabGivesTheHeroACarriedBulb () {
		StartMainScene();
		// The lamp becomes a kinematic child of the hero's child 0, at height 1.6.
		Hero.GetLampFromPrefab();
		Assert.True(Hero.hasLamp);
		Assert.Same(Hero.transform.GetChild(0), Hero.lamp.transform.parent);
		Assert.Equal(1.6f, Hero.lamp.transform.position.y, 2);
		Assert.True(Hero.lamp.rb2d.isKinematic);
	}
}
