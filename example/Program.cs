using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Starts the game: loads MainScene and runs frames of 1/60 s, taking the player's input from
/// standard input, one command a line.
/// </summary>
public static class Program {

	public static void Main () {
		Engine.SetPlayerPrefsFile("playerprefs.txt");
		Scenes.Register();
		Engine.LoadFirstScene();
		// The first frame shows the menu before any input is read.
		Engine.Run(1f / 60f);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			string argument = words.Length > 1 ? words[1] : "";
			float value = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0f;
			switch (words[0]) {
				case "press": Engine.SetButton(argument, true); break;
				case "release": Engine.SetButton(argument, false); break;
				case "axis": Engine.SetAxis(argument, value); break;
				case "key": Engine.PressKey(Enum.Parse<KeyCode>(argument)); break;
				case "click": Click(argument); break;
				case "volume": (argument == "music" ? GameManager.gameManager.musicSlider : GameManager.gameManager.soundSlider).value = float.Parse(words[2], CultureInfo.InvariantCulture); break;
				case "wait": Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
				case "show": Show(); break;
				default: Console.WriteLine("Unknown command: " + line); break;
			}
		}
		Application.Quit();
	}

	/// <summary>
	/// A click on a button that is not there is a click on empty space, which clears the selection.
	/// </summary>
	static void Click (string name) {
		Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
		if (button == null) {
			EventSystem.current.SetSelectedGameObject(null);
		}
		else if (button.interactable) {
			EventSystem.current.SetSelectedGameObject(button.gameObject);
			button.onClick.Invoke();
		}
	}

	static void Show () {
		GameManager manager = GameManager.gameManager;
		GameObject[] panels = { manager.panelMainMenu, manager.panelNewGame, manager.panelPause, manager.panelOptions, manager.panelEndGame };
		Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Console.WriteLine("state: " + GameManager.gameState);
		Console.WriteLine("hero: " + HeroBehaviourScript.hero.transform.position);
		Console.WriteLine("crystals: " + GameManager.crystalsCollected);
		Console.WriteLine("panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
		Console.WriteLine("labels: " + string.Join(" | ", Engine.labels));
	}
}
