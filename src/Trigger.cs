/*
 * Sends command to the target when any collider enters, without error if the target has no
 * matching method.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
	public Transform target;
	public string command;

	void OnTriggerEnter2D (Collider2D other)
	{
		target.gameObject.SendMessage (command, SendMessageOptions.DontRequireReceiver);
	}
}
