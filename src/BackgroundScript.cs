/*
 * Awake stores this component in a static field, and HideBackgroundElements deactivates each
 * direct child.
 */
using UnityEngine;

public class BackgroundScript : MonoBehaviour
{
	public static BackgroundScript backgroundScript;
	
	
	private void Awake()
	{
		backgroundScript = GetComponent<BackgroundScript>();
	}
	
	public void HideBackgroundElements()
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}
}
