/*
 * Saves and restores the water tower level through PlayerPrefs keys prefixed "Watertower": a box
 * position, a switch, two power bricks and a collectable, with booleans stored as "True" or
 * "False".
 */
using UnityEngine;

public class LevelWatertowerSaveLoad : MonoBehaviour {

	public Transform box1;
	public Transform switch1;
	public Transform powerbrick1;
	public Transform powerbrick2;
	public Transform tween1;
	public Transform tween2;
	public Transform collectable1;

	public void SaveLevel() {

		PlayerPrefs.SetFloat("Watertowerbox1posX", box1.position.x);
		PlayerPrefs.SetFloat("Watertowerbox1posY", box1.position.y);
		PlayerPrefs.SetString("Watertowerswith1on", switch1.GetComponent<Switch>().isOn.ToString());
		PlayerPrefs.SetString("Watertowerpowerbrick1on", powerbrick1.GetComponent<PowerBrick>().isOn.ToString());
		PlayerPrefs.SetString("Watertowerpowerbrick2on", powerbrick2.GetComponent<PowerBrick>().isOn.ToString());
		PlayerPrefs.SetString("Watertowercollectable1isActive", collectable1.gameObject.activeSelf.ToString());

		PlayerPrefs.Save();
	}

	public void LoadLevel() {

		// SaveLevel writes every key together, so a missing box X key means no save exists and the
		// scene keeps its defaults.
		if (!PlayerPrefs.HasKey("Watertowerbox1posX"))
			return;

		box1.position = new Vector2(PlayerPrefs.GetFloat("Watertowerbox1posX"), PlayerPrefs.GetFloat("Watertowerbox1posY"));
		// States are replayed in one direction only. An on switch or brick is turned on and an
		// inactive collectable is hidden, while the opposite values leave the scene as built.
		if (PlayerPrefs.GetString("Watertowerswith1on") == "True") {
			switch1.GetComponent<Switch>().SwitchOn();
		}
		if (PlayerPrefs.GetString("Watertowerpowerbrick1on") == "True") {
			powerbrick1.GetComponent<PowerBrick>().CrystalSequenceComplete(false);
		}
		if (PlayerPrefs.GetString("Watertowerpowerbrick2on") == "True") {
			powerbrick2.GetComponent<PowerBrick>().CrystalSequenceComplete(false);
		}
		if (PlayerPrefs.GetString("Watertowercollectable1isActive") == "False") {
			collectable1.gameObject.SetActive(false);
		}
	}

}
