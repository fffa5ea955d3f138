using UnityEngine;

/// <summary>
/// Remembers the scene being played and the one left last.
/// </summary>
public class SceneNavigator : MonoBehaviour
{
	public static SceneNavigator instance;
	public string prevScene = string.Empty;
	public string currentScene = string.Empty;

	private void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
	}
}
