using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level list of the selected pack, one page of previews at a time.
/// </summary>
public class LevelsScene : MonoBehaviour
{
	public LevelPreview[] levelPreviews;
	private int page = 0;

	void Start ()
	{
		ShowPage ();
	}

	public void NextPage ()
	{
		if ((page + 1) * levelPreviews.Length < LevelManager.instance.selectedPack.Length) {
			page++;
			ShowPage ();
		}
	}

	public void PreviousPage ()
	{
		if (page > 0) {
			page--;
			ShowPage ();
		}
	}

	private void ShowPage ()
	{
		for (int i = 0; i < levelPreviews.Length; i++) {
			int order = page * levelPreviews.Length + i;
			levelPreviews [i].order = order;
			levelPreviews [i].GetComponent<Text> ().text = "" + (order + 1);
			levelPreviews [i].gameObject.SetActive (order < LevelManager.instance.selectedPack.Length);
		}
	}
}
