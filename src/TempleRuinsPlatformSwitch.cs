/*
 * SwitchedOn fades the shared music source to silence over 0.8 s; SwitchCompleted stops it,
 * restores full volume at once and plays the platform clip.
 */
using UnityEngine;
using DG.Tweening;

public class TempleRuinsPlatformSwitch : MonoBehaviour
{
	public AudioClip musicPlatform;
	
	public void SwitchedOn()
	{
		MusicManager.manager.audioMusic.DOFade(0, 0.8f);
	}
	
	public void SwitchCompleted()
	{
		MusicManager.manager.audioMusic.Stop();
		MusicManager.manager.audioMusic.DOFade(1, 0);
		MusicManager.manager.audioMusic.PlayOneShot(musicPlatform, 1f);
	}
}
