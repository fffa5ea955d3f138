using UnityEngine;
using System.Collections;

/// <summary>
/// Relax mode: no move counter; after the congrats the next puzzle comes by itself.
/// </summary>
public class RelaxScene : GameplayScene
{
	protected virtual void OnDestroy ()
	{
		SceneNavigator.instance.prevScene = "Relax";
	}

	protected override void Init ()
	{
		base.Init ();
		SceneNavigator.instance.currentScene = "Relax";
	}

	protected override void ShowCongratsPopup ()
	{
		base.ShowCongratsPopup ();
		StartCoroutine (SetupNewLevel ());
	}

	protected override IEnumerator SetupNewLevel ()
	{
		yield return StartCoroutine (base.SetupNewLevel ());
		congratsMenu.SetActive (false);
		blurLayer.SetActive (false);
	}
}
