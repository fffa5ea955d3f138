/*
 * Level thumbnail that, on release, stores its order as the selected level on the shared
 * LevelManager and loads the gameplay scene for the current mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelPreview : MonoBehaviour {

	public int order;

	private LevelManager levelManager;

	// Use this for initialization
	void Start ()
	{
		levelManager = LevelManager.instance;
	}

	void OnMouseDown() {
		transform.localScale = new Vector3(0.98f, 0.98f, 0.98f);
	}

	void OnMouseUp() {
		transform.localScale = new Vector3(1f, 1f, 1f);
        levelManager.selectedLevel = order;
        ChangeScene();
		SoundManager.instance.PlayClickFx();
	}

	void ChangeScene() {
		// Only "Relax Mode" and "Challenge Mode" load a scene. Both record "Levels" as the scene
		// to return to, and any other mode string changes nothing.
		if (levelManager.selectedMode == "Relax Mode") {
			SceneManager.LoadScene ("Relax");
            SceneNavigator.instance.prevScene = "Levels";
        }
		else if (levelManager.selectedMode == "Challenge Mode") {
			SceneManager.LoadScene ("Challenge");
            SceneNavigator.instance.prevScene = "Levels";
        }
	}
}
