/*
 * Drives the game's menus end to end through Play: each test calls Launch for a fresh start, then
 * issues text commands with Do or Open, and checks the active scene, LevelManager's selections and
 * on-screen texts. The first test instead checks every puzzle in every pack against the solver.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class MenuTests
{
	[Fact]
	public void EveryPackLoadsAndEachMinstepsIsTheShortestSolution ()
	{
		Launch ();
		// The keys are compared in order, so the packs dictionary must list them in exactly this
		// order, with tutorial last.
		Assert.Equal (new[] { "beginner", "intermediate", "advanced", "expert", "tutorial" }, LevelManager.instance.packs.Keys);
		Assert.Equal (8, LevelManager.instance.packs ["beginner"].Length);
		foreach (GameState puzzle in LevelManager.instance.packs.Values.SelectMany (p => p)) {
			Assert.False (puzzle.IsDone ());
			// Answer keeps the last non-null state the solver yields, so its trace count is the
			// length of a shortest solution, and minsteps must equal it.
			Assert.Equal (puzzle.minsteps, Answer (puzzle).Value.traces.Count);
		}
	}

	[Fact]
	public void ModeAndPackAreChosenAndBackLeadsToTheMainMenu ()
	{
		Launch ();
		Do ("press Challenge Mode Button");
		Assert.Equal ("Pack", SceneManager.GetActiveScene ().name);
		Assert.Equal ("Challenge Mode", LevelManager.instance.selectedMode);
		Do ("press Expert Button");
		Assert.Equal ("Levels", SceneManager.GetActiveScene ().name);
		Assert.Equal ("expert", LevelManager.instance.selectedPackName);
		// Back goes one scene at a time: Levels to Pack, then Pack to Main-Menu.
		Do ("press Back Button");
		Assert.Equal ("Pack", SceneManager.GetActiveScene ().name);
		Do ("press Back Button");
		Assert.Equal ("Main-Menu", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void LevelListTurnsPagesWithinThePack ()
	{
		Launch ();
		// Previous on the first page stays there, so Preview1 still shows level 1.
		Do ("press Relax Mode Button", "press Beginner Button", "press Previous Button");
		Assert.Equal ("1", Text ("Preview1"));
		Do ("press Next Button");
		// Pages hold six levels, as Open's level / 6 assumes, so the eight beginner levels put 7
		// and 8 on the second page and leave Preview3 absent.
		Assert.Equal ("7", Text ("Preview1"));
		Assert.Equal ("8", Text ("Preview2"));
		Assert.False (IsOpen ("Preview3"));
		Do ("press Next Button");
		// Next on the last page does not move past it.
		Assert.Equal ("7", Text ("Preview1"));
		Do ("press Previous Button");
		// Back on the first page all six slots are filled again.
		Assert.Equal ("6", Text ("Preview6"));
	}

	[Fact]
	public void LevelOpensFromTheListAndPuzzlesLeadBackToThePacks ()
	{
		Launch ();
		// Level index 2 is zero-based; the Level text shows it as 3.
		Open ("Relax", "Intermediate", 2);
		Assert.Equal ("Relax", SceneManager.GetActiveScene ().name);
		Assert.Equal (2, LevelManager.instance.selectedLevel);
		Assert.Equal ("3", Text ("Level"));
		Assert.Equal ("Levels", SceneNavigator.instance.prevScene);
		Do ("click PuzzlesButton");
		Assert.Equal ("Pack", SceneManager.GetActiveScene ().name);
		Assert.Equal ("Relax", SceneNavigator.instance.prevScene);
	}

	[Fact]
	public void FirstLaunchGrantsThreeHintsOnceAndPlaysTheTutorialOnce ()
	{
		// Without firstLaunch, Launch sets IS_FIRST_PLAY, so here the game treats the data as a
		// new install and opens the Tutorial.
		Launch (firstLaunch: true);
		Assert.True (BaseService.isFirstTimePlayGame);
		Assert.Equal ("Tutorial", SceneManager.GetActiveScene ().name);
		Assert.Equal (3, PlayerPrefs.GetInt ("hints", 0));
		Solve ();
		Do ("wait 3");
		Assert.Equal (1, LevelManager.instance.selectedLevel);
		Assert.False (IsOpen ("CongratsPopup"));
		Solve ();
		Do ("wait 3");
		Assert.Equal ("Main-Menu", SceneManager.GetActiveScene ().name);
		Do ("wait 2");
		Assert.Equal ("Main-Menu", SceneManager.GetActiveScene ().name);
		// Hints are set to 1 and relaunched on the same data, so the three-hint grant must not
		// repeat and the tutorial must not replay.
		PlayerPrefs.SetInt ("hints", 1);
		Launch (again: true);
		Assert.Equal ("Main-Menu", SceneManager.GetActiveScene ().name);
		Assert.Equal (1, PlayerPrefs.GetInt ("hints", 0));
	}
}
