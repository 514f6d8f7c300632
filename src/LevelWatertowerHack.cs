/*
 * When the level is entered through portal 1, forces the puzzle into its solved layout: debris
 * hidden, switch on, power brick completed and the box moved onto its marker.
 */
using UnityEngine;

public class LevelWatertowerHack : MonoBehaviour {

	//0-Debris 1- switch1 2- powerbrick 3-Box, 4-BoxPosition
	public Transform[] LevelObjects;

	// Use this for initialization
	void Start () {
		
		if (GameManager.startPortalNumber == 1) {
			LevelInit();
		}

	}

	public void LevelInit() {
		
		LevelObjects[0].gameObject.SetActive (false);
		LevelObjects[1].GetComponent<Switch>().SwitchOn();
		LevelObjects[2].GetComponent<PowerBrick>().CrystalSequenceComplete(false);
		LevelObjects[3].position = LevelObjects[4].position;
	}
}
