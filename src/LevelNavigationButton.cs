/*
 * Button that moves the gameplay scene to the next or previous level, picking the direction from
 * its own tag. Pressing the mouse shrinks it to 98% as press feedback, and releasing restores full
 * size before the level change.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNavigationButton : MonoBehaviour {

	public GameplayScene gameplayScene;

	// Use this for initialization
	void Start ()
	{
		if (LevelManager.instance.selectedMode == "Relax Mode")
		{
			gameplayScene.GetComponent<RelaxScene>();
		}
		else if (LevelManager.instance.selectedMode == "Challenge Mode")
		{
			gameplayScene.GetComponent<ChallengeScene>();
		}
	}

	void OnMouseDown() {
		transform.localScale = new Vector3(0.98f, 0.98f, 0.98f);
	}

	void OnMouseUp() {
		transform.localScale = new Vector3(1f, 1f, 1f);
		// Tags other than "Next Button" and "Previous Button" only reset the scale.
		if (transform.tag == "Next Button") {
			gameplayScene.NextLevel();
		} else if (transform.tag == "Previous Button") {
			gameplayScene.PrevLevel();
		}
	}

	/// <summary>
	/// Runs the same tag check as OnMouseUp but leaves the scale unchanged, for callers that invoke
	/// it directly.
	/// </summary>
	public void OnClick() {
		if (transform.tag == "Next Button") {
			gameplayScene.NextLevel ();
		} else if (transform.tag == "Previous Button") {
			gameplayScene.PrevLevel ();
		}
	}
}
