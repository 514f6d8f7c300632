using UnityEngine;

[SelectionBase]
public class SpikesBehaviourScript : MonoBehaviour {
    bool collided;
	private void OnTriggerEnter2D(Collider2D other)
	{
		collided = false;
	}

	/// <summary>
	/// A reset happens on the second consecutive stay call. The first one only arms the flag, and
	/// enter or exit disarms it.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		//Kludge because we don't wanna check first frame of collision
		if (collided) { 
            collided = false;
			GameManager.ResetGame();

		} else { 
			collided = true; 
		}
    }

	private void OnTriggerExit2D(Collider2D other)
	{
		collided = false;
	}
}
