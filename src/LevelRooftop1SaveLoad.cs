/*
 * Saves and restores this level's changeable state through PlayerPrefs keys prefixed "Rooftop1": a
 * box position, a searchlight angle, a switch and two collectables.
 */
using UnityEngine;

public class LevelRooftop1SaveLoad : MonoBehaviour {

	public Transform box1;
	public Transform searchlight1;
	public Transform switch1;

	public Transform collectable1;
	public Transform collectable2;

	public void SaveLevel() {

		PlayerPrefs.SetFloat("Rooftop1box1posX", box1.position.x);
		PlayerPrefs.SetFloat("Rooftop1box1posY", box1.position.y);
		PlayerPrefs.SetFloat("Rooftop1searchlight1rotation", searchlight1.GetComponent<Rigidbody2D>().rotation);
		// Booleans are stored as "True" or "False" by bool.ToString, the exact strings LoadLevel
		// compares against.
		PlayerPrefs.SetString("Rooftop1swith1on", switch1.GetComponent<Switch>().isOn.ToString());
		PlayerPrefs.SetString("Rooftop1collectable1isActive", collectable1.gameObject.activeSelf.ToString());
		PlayerPrefs.SetString("Rooftop1collectable2isActive", collectable2.gameObject.activeSelf.ToString());

		PlayerPrefs.Save();
	}

	public void LoadLevel() {

		// SaveLevel writes every key together, so a missing box X key means no save exists and the
		// scene keeps its defaults.
		if (!PlayerPrefs.HasKey("Rooftop1box1posX"))
			return;

		box1.position = new Vector2(PlayerPrefs.GetFloat("Rooftop1box1posX"), PlayerPrefs.GetFloat("Rooftop1box1posY"));
		searchlight1.GetComponent<Rigidbody2D>().rotation = PlayerPrefs.GetFloat("Rooftop1searchlight1rotation");
		// States are replayed in one direction only: a saved "True" turns the switch on and a
		// saved "False" hides a collectable, while the opposite values leave the scene as built.
		if (PlayerPrefs.GetString("Rooftop1swith1on") == "True") {
			switch1.GetComponent<Switch>().SwitchOn();
			}
		if (PlayerPrefs.GetString("Rooftop1collectable1isActive") == "False") {
			collectable1.gameObject.SetActive(false);
		}
		if (PlayerPrefs.GetString("Rooftop1collectable2isActive") == "False") {
			collectable2.gameObject.SetActive(false);
		}

	}

}
