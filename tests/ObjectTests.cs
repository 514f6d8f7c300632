/*
 * Exercises the game's interactive objects: the carried lamp, lampposts, the TV box, the bullet
 * machine, searchlights, path movers, moving platforms, ladders, box sounds and the lamp rope.
 * Each test builds objects inside Build with the GameTest helpers Block, WithChildren and Scenes,
 * sometimes after StartMainScene. It then advances simulated time with Engine.Run and asserts on
 * transforms, physics state and component flags. MovingPath and At serve the path tests: the first
 * makes a kinematic mover, the second checks where it stands.
 */
using System;
using System.Linq;
using SVGImporter;
using UnityEngine;
using Xunit;

public class ObjectTests : GameTest {

	[Fact]
	public void TheHeroPicksUpLightsAndDropsTheLamp () {
		StartMainScene();
		LampBehaviourScript lamp = Build(() => Scenes.Lamp("Lamp", null, new Vector2(0.6f, 0.3f))).GetComponent<LampBehaviourScript>();
		AudioSource hum = lamp.GetComponent<AudioSource>();
		hum.clip = Scenes.Clip("hum");
		Engine.Run(0.2f);
		// Holding Use for 0.05 s picks the lamp up, after which it is parented to the hero's first
		// child.
		Hold("Use", 0.05f);
		Assert.Same(lamp, Hero.lamp);
		Assert.Same(Hero.transform.GetChild(0), lamp.transform.parent);
		MeshRenderer light = lamp.transform.GetChild(2).GetComponent<MeshRenderer>();
		// A trigger value of 0.6 lights the lamp, starts its hum and moves its frame animator to
		// frame 1, while 0.4 switches the light off again, so the switching point lies between
		// those two values.
		Engine.SetAxis("TriggerRight", 0.6f);
		Engine.Run(0.7f);
		Assert.True(light.enabled && hum.time > 0.1f);
		Assert.Equal(1, lamp.GetComponentsInChildren<SVGFrameAnimator>()[0].frameIndex);
		Engine.SetAxis("TriggerRight", 0.4f);
		Engine.Run(0.05f);
		Assert.False(light.enabled);
		// Dropping clears both ownership flags, unparents the lamp and makes its body
		// non-kinematic so physics moves it again.
		Hold("Drop", 0.05f);
		Assert.False(lamp.isTaken || Hero.hasLamp);
		Assert.Null(lamp.transform.parent);
		Assert.False(lamp.rb2d.isKinematic);
	}

	[Fact]
	public void LamppostCommandsSwitchItsLightAndFrame () {
		// The two type arrays give the post two children, and the light read below is child 1, the
		// one holding the MeshRenderer.
		LamppostLampBehaviourScript post = Build(() => WithChildren(Scenes.Make("Post", null, Vector2.zero), new[] { typeof(SVGFrameAnimator) }, new[] { typeof(MeshRenderer) }).AddComponent<LamppostLampBehaviourScript>());
		MeshRenderer light = post.transform.GetChild(1).GetComponent<MeshRenderer>();
		Assert.False(light.enabled);
		post.SendMessage("CommandOn");
		Assert.True(light.enabled);
		Assert.Equal(1, post.GetComponentsInChildren<SVGFrameAnimator>()[0].frameIndex);
		post.SendMessage("CommandOff");
		Assert.False(light.enabled);
	}

	[Fact]
	public void TheTVBoxTogglesOnJoystickButtonOneOnlyWhileTouchingTheHero () {
		StartMainScene();
		// Here child 2 carries the MeshRenderer that shows the TV is on.
		TVBoxBehaviourScript tv = Build(() => WithChildren(Block("TV", new Vector2(0.7f, 0.3f), 0.6f, 0.6f), new Type[0], new[] { typeof(SVGFrameAnimator) }, new[] { typeof(MeshRenderer) }).AddComponent<TVBoxBehaviourScript>());
		// The block overlaps the hero, so one press turns it on; after it is moved to x = 5, away
		// from the hero, a second press leaves isOn true.
		Engine.PressKey(KeyCode.Joystick1Button1);
		Engine.Run(0.02f);
		Assert.True(tv.isOn && tv.transform.GetChild(2).GetComponent<MeshRenderer>().enabled);
		tv.transform.position = new Vector3(5, 0.3f, 0);
		Engine.PressKey(KeyCode.Joystick1Button1);
		Engine.Run(0.02f);
		Assert.True(tv.isOn);
	}

