using UnityEngine;

/// <summary>
/// Plays the click and block-moving effects through one AudioSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;
	public AudioSource audioSource;
	public AudioClip clickFx;
	public AudioClip movingFx;

	private void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
	}

	public void PlayClickFx ()
	{
		audioSource.PlayOneShot (clickFx);
	}

	public void PlayMovingFx ()
	{
		audioSource.PlayOneShot (movingFx);
	}
}
