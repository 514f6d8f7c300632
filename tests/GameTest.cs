using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, the game's static state as at program start, and the
/// example's scenes and prefabs registered.
/// </summary>
public abstract class GameTest {

	protected GameTest () {
		Fresh();
	}

	protected static void Fresh () {
		Engine.Reset();
		GameManager.gameState = GameManager.GameState.MAIN_MENU;
		GameManager.savedLevelName = "MainScene";
		GameManager.startPortalNumber = GameManager.savedPortalNumber = GameManager.crystalsCollected = 0;
		PolygonClipManager.Reset();
		CollisionManager.normalCollidersList.Clear();
		CollisionManager.shadowCollidersList.Clear();
		Scenes.Register();
	}

	protected static HeroBehaviourScript Hero { get { return HeroBehaviourScript.heroScript; } }
	protected static GameManager Manager { get { return GameManager.gameManager; } }

	/// <summary>
	/// MainScene loaded and the hero arrived at its start portal, standing, free to move.
	/// </summary>
	protected static void StartMainScene (float seconds = 0.6f) {
		Engine.LoadFirstScene();
		Engine.Run(seconds);
	}

	protected static T Build<T> (Func<T> make) {
		T made = default(T);
		Engine.Build(() => made = make());
		return made;
	}

	protected static void Hold (string button, float seconds = 0.1f) {
		Engine.SetButton(button, true);
		Engine.Run(seconds);
		Engine.SetButton(button, false);
	}

	protected static void Click (string button) {
		UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == button).onClick.Invoke();
	}

	protected static GameObject Block (string name, Vector2 position, float width, float height, string layer = "Default", bool isTrigger = false, params Type[] components) {
		GameObject block = Scenes.Make(name, null, position, components);
		block.layer = LayerMask.NameToLayer(layer);
		Scenes.Box(block, width, height, isTrigger);
		return block;
	}

	/// <summary>
	/// An object with the given components and the children that the scripts look for by index.
	/// </summary>
	protected static GameObject WithChildren (GameObject parent, params Type[][] children) {
		foreach (Type[] components in children) {
			Scenes.Make("Child", parent.transform, Vector2.zero, components);
		}
		return parent;
	}

	protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}

/// <summary>
/// Records the messages that a script sends to its target.
/// </summary>
public class Recorder : MonoBehaviour {
	public List<string> calls = new List<string>();
	void DoTeleport () { calls.Add("DoTeleport"); }
	void DoWalk () { calls.Add("DoWalk"); }
	void CommandOn () { calls.Add("CommandOn"); }
	void CommandOff () { calls.Add("CommandOff"); }
}