	[Fact]
	public void TheBulletMachineAimsAwayFromWhatIsInItsTrigger () {
		StartMainScene();
		AutoBulletMachineBehaviourScript machine = Build(() => WithChildren(Block("Machine", new Vector2(10, 1), 4f, 2f, "Default", true), new[] { typeof(Recorder) }).AddComponent<AutoBulletMachineBehaviourScript>());
		Recorder gun = machine.GetComponentsInChildren<Recorder>()[0];
		Hero.transform.position = new Vector3(9, 0.8f, 0);
		Engine.Run(0.1f);
		Assert.Equal("CommandOn", gun.calls.Last());
		// The hero at (9, 0.8) is inside the trigger of the machine centred at (10, 1); the vector
		// from hero to machine is (1, 0.2), and atan2(0.2, 1) is 11.31 degrees, so the gun points
		// away from the hero.
		Assert.Equal(11.31f, gun.transform.eulerAngles.z, 1);
		// At x = -3 the hero is outside the 4-wide trigger, so the gun's last command is
		// CommandOff.
		Hero.transform.position = new Vector3(-3, 0.8f, 0);
		Engine.Run(0.1f);
		Assert.Equal("CommandOff", gun.calls.Last());
	}

	[Fact]
	public void TheSearchlightKeepsItsAngleWithinItsLimits () {
		Rigidbody2D body = Build(() => {
			SearchlightScript made = Scenes.Make("Searchlight", null, Vector2.zero, typeof(Rigidbody2D), typeof(SearchlightScript)).GetComponent<SearchlightScript>();
			// The chained assignment sets both limitAngle and isKinematic to true.
			made.limitAngle = made.GetComponent<Rigidbody2D>().isKinematic = true;
			made.minAngle = -30f;
			made.maxAngle = 30f;
			return made.GetComponent<Rigidbody2D>();
		});
		// Rotations of 50 and -50 must be clamped back to the 30 and -30 limits within one 0.02 s
		// step.
		body.rotation = 50f;
		Engine.Run(0.02f);
		Assert.Equal(30f, body.rotation, 2);
		body.rotation = -50f;
		Engine.Run(0.02f);
		Assert.Equal(-30f, body.rotation, 2);
	}

	/// <summary>
	/// Makes a kinematic body at position with two AudioSources and a CustomPath; the path tests
	/// read the points as offsets from that position.
	/// </summary>
	static CustomPath MovingPath (Vector2 position, float duration, params Vector2[] points) {
		GameObject go = Scenes.Make("Platform", null, position, typeof(Rigidbody2D), typeof(AudioSource), typeof(AudioSource));
		go.GetComponent<Rigidbody2D>().isKinematic = true;
		CustomPath path = go.AddComponent<CustomPath>();
		path.duration = duration;
		path.pathPoints = points;
		return path;
	}

	[Fact]
	public void AnOpenPathGoesBackAndForthAndItsCommandsPauseIt () {
		CustomPath[] paths = Build(() => new[] { MovingPath(Vector2.zero, 1f, new Vector2(2, 0)), MovingPath(new Vector2(0, 5), 1f, new Vector2(2, 0)) });
		paths[0].gameObject.AddComponent<PlatformBehavior>();
		paths[1].gameObject.AddComponent<LampTweenBehaviourScript>().invertedMode = true;
		// A 1 s duration over a 2-unit leg moves 2 units a second, so at 1.02 s path 0 has reached
		// its end at x = 2.
		Engine.Run(1.02f);
		Assert.Equal(2f, paths[0].transform.position.x, 1);
		// Half a second later path 0 is heading back near x = 1 and CommandOff holds it there,
		// while path 1 covers half its leg in the 0.5 s after CommandPlay, so both read 1.
		Engine.Run(0.5f);
		paths[0].SendMessage("CommandOff");
		paths[1].SendMessage("CommandPlay");
		Engine.Run(0.5f);
		Assert.All(paths, path => Assert.Equal(1f, path.transform.position.x, 1));
		// Resuming path 0 carries it the last unit home, and after CommandStop path 1 is also read
		// at x = 0.
		paths[0].SendMessage("CommandOn");
		paths[1].SendMessage("CommandStop");
		Engine.Run(0.5f);
		Assert.All(paths, path => Assert.Equal(0f, path.transform.position.x, 1));
	}

