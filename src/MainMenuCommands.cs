/*
 * Button handlers for the menus. Exit quits the application, SetDefaultSelected moves UI focus,
 * and each of the others forwards to a call on the GameManager singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Experimental.UIElements;
using UnityEngine.EventSystems;

public class MainMenuCommands : MonoBehaviour {

	public GameObject defaultSelected;

	public void Continue() {
		GameManager.gameManager.ContinueGame();
	}

	public void NewGame() {
		GameManager.gameManager.NewGame();
	}

	public void NewGameStart() {
		GameManager.gameManager.NewGameStart();
	}

	public void ResumeGame() {
		GameManager.gameManager.ResumeGame();
	}

	public void RestartLevel() {
		GameManager.gameManager.RestartLevel();
	}

	public void OptionsEnter() {
		GameManager.gameManager.OptionsEnter();
	}
	
	public void OptionsExit() {
		GameManager.gameManager.OptionsExit();
	}

	public void Exit() {
		Debug.Log("Exit");
		// Application.Quit has no effect in the editor, so only the log line appears there.
		Application.Quit();
	}

	public void SetDefaultSelected() {
		// Gives keyboard and gamepad navigation a starting element by selecting defaultSelected in
		// the current EventSystem.
		EventSystem.current.SetSelectedGameObject(defaultSelected);
	}

	public void ChangeMusicVolume() {
		GameManager.gameManager.ChangeMusicVolume();
	}

	public void ChangeSoundVolume() {
		GameManager.gameManager.ChangeSoundVolume();
	}

	public void EndGame() {
		// Ending the game goes through GameManager.RestartGame.
		GameManager.gameManager.RestartGame();
	}
}
