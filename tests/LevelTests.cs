/*
 * Runs the level scripts on the test engine: portals, level arrival, per-level save and restore,
 * doors, power bricks, switches, signs, circuits, tooltips, triggers, spikes, the lamp temple and
 * the background. Tests create extra objects inside Build so they exist as scene objects. They
 * move time forward with Engine.Run or single Engine.Frame steps, and press buttons with Hold or
 * move the hero directly. The Make helpers assemble each object with the children and fields its
 * script reads, and give each script a Recorder target so the messages it sends can be checked by
 * name. The Run lengths are chosen around the scripts' delays, so shortening one changes which
 * state an assertion sees.
 */
using System;
using System.Linq;
using SVGImporter;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {

	/// <summary>
	/// Puts a Recorder under parent, or at the root when parent is null as the trigger test passes
	/// it, so the script's target messages are logged by name.
	/// </summary>
	static Recorder Target (Transform parent) {
		return Scenes.Make("Target", parent, Vector2.zero, typeof(Recorder)).GetComponent<Recorder>();
	}

	/// <summary>
	/// Builds a 1 by 2 trigger switch. Child order matters: Stick is child 0, whose rotation the
	/// switch test reads through GetChild(0), then BigCircuit, the Recorder target and the Circuit.
	/// bigSigns starts empty; the big-sign test replaces it.
	/// </summary>
	static Switch MakeSwitch (Vector2 position) {
		GameObject go = Block("Switch", position, 1f, 2f, "Default", true, typeof(AudioSource));
		Scenes.Make("Stick", go.transform, Vector2.zero);
		Scenes.Make("BigCircuit", go.transform, Vector2.zero, typeof(Animator));
		Switch lever = go.AddComponent<Switch>();
		lever.target = Target(go.transform).transform;
		lever.commandOn = "CommandOn";
		lever.commandOff = "CommandOff";
		lever.circuit = Scenes.Make("Circuit", go.transform, Vector2.zero, typeof(Circuit), typeof(Animator)).transform;
		lever.bigSigns = new Transform[0];
		return lever;
	}

	/// <summary>
	/// Builds a brick with the tag the hero's Use looks for. It has one Animator sign per crystal
	/// it needs: three crystals against two signs leave one. The signs sit one unit apart at height
	/// 2 under a Signs root, which must stay child 0 because Signs reads GetChild(0).
	/// </summary>
	static PowerBrick MakeBrick (Vector2 position, int signs) {
		GameObject go = Block("Brick", position, 1f, 2f, "Default", true, typeof(AudioSource));
		go.tag = "PowerBrick";
		GameObject signRoot = Scenes.Make("Signs", go.transform, Vector2.zero);
		for (int i = 0; i < signs; i++) {
			Scenes.Make("Sign", signRoot.transform, new Vector2(i, 2), typeof(Animator));
		}
		PowerBrick brick = go.AddComponent<PowerBrick>();
		brick.target = Target(go.transform).transform;
		brick.command = "CommandOn";
		brick.circuit = Scenes.Make("Circuit", go.transform, Vector2.zero, typeof(Circuit), typeof(Animator)).transform;
		return brick;
	}

	/// <summary>
	/// Returns the sign animators in child order, which the tests index to tell the first sign from
	/// the second.
	/// </summary>
	static Animator[] Signs (PowerBrick brick) {
		return brick.transform.GetChild(0).GetComponentsInChildren<Animator>();
	}

	/// <summary>
	/// Takes the first lit portal in MainScene. Holding Use there writes Rooftop1 to PlayerPrefs at
	/// once. At 1.2 s the music and the hero are faded out while MainScene is still active, and
	/// Rooftop1 is active 0.3 s later.
	/// </summary>
	[Fact]
	public void UseAtAnOnPortalSavesFadesAndLoadsTheConnectedLevel () {
		StartMainScene();
		PortalBehaviourScript portal = UnityEngine.Object.FindObjectsOfType<PortalBehaviourScript>().First(p => p.isOn);
		Hero.transform.position = portal.transform.position;
		Hold("Use");
		Assert.Equal("Rooftop1", PlayerPrefs.GetString("savedLevelName"));
		Engine.Run(1.2f);
		Assert.Equal(0f, MusicManager.manager.audioMusic.volume, 2);
		Assert.Equal(Color.clear, Hero.GetComponentsInChildren<SVGRenderer>()[0].color);
		Assert.Equal("MainScene", Scene);
		Engine.Run(0.3f);
		Assert.Equal("Rooftop1", Scene);
	}

	[Fact]
	public void ArrivalPlacesTheHeroAtTheStartPortalWithOrWithoutTheLamp () {
		StartMainScene();
		// Set before the level is built, start portal 1 picks the second portal given to
		// Scenes.Level. The hero lands on B at x 5, and the camera moves there with B's size of 7.
		GameManager.startPortalNumber = 1;
		PortalBehaviourScript[] portals = Build(() => {
			PortalBehaviourScript[] made = { Scenes.Portal("A", null, new Vector2(-5, 1), "", false), Scenes.Portal("B", null, new Vector2(5, 2), "", false) };
			made[1].cameraSize = 7f;
			Scenes.Level("WithBulb", made).heroHasBulb = true;
			return made;
		});
		// One short step is enough for the arrival. The arrival portal's emitter is on at first
		// and off again after 0.6 s, until TurnOn lights it and fires turnOn on child 1's
		// animator.
		Engine.Run(0.02f);
		Assert.Equal(5f, Hero.transform.position.x, 2);
		Assert.Equal(7f, Camera.main.orthographicSize);
		Assert.Equal(5f, Camera.main.transform.position.x, 1);
		Assert.True(Hero.hasLamp);
		Assert.True(portals[1].em.enabled);
		Engine.Run(0.6f);
		Assert.False(portals[1].em.enabled);
		portals[1].TurnOn();
		Assert.True(portals[1].em.enabled);
		Assert.Equal("turnOn", portals[1].transform.GetChild(1).GetComponentsInChildren<Animator>()[0].triggers.Last());
		// Back to portal 0 for the next levels. A level without heroHasBulb leaves the hero with
		// no lamp, and the next level that sets it gives a lamp back.
		GameManager.startPortalNumber = 0;
		Build(() => Scenes.Level("WithoutBulb", Scenes.Portal("C", null, new Vector2(0, 1), "", false)));
		Engine.Run(0.05f);
		Assert.True(Hero.lamp == null);
		Build(() => Scenes.Level("WithBulbAgain", Scenes.Portal("D", null, new Vector2(0, 1), "", false)).heroHasBulb = true);
		Engine.Run(0.05f);
		Assert.True(Hero.hasLamp && Hero.lamp);
	}

	[Fact]
	public void Rooftop1SavesItsObjectsOnLeavingAndRestoresThemOnReturn () {
		// The factory builds the level twice from the same settings. The first copy is changed and
		// saved; the second, built afterwards, must come up with the saved state.
		Func<LevelRooftop1SaveLoad> build = () => Build(() => {
			LevelScript level = Scenes.Level("Rooftop1Level");
			level.saveLevel = true;
			LevelRooftop1SaveLoad save = level.gameObject.AddComponent<LevelRooftop1SaveLoad>();
			save.box1 = Scenes.Make("Box", level.transform, new Vector2(20, 5)).transform;
			save.searchlight1 = Scenes.Make("Searchlight", level.transform, Vector2.zero, typeof(Rigidbody2D)).transform;
			// Kinematic, so the physics step does not turn the searchlight and the rotation found
			// on return is the 30 set below.
			save.searchlight1.GetComponent<Rigidbody2D>().isKinematic = true;
			save.switch1 = MakeSwitch(new Vector2(25, 1)).transform;
			save.collectable1 = Scenes.Make("Crystal1", level.transform, Vector2.zero).transform;
			save.collectable2 = Scenes.Make("Crystal2", level.transform, Vector2.zero).transform;
			return save;
		});
		StartMainScene();
		LevelRooftop1SaveLoad saved = build();
		Engine.Run(0.05f);
		saved.box1.position = new Vector3(22, 3, 0);
		saved.searchlight1.GetComponent<Rigidbody2D>().rotation = 30f;
		saved.switch1.GetComponent<Switch>().SwitchOn();
		saved.collectable1.gameObject.SetActive(false);
		// The 0.9 s wait lets the switch finish turning before SaveLevel, sent by name, records
		// the changed box, searchlight, switch and crystal.
		Engine.Run(0.9f);
		saved.SendMessage("SaveLevel");
		LevelRooftop1SaveLoad loaded = build();
		Engine.Run(0.9f);
		Assert.True(new Vector2(22, 3) == (Vector2)loaded.box1.position);
		Assert.Equal(30f, loaded.searchlight1.GetComponent<Rigidbody2D>().rotation, 2);
		Assert.True(loaded.switch1.GetComponent<Switch>().isOn);
		Assert.False(loaded.collectable1.gameObject.activeSelf);
		Assert.True(loaded.collectable2.gameObject.activeSelf);
	}

	[Fact]
	public void WatertowerSavesItsObjectsOnLeavingAndRestoresThemOnReturn () {
		Func<LevelWatertowerSaveLoad> build = () => Build(() => {
			LevelScript level = Scenes.Level("WatertowerLevel");
			level.saveLevel = true;
			LevelWatertowerSaveLoad save = level.gameObject.AddComponent<LevelWatertowerSaveLoad>();
			save.box1 = Scenes.Make("Box", level.transform, new Vector2(20, 5)).transform;
			save.switch1 = MakeSwitch(new Vector2(25, 1)).transform;
			save.powerbrick1 = MakeBrick(new Vector2(30, 1), 1).transform;
			save.powerbrick2 = MakeBrick(new Vector2(35, 1), 1).transform;
			save.collectable1 = Scenes.Make("Crystal1", level.transform, Vector2.zero).transform;
			return save;
		});
		StartMainScene();
		LevelWatertowerSaveLoad saved = build();
		Engine.Run(0.05f);
		saved.box1.position = new Vector3(21, 4, 0);
		// CrystalSequenceComplete turns the first brick on without the hero or crystals. The
		// restored copy reports isOn and sends its CommandOn again, while the untouched brick and
		// the switch come back off.
		saved.powerbrick1.GetComponent<PowerBrick>().CrystalSequenceComplete();
		saved.collectable1.gameObject.SetActive(false);
		saved.SendMessage("SaveLevel");
		LevelWatertowerSaveLoad loaded = build();
		Engine.Run(0.05f);
		Assert.True(new Vector2(21, 4) == (Vector2)loaded.box1.position);
		Assert.True(loaded.powerbrick1.GetComponent<PowerBrick>().isOn);
		Assert.Contains("CommandOn", loaded.powerbrick1.GetComponentsInChildren<Recorder>()[0].calls);
		Assert.False(loaded.powerbrick2.GetComponent<PowerBrick>().isOn);
		Assert.False(loaded.switch1.GetComponent<Switch>().isOn);
		Assert.False(loaded.collectable1.gameObject.activeSelf);
	}

	[Fact]
	public void WatertowerEnteredByPortalOneStartsSolved () {
		// The order of LevelObjects is what the asserts read: 0 debris, 1 switch, 2 brick, 3 box,
		// 4 the spot the box is moved to.
		Func<LevelWatertowerHack> build = () => Build(() => {
			LevelWatertowerHack hack = Scenes.Make("Watertower", null, Vector2.zero, typeof(LevelWatertowerHack)).GetComponent<LevelWatertowerHack>();
			hack.LevelObjects = new[] { Scenes.Make("Debris", null, Vector2.zero).transform, MakeSwitch(new Vector2(25, 1)).transform,
				MakeBrick(new Vector2(30, 1), 1).transform, Scenes.Make("Box", null, new Vector2(20, 5)).transform, Scenes.Make("BoxPosition", null, new Vector2(22, 1)).transform };
			return hack;
		});
		StartMainScene();
		LevelWatertowerHack unsolved = build();
		Engine.Run(0.02f);
		// The first copy, built with start portal 0, stays unsolved. The second, built with portal
		// 1, hides the debris, turns the switch and brick on and moves the box to BoxPosition at
		// (22, 1).
		GameManager.startPortalNumber = 1;
		LevelWatertowerHack solved = build();
		Engine.Run(0.9f);
		Assert.True(unsolved.LevelObjects[0].gameObject.activeSelf);
		Assert.False(solved.LevelObjects[0].gameObject.activeSelf);
		Assert.True(solved.LevelObjects[1].GetComponent<Switch>().isOn);
		Assert.True(solved.LevelObjects[2].GetComponent<PowerBrick>().isOn);
		Assert.True(new Vector2(22, 1) == (Vector2)solved.LevelObjects[3].position);
	}

	/// <summary>
	/// Door needs an empty child 0 and child 1 with an Animator. Child 0 is the part whose y scale
	/// of 0.01 and local height of 1.4 the door test expects while the door is open.
	/// </summary>
	static Door MakeDoor (Vector2 position, bool isOpened) {
		GameObject go = WithChildren(Block("Door", position, 1f, 2f, "Default", true, typeof(AudioSource)), new Type[0], new[] { typeof(Animator) });
		go.tag = "Door";
		Door door = go.AddComponent<Door>();
		door.isOpened = isOpened;
		return door;
	}

	[Fact]
	public void AnOpenDoorWalksTheHeroToTheConnectedDoorAndDoorsOpenTogether () {
		StartMainScene();
		Door[] doors = Build(() => {
			// The first door sits on the hero so one Use goes through it, and each door names the
			// other as its connected door, which walks the hero to x 6.
			Door[] made = { MakeDoor(Hero.transform.position, true), MakeDoor(new Vector2(6, 3), false) };
			made[0].connectedDoor = made[1].transform;
			made[1].connectedDoor = made[0].transform;
			return made;
		});
		Hold("Use");
		Engine.Run(0.45f);
		Assert.Equal(6f, Hero.transform.position.x, 2);
		// With controlConnectedDoor set, closing and then opening the first door moves the second
		// as well, each step given just over a second to finish.
		doors[0].controlConnectedDoor = true;
		doors[0].DoClose();
		Engine.Run(1.05f);
		doors[0].DoOpen();
		Engine.Run(1.05f);
		Assert.All(doors, door => {
			Assert.True(door.isOpened);
			Assert.Equal(0.01f, door.transform.GetChild(0).localScale.y, 3);
			Assert.Equal(1.4f, door.transform.GetChild(0).localPosition.y, 3);
		});
	}

	[Fact]
	public void EnoughCrystalsTurnThePowerBrickOn () {
		StartMainScene();
		// Three crystals against two signs: Use spends two and leaves one, and the second sign
		// gains a child at once. The command is sent only when the 1.2 s sequence ends, by which
		// point every sign has fired turnOn and has no children.
		GameManager.crystalsCollected = 3;
		PowerBrick brick = Build(() => MakeBrick(Hero.transform.position, 2));
		Recorder target = brick.target.GetComponent<Recorder>();
		Hold("Use");
		Assert.Equal(1, GameManager.crystalsCollected);
		Assert.Equal(1, Signs(brick)[1].transform.childCount);
		Assert.Empty(target.calls);
		Engine.Run(1.2f);
		Assert.Equal(new[] { "CommandOn" }, target.calls);
		Assert.All(Signs(brick), sign => {
			Assert.Contains("turnOn", sign.triggers);
			Assert.Equal(0, sign.transform.childCount);
		});
		// A circuit speed of 0.5 is the same value that Circuit.SetActive(50) gives in the circuit
		// test.
		Assert.Equal(0.5f, brick.circuit.GetComponent<Animator>().GetFloat("speed"));
	}

	[Fact]
	public void TooFewCrystalsOnlyLightAsManyBorders () {
		StartMainScene();
		// One crystal against two signs lights only the first border, keeps the brick off and
		// spends nothing. Moving the hero away to x -3 puts that border out again.
		GameManager.crystalsCollected = 1;
		PowerBrick brick = Build(() => MakeBrick(Hero.transform.position, 2));
		Hold("Use");
		Engine.Run(1.5f);
		Assert.Equal(new[] { true, false }, Signs(brick).Select(sign => sign.GetBool("turnOnBorder")));
		Assert.False(brick.canActivate);
		Assert.False(brick.isOn);
		Assert.Equal(1, GameManager.crystalsCollected);
		Assert.Empty(brick.target.GetComponent<Recorder>().calls);
		Hero.transform.position = new Vector3(-3, 0.8f, 0);
		Engine.Run(0.1f);
		Assert.False(Signs(brick)[0].GetBool("turnOnBorder"));
	}

	[Fact]
	public void UseTurnsTheSwitchAndItsCommandArrivesWhenTheStickHasTurned () {
		StartMainScene();
		Switch lever = Build(() => MakeSwitch(Hero.transform.position));
		Recorder target = lever.target.GetComponent<Recorder>();
		Hold("Use");
		// At 0.5 s the circuit already runs at speed 0.5 but the target has no message yet. By 0.8
		// s CommandOn has arrived and the stick, child 0, stands at 315 degrees.
		Engine.Run(0.5f);
		Assert.Empty(target.calls);
		Assert.Equal(0.5f, lever.circuit.GetComponent<Animator>().GetFloat("speed"));
		Engine.Run(0.3f);
		Assert.Equal(new[] { "CommandOn" }, target.calls);
		Assert.Equal(315f, lever.transform.GetChild(0).eulerAngles.z, 1);
		// A second Use turns the switch back: CommandOff is sent, isOn clears and the circuit gets
		// turnOff.
		Hold("Use");
		Engine.Run(0.8f);
		Assert.Equal("CommandOff", target.calls.Last());
		Assert.False(lever.isOn);
		Assert.Equal("turnOff", lever.circuit.GetComponent<Animator>().triggers.Last());
	}

	[Fact]
	public void BigSignsGateTheSwitchAndOneShotKeepsItOn () {
		StartMainScene();
		// A looping music clip is set so turnMusicOn has something to play.
		MusicManager.manager.audioMusic.loop = true;
		MusicManager.manager.audioMusic.clip = Scenes.Clip("music");
		Switch lever = Build(() => {
			Switch made = MakeSwitch(new Vector2(10, 1));
			made.oneShotMode = made.turnMusicOn = true;
			made.bigSigns = new[] { 0, 1 }.Select(i => Scenes.Make("BigSign", null, Vector2.zero, typeof(Animator), typeof(SignScript)).transform).ToArray();
			return made;
		});
		Recorder target = lever.target.GetComponent<Recorder>();
		// With only the second big sign on, SwitchOn sends nothing. With both on, the command goes
		// out and music plays, and oneShotMode keeps the switch on through SwitchOff.
		lever.bigSigns[1].GetComponent<SignScript>().TurnOn();
		lever.SwitchOn();
		Engine.Run(0.9f);
		Assert.Empty(target.calls);
		lever.bigSigns[0].GetComponent<SignScript>().TurnOn();
		lever.SwitchOn();
		Engine.Run(0.9f);
		Assert.Equal(new[] { "CommandOn" }, target.calls);
		Assert.True(MusicManager.manager.audioMusic.isPlaying);
		lever.SwitchOff();
		Engine.Run(0.9f);
		Assert.True(lever.isOn);
	}

	[Fact]
	public void TheTempleRuinsSwitchFadesTheMusicThenPlaysItsOwn () {
		StartMainScene();
		AudioSource music = MusicManager.manager.audioMusic;
		Switch lever = Build(() => {
			Switch made = MakeSwitch(new Vector2(10, 1));
			made.gameObject.AddComponent<TempleRuinsPlatformSwitch>().musicPlatform = Scenes.Clip("platform");
			return made;
		});
		// About 0.4 s in, the music volume is near half on its way down. By 0.85 s it is back at
		// full and playing.
		lever.SwitchOn();
		Engine.Run(0.4f);
		Assert.Equal(0.5f, music.volume, 1);
		Engine.Run(0.45f);
		Assert.Equal(1f, music.volume);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void SignsTurnOnAndOffWithTheirCircuit () {
		SignScript sign = Build(() => {
			SignScript made = Scenes.Make("Sign", null, Vector2.zero, typeof(Animator), typeof(SignScript)).GetComponent<SignScript>();
			made.circuit = Scenes.Make("Circuit", null, Vector2.zero, typeof(Circuit), typeof(Animator)).transform;
			return made;
		});
		// TurnOn called twice leaves a single turnOnLoop on the sign and a single turnOn on the
		// circuit, so the repeat changes nothing. TurnOff then clears isOn and adds turnOff to the
		// circuit.
		sign.TurnOn();
		sign.TurnOn();
		Assert.Equal(new[] { "turnOnLoop" }, sign.GetComponent<Animator>().triggers);
		Assert.True(sign.isOn);
		sign.TurnOff();
		Assert.False(sign.isOn);
		Assert.Equal(new[] { "turnOn", "turnOff" }, sign.circuit.GetComponent<Animator>().triggers);
	}

	[Fact]
	public void ACircuitShowsItsCurrentInEveryAnimator () {
		// SetActive(50) sets every child animator's speed to 0.5. SetActive(0) sets it to 0 and
		// adds turnOff after the turnOn that the first call gave.
		Circuit circuit = Build(() => WithChildren(Scenes.Make("Circuit", null, Vector2.zero, typeof(Circuit)), new[] { typeof(Animator) }, new[] { typeof(Animator) }).GetComponent<Circuit>());
		circuit.SetActive(50);
		Assert.All(circuit.GetComponentsInChildren<Animator>(), a => Assert.Equal(0.5f, a.GetFloat("speed")));
		circuit.SetActive(0);
		Assert.All(circuit.GetComponentsInChildren<Animator>(), a => {
			Assert.Equal(0f, a.GetFloat("speed"));
			Assert.Equal(new[] { "turnOn", "turnOff" }, a.triggers);
		});
	}

	/// <summary>
	/// A 2 by 2 trigger area with a Text child whose MeshRenderer alpha, read by Shown, tells
	/// whether the tooltip is visible. oneshotOnButton starts empty; the rules test sets it to
	/// Grab.
	/// </summary>
	static Tooltip MakeTooltip (Vector2 position) {
		GameObject area = Block("TooltipArea", position, 2f, 2f, "Default", true);
		Tooltip tooltip = area.AddComponent<Tooltip>();
		tooltip.tooltip = Scenes.Make("Text", area.transform, Vector2.zero, typeof(MeshRenderer)).transform;
		tooltip.oneshotOnButton = "";
		return tooltip;
	}

	static float Shown (Tooltip tooltip) {
		return tooltip.tooltip.GetComponent<MeshRenderer>().material.color.a;
	}

	/// <summary>
	/// Moves the hero to ground height 0.8 at x and waits 0.4 s, long enough for a fade to end at
	/// alpha 0 or 1. x -3 serves as a spot outside every tooltip area.
	/// </summary>
	static void Visit (float x) {
		Hero.transform.position = new Vector3(x, 0.8f, 0);
		Engine.Run(0.4f);
	}

	[Fact]
	public void ATooltipShowsWhileThePlayerIsInside () {
		StartMainScene();
		Tooltip tooltip = Build(() => MakeTooltip(new Vector2(10, 1)));
		Engine.Run(0.1f);
		Assert.Equal(0f, Shown(tooltip));
		Visit(10);
		Assert.Equal(1f, Shown(tooltip));
		Visit(-3);
		Assert.Equal(0f, Shown(tooltip));
	}

	[Fact]
	public void TooltipChecksOneShotAndButtonRules () {
		StartMainScene();
		Switch lever = Build(() => MakeSwitch(new Vector2(20, 1)));
		Tooltip tooltip = Build(() => {
			Tooltip made = MakeTooltip(new Vector2(10, 1));
			made.checkSwitch = lever.transform;
			made.oneshotOnButton = "Grab";
			return made;
		});
		Tooltip oneShot = Build(() => {
			Tooltip made = MakeTooltip(new Vector2(14, 1));
			made.checkObjectInArea = "NormalPhysicsObject";
			made.isOneshot = true;
			return made;
		});
		// The checkSwitch tooltip stays hidden while its switch is off and shows once it is on.
		// Holding Grab hides it, and it stays hidden on later visits.
		Visit(10);
		Assert.Equal(0f, Shown(tooltip));
		lever.SwitchOn();
		Engine.Run(0.8f);
		Visit(-3);
		Visit(10);
		Assert.Equal(1f, Shown(tooltip));
		Hold("Grab", 0.4f);
		Assert.Equal(0f, Shown(tooltip));
		Visit(-3);
		Visit(10);
		Assert.Equal(0f, Shown(tooltip));
		// The one-shot tooltip with checkObjectInArea stays hidden until a NormalPhysicsObject
		// lies in its area, shows once, and is hidden for good after the hero leaves.
		Visit(14);
		Assert.Equal(0f, Shown(oneShot));
		Visit(-3);
		// The box at x 14.8 lies inside the 2-unit area centred on x 14, which spans 13 to 15.
		Build(() => Block("Box", new Vector2(14.8f, 0.3f), 0.5f, 0.5f, "Normal Objects", false, typeof(Rigidbody2D))).tag = "NormalPhysicsObject";
		Engine.Run(0.1f);
		Visit(14);
		Assert.Equal(1f, Shown(oneShot));
		Visit(-3);
		Visit(14);
		Assert.Equal(0f, Shown(oneShot));
	}

	[Fact]
	public void ATriggerSendsItsCommandOnEntry () {
		StartMainScene();
		Recorder target = Build(() => Target(null));
		Build(() => {
			Trigger trigger = Block("Trigger", new Vector2(10, 1), 1f, 2f, "Default", true, typeof(Trigger)).GetComponent<Trigger>();
			trigger.target = target.transform;
			trigger.command = "CommandOn";
			return trigger;
		});
		// The hero starts away from x 10, so the target gets nothing until Visit moves the hero
		// inside the trigger.
		Engine.Run(0.1f);
		Assert.Empty(target.calls);
		Visit(10);
		Assert.Contains("CommandOn", target.calls);
	}

	[Fact]
	public void SpikesResetTheLevelOnTheSecondStayInARow () {
		StartMainScene();
		GameObject spikes = Build(() => Block("Spikes", new Vector2(20, 0.5f), 1f, 1f, "Default", true, typeof(SpikesBehaviourScript)));
		Build(() => Block("Box", new Vector2(20, 0.5f), 0.5f, 0.5f, "Default", false, typeof(Rigidbody2D)));
		// The box overlapping the spikes gives a stay each frame. After two frames the spikes
		// object still exists; after the third it is gone (its Unity bool test is false) and the
		// state is GAME.
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.True(spikes);
		Engine.Frame(0.02f);
		Assert.False(spikes);
		Assert.Equal(GameManager.GameState.GAME, GameManager.gameState);
	}

	[Fact]
	public void TheLightBulbTempleGivesTheHeroTheLamp () {
		StartMainScene();
		LightBulbTemple temple = Build(() => {
			GameObject go = WithChildren(Block("Temple", new Vector2(1, 1), 4f, 2f, "Default", true, typeof(AudioSource)), new[] { typeof(ParticleSystem) }, new[] { typeof(ParticleSystem) });
			LightBulbTemple made = go.AddComponent<LightBulbTemple>();
			// Each public field ending in TriangleTransform gets its own Triangle child by
			// reflection, so added triangle fields need no change here.
			foreach (var field in typeof(LightBulbTemple).GetFields().Where(f => f.Name.EndsWith("TriangleTransform"))) {
				field.SetValue(made, Scenes.Make("Triangle", go.transform, Vector2.zero, typeof(MeshRenderer)).transform);
			}
			made.bulbLogoTransform = Scenes.Make("Logo", go.transform, Vector2.zero, typeof(SVGRenderer)).transform;
			made.lightBulb = Scenes.Lamp("Bulb", null, new Vector2(1, 12)).transform;
			made.lightBulb.GetComponent<Rigidbody2D>().isKinematic = true;
			made.lightBulb.gameObject.SetActive(false);
			made.cameraArea = Block("CameraArea", Vector2.zero, 30f, 30f, "Default", true).transform;
			made.cover = Scenes.Make("Cover", null, new Vector2(8, 5)).transform;
			made.portal = Scenes.Portal("TemplePortal", null, new Vector2(10, 1), "", false).transform;
			made.tooltipShift = Scenes.Make("Shift", null, Vector2.zero).transform;
			made.tooltipShift.gameObject.SetActive(false);
			return made;
		});
		// Use stops the hero at once. By 2.5 s the top triangle is fully opaque. By 22 s the bulb
		// is the hero's lamp, the portal is on, the cover is at y -5, the hero can move again and
		// the Shift tooltip is shown.
		Hold("Use");
		Assert.False(Hero.canMove);
		Engine.Run(2.5f);
		Assert.Equal(1f, temple.topTriangleTransform.GetComponent<MeshRenderer>().material.color.a);
		Engine.Run(19.5f);
		Assert.Same(temple.lightBulb.GetComponent<LampBehaviourScript>(), Hero.lamp);
		Assert.True(temple.portal.GetComponent<PortalBehaviourScript>().isOn);
		Assert.Equal(-5f, temple.cover.position.y, 2);
		Assert.True(Hero.canMove);
		Assert.True(temple.tooltipShift.gameObject.activeSelf);
	}

	[Fact]
	public void BackgroundHidesItsChildrenAndLevelsKeepTheAmbientThroughPause () {
		StartMainScene();
		// The ambient source ignores listener pause, and the music source is the second
		// AudioSource on the music manager. HideBackgroundElements deactivates every child of the
		// background.
		Assert.True(MusicManager.manager.audioAmbient.ignoreListenerPause);
		Assert.Same(MusicManager.manager.GetComponents<AudioSource>()[1], MusicManager.manager.audioMusic);
		BackgroundScript background = Build(() => WithChildren(Scenes.Make("Background", null, Vector2.zero, typeof(BackgroundScript)), new Type[0], new Type[0]).GetComponent<BackgroundScript>());
		BackgroundScript.backgroundScript.HideBackgroundElements();
		Assert.All(background.transform.Cast<Transform>(), child => Assert.False(child.gameObject.activeSelf));
	}
}
