using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The first launch's tutorial: plays the "tutorial" pack from its first puzzle, then goes back
/// to the main menu.
/// </summary>
public class TutorialScene : GameplayScene
{
	protected override void Init ()
	{
		LevelManager.instance.selectedMode = "Tutorial";
		LevelManager.instance.selectedPackName = "tutorial";
		LevelManager.instance.selectedLevel = 0;
		base.Init ();
	}

	protected override void ShowCongratsPopup ()
	{
		base.ShowCongratsPopup ();
		StartCoroutine (SetupNewLevel ());
	}

	protected override IEnumerator SetupNewLevel ()
	{
		if (LevelManager.instance.selectedLevel == LevelManager.instance.selectedPack.Length - 1) {
			yield return new WaitForSeconds (2f);
			SceneManager.LoadScene ("Main-Menu");
		} else {
			yield return StartCoroutine (base.SetupNewLevel ());
			congratsMenu.SetActive (false);
			blurLayer.SetActive (false);
		}
	}
}