	[Fact]
	public void PathSegmentsTakeTimeByLengthAndLoopsDelaysAndStepsHoldThePath () {
		CustomPath[] paths = Build(() => {
			CustomPath[] made = { MovingPath(Vector2.zero, 8f, new Vector2(1, 0), new Vector2(1, 3)), MovingPath(new Vector2(0, 5), 8f, new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2)),
				MovingPath(new Vector2(0, 10), 1f, new Vector2(1, 0)), MovingPath(new Vector2(0, 15), 1f, new Vector2(1, 0)) };
			made[1].closePath = true;
			made[1].loops = 3;
			made[2].delay = 1f;
			made[3].stepMode = true;
			return made;
		});
		// Segment time scales with length: path 0 has legs of 1 and 3 units over 8 s, so 0.5 units
		// a second and x = 0.75 at 1.5 s; closed path 1 runs 8 units in 8 s, giving (1.5, 5).
		Engine.Run(1.5f);
		At(0.75f, 0, paths[0]);
		At(1.5f, 5, paths[1]);
		At(1, 10, paths[2]);
		// The step-mode path stays at its end (1, 15) until Play is called, then moves half a unit
		// back in 0.5 s.
		At(1, 15, paths[3]);
		Engine.Run(1.02f);
		At(0.5f, 10, paths[2]);
		At(1, 15, paths[3]);
		paths[3].Play();
		Engine.Run(0.5f);
		At(0.5f, 15, paths[3]);
		// At 5 s path 0 has spent 2 s on its first leg and 3 s climbing 1.5 units of the second,
		// and path 1 has covered 5 units: two sides plus one unit along the top to (1, 7).
		Engine.Run(1.98f);
		At(1, 1.5f, paths[0]);
		At(1, 7, paths[1]);
		Engine.Run(5f);
		At(0, 5, paths[1]);
	}

	static void At (float x, float y, CustomPath path) {
		// Passes when the path's object lies within 0.05 units of (x, y), ignoring z.
		Assert.InRange((new Vector2(x, y) - (Vector2)path.transform.position).magnitude, 0f, 0.05f);
	}

	[Fact]
	public void AMovingPlatformCarriesACrateAndAHardHitPassesThroughForHalfASecond () {
		StartMainScene();
		CustomPath elevator = Build(() => {
			// The 2 × 0.2 platform starts at y = 2.6 and moves 3 units down over 3 s, one unit a
			// second.
			CustomPath made = MovingPath(new Vector2(20, 2.6f), 3f, new Vector2(0, -3));
			Scenes.Box(made.gameObject, 2f, 0.2f);
			made.gameObject.AddComponent<PlatformBehavior>();
			return made;
		});
		Rigidbody2D[] crates = Build(() => new[] { 19.4f, 20.6f }.Select(x => {
			// Crate 0 starts resting on the platform at 2.6 + 0.1 + 0.25 = 2.95, and crate 1 rests
			// on the ground under the platform's route at 0.25.
			GameObject crate = Block("Crate", new Vector2(x, x < 20 ? 2.95f : 0.25f), 0.5f, 0.5f, "Normal Objects", false, typeof(Rigidbody2D));
			crate.tag = "NormalPhysicsObject";
			return crate.GetComponent<Rigidbody2D>();
		}).ToArray());
		crates[0].velocity = new Vector2(0, -1);
		Engine.Run(2.3f);
		// Even after being pushed down, crate 0 still rides 0.35 above the platform's centre after
		// 2.3 s.
		Assert.Equal(0.35f, crates[0].position.y - elevator.transform.position.y, 2);
		Assert.Equal(0.25f, crates[1].position.y, 2);
		Collider2D platform = elevator.GetComponent<Collider2D>();
		// By 2.3 s the platform is near y = 0.3 and overlaps crate 1, whose collision with it is
		// ignored; 0.3 s later it applies again.
		Assert.True(Physics2D.GetIgnoreCollision(platform, crates[1].GetComponent<Collider2D>()));
		Engine.Run(0.3f);
		Assert.False(Physics2D.GetIgnoreCollision(platform, crates[1].GetComponent<Collider2D>()));
	}

	[Fact]
	public void LaddersBuildTheirPartsAndFitTheirCollider () {
		// The part is made while makingPrefabs is true and given a 1 × 1.2 sprite size; both
		// ladders below use it as their part.
		Engine.makingPrefabs = true;
		Transform part = Scenes.Make("Part", null, Vector2.zero, typeof(SpriteRenderer)).transform;
		part.GetComponent<SpriteRenderer>().size = new Vector2(1f, 1.2f);
		Engine.makingPrefabs = false;
		AutoLadderScript auto = Build(() => {
			AutoLadderScript made = Block("AutoLadder", Vector2.zero, 1f, 3f).AddComponent<AutoLadderScript>();
			made.ladderPart = part;
			return made;
		});
		Assert.Equal(3, auto.transform.childCount);
		Assert.Equal(4.4f, auto.GetComponent<PolygonCollider2D>().bounds.size.y, 3);
		LadderScript ladder = Build(() => {
			LadderScript made = Block("Ladder", new Vector2(5, 0), 1.6f, 2f).AddComponent<LadderScript>();
			made.ladderPartShadow = made.ladderPartNormal = new[] { part };
			return made;
		});
		// UpdateLadders is called directly before the ladder's children and collider are checked.
		ladder.UpdateLadders();
		Assert.Equal(8, ladder.transform.childCount);
		Assert.Equal(2.4f, ladder.GetComponent<PolygonCollider2D>().bounds.size.y, 3);
	}

	[Fact]
	public void ABoxSoundsOnAHardHitOnPlatforms () {
		StartMainScene();
		AudioSource[] sounds = Build(() => new[] { 0.3f, 3f }.Select(y => {
			// The box at y = 0.3 sits only 0.05 above resting on the ground and lands softly,
			// while the one at y = 3 falls about 2.75 units and starts its clip.
			GameObject box = Block("Box", new Vector2(12 + y, y), 0.5f, 0.5f, "Normal Objects", false, typeof(Rigidbody2D), typeof(AudioSource), typeof(BoxSound));
			box.GetComponent<AudioSource>().clip = Scenes.Clip("box");
			return box.GetComponent<AudioSource>();
		}).ToArray());
		Engine.Run(1f);
		Assert.False(sounds[0].isPlaying);
		Assert.True(sounds[1].isPlaying);
	}

	[Fact]
	public void TheLampRopeFollowsItsJoint () {
		LineRenderer rope = Build(() => {
			GameObject hook = Scenes.Make("Hook", null, new Vector2(3, 4), typeof(DistanceJoint2D), typeof(LineRenderer), typeof(LampRopeBehaviourScript));
			DistanceJoint2D joint = hook.GetComponent<DistanceJoint2D>();
			joint.connectedBody = Scenes.Make("Lamp", null, new Vector2(3, 1), typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
			joint.distance = 2f;
			joint.anchor = new Vector2(0, -0.5f);
			joint.connectedAnchor = new Vector2(0, 0.2f);
			return hook.GetComponent<LineRenderer>();
		});
		Engine.Run(0.5f);
		// The hook's anchor is at (3, 3.5); with a joint distance of 2 the lamp's anchor settles
		// at y = 1.5, so the lamp body sits at 1.5 − 0.2 = 1.3, and the rope's two points are the
		// two anchors.
		Assert.Equal(1.3f, rope.GetComponent<DistanceJoint2D>().connectedBody.position.y, 3);
		Assert.True(new Vector3(3, 3.5f, 0) == rope.GetPosition(0));
		Assert.True(new Vector3(3, 1.5f, 0) == rope.GetPosition(1));
	}
}
