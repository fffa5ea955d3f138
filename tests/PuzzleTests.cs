using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PuzzleTests
{
	static bool Locked (int id)
	{
		return GameObject.Find ("" + id).GetComponent<global::Block> ().locked;
	}

	[Fact]
	public void DraggedBlockStopsAtBlocksAndEdgesSnapsAndIsRecorded ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 2);
		Do ("drag 221 4.6 0");
		Assert.Equal (2, Block (221).x);
		Assert.Equal (221, Board.state [2 * 6 + 3]);
		Assert.Equal (0, Board.state [2 * 6]);
		Assert.Equal (0f, GameObject.Find ("221").transform.position.x, 3);
		Do ("drag 4212 0 -5", "drag 221 -5 0");
		Assert.Equal (3, Block (4212).y);
		Assert.Equal (0, Block (221).x);
		Assert.Equal (3, HistoryManager.instance.CountSteps ());
		Assert.Equal ("3", Text ("Moves"));
		Do ("drag 221 0.3 0");
		Assert.Equal (3, HistoryManager.instance.CountSteps ());
	}

	[Fact]
	public void SolvedChallengeKeepsTheBestCountAndShowsStars ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 2);
		Assert.Equal ("--/2", Text ("Records"));
		Assert.False (IsOpen ("Rank"));
		Do ("drag 1421 -1 0");
		Solve ();
		Assert.True (IsOpen ("CongratsPopup"));
		Assert.True (GameObject.Find ("221").transform.position.x > 3);
		Assert.Equal (3, PlayerPrefs.GetInt ("Challenge Mode_beginner_2", 0));
		Assert.Equal ("3", Text ("Moves"));
		Assert.Equal ("cellstar1", GameObject.Find ("Stars").GetComponent<Image> ().sprite.name);
		Assert.StartsWith ("You solved this puzzle in 3 moves", Text ("Contents"));
		Do ("click RetryButton");
		Assert.False (IsOpen ("CongratsPopup"));
		Assert.Equal ("3/2", Text ("Records"));
		Assert.Equal ("cellstar1", GameObject.Find ("Rank").GetComponent<Image> ().sprite.name);
		Solve ();
		Assert.Equal (2, PlayerPrefs.GetInt ("Challenge Mode_beginner_2", 0));
		Assert.Equal ("cellstar3", GameObject.Find ("Stars").GetComponent<Image> ().sprite.name);
		Assert.Contains ("Previous record: 3 moves", Text ("Contents"));
		Do ("click CongratsNextButton");
		Assert.Equal (3, LevelManager.instance.selectedLevel);
		Assert.Equal ("0", Text ("Moves"));
		Assert.False (IsOpen ("CongratsPopup"));
	}

	[Fact]
	public void RetryShowsAnAdFromTheThirdTime ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 0);
		int Ads () => Output.ToString ().Split ("Ads: interstitial shown").Length - 1;
		for (int retry = 1; retry <= 3; retry++) {
			Solve ();
			Do ("wait 3");
			int ads = Ads ();
			Do ("click RetryButton", "wait 1");
			Assert.Equal (retry == 3 ? ads + 1 : ads, Ads ());
		}
	}

	[Fact]
	public void RelaxMovesOnByItselfAndRollsOverToTheNextPack ()
	{
		Launch ();
		Open ("Relax", "Beginner", 6);
		Solve ();
		Assert.True (IsOpen ("CongratsPopup"));
		Do ("wait 3");
		Assert.False (IsOpen ("CongratsPopup"));
		Assert.Equal (7, LevelManager.instance.selectedLevel);
		Solve ();
		Do ("wait 3");
		Assert.Equal ("intermediate", LevelManager.instance.selectedPackName);
		Assert.Equal (0, LevelManager.instance.selectedLevel);
	}
}
