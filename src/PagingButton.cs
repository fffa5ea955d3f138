/*
 * Pages through the level list. At start it finds the LevelsScene component on the object named
 * "Scripts", then on release calls next or previous page based on this object's tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PagingButton : MonoBehaviour {

	private LevelsScene levelsScene;

	// Use this for initialization
	void Start ()
	{
		levelsScene = GameObject.Find("Scripts").GetComponent<LevelsScene>();
	}

	void OnMouseDown() {
		transform.localScale = new Vector3(0.98f, 0.98f, 0.98f);
	}

	// On mouse up
	void OnMouseUp() {
		
		Debug.Log("OnMouseUp:" + transform.tag);
		transform.localScale = new Vector3(1f, 1f, 1f);
		// Any other tag only logs and resets the scale.
		if (transform.tag == "Next Button") {
			levelsScene.NextPage();
		} else if (transform.tag == "Previous Button") {
			levelsScene.PreviousPage();
		}
	}
}
