/*
 * Plays single puzzles through Play's commands and checks both the model and the scene. The model
 * is read from Board cells, block positions, HistoryManager's step count, and PlayerPrefs records
 * and hints. The scene is read from object positions, texts, buttons and popups. Board cells are
 * row-major with six per row, as in Board.state[2 * 6 + 3]. While a hint runs, exactly one block's
 * Block component stays unlocked, which HintedBlock relies on to find the block to drag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PuzzleTests
{
	static bool Locked (int id)
	{
		// A block's scene object is named by its numeric id.
		return GameObject.Find ("" + id).GetComponent<global::Block> ().locked;
	}

	[Fact]
	public void DraggedBlockStopsAtBlocksAndEdgesSnapsAndIsRecorded ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 2);
		// The 4.6-cell drag is stopped by the block in its way and snaps to whole cells. Block 221
		// ends at column 2, its right cell is 2 * 6 + 3, and its old cell 12 is cleared.
		Do ("drag 221 4.6 0");
		Assert.Equal (2, Block (221).x);
		Assert.Equal (221, Board.state [2 * 6 + 3]);
		Assert.Equal (0, Board.state [2 * 6]);
		// Column 0 is at world x -2, as in UndoTakesBackTheLastMove, so column 2 sits at x 0.
		Assert.Equal (0f, GameObject.Find ("221").transform.position.x, 3);
		Do ("drag 4212 0 -5", "drag 221 -5 0");
		Assert.Equal (3, Block (4212).y);
		Assert.Equal (0, Block (221).x);
		// Three steps are recorded: the first drag plus the two just made.
		Assert.Equal (3, HistoryManager.instance.CountSteps ());
		Assert.Equal ("3", Text ("Moves"));
		// A 0.3-cell drag does not move the block and adds no step.
		Do ("drag 221 0.3 0");
		Assert.Equal (3, HistoryManager.instance.CountSteps ());
	}

	[Fact]
	public void SolvedChallengeKeepsTheBestCountAndShowsStars ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 2);
		// Records shows best/minsteps: "--" before any solve, against a minimum of 2 for this
		// puzzle.
		Assert.Equal ("--/2", Text ("Records"));
		Assert.False (IsOpen ("Rank"));
		// One detour move before Solve makes the finished run 3 moves, one more than the minimum.
		Do ("drag 1421 -1 0");
		Solve ();
		Assert.True (IsOpen ("CongratsPopup"));
		// On completion block 221 slides out past the board's right edge.
		Assert.True (GameObject.Find ("221").transform.position.x > 3);
		// The best count is stored under a key of mode, pack name and level index.
		Assert.Equal (3, PlayerPrefs.GetInt ("Challenge Mode_beginner_2", 0));
		Assert.Equal ("3", Text ("Moves"));
		// 3 moves against a minimum of 2 gives cellstar1; matching the minimum on the retry gives
		// cellstar3.
		Assert.Equal ("cellstar1", GameObject.Find ("Stars").GetComponent<Image> ().sprite.name);
		Assert.StartsWith ("You solved this puzzle in 3 moves", Text ("Contents"));
		Do ("click RetryButton");
		Assert.False (IsOpen ("CongratsPopup"));
		Assert.Equal ("3/2", Text ("Records"));
		Assert.Equal ("cellstar1", GameObject.Find ("Rank").GetComponent<Image> ().sprite.name);
		Solve ();
		// The better count of 2 replaces the stored 3.
		Assert.Equal (2, PlayerPrefs.GetInt ("Challenge Mode_beginner_2", 0));
		Assert.Equal ("cellstar3", GameObject.Find ("Stars").GetComponent<Image> ().sprite.name);
		Assert.Contains ("Previous record: 3 moves", Text ("Contents"));
		Do ("click CongratsNextButton");
		// Next opens level 3 with the move counter back at 0.
		Assert.Equal (3, LevelManager.instance.selectedLevel);
		Assert.Equal ("0", Text ("Moves"));
		Assert.False (IsOpen ("CongratsPopup"));
	}

	[Fact]
	public void ChallengeNextOnAPacksLastPuzzleOpensTheNextPacksFirst ()
	{
		Launch ();
		// Level 7 is the last of the eight beginner puzzles.
		Open ("Challenge", "Beginner", 7);
		Solve ();
		Do ("click CongratsNextButton");
		Assert.Equal ("intermediate", LevelManager.instance.selectedPackName);
		Assert.Equal (0, LevelManager.instance.selectedLevel);
		Assert.False (IsOpen ("CongratsPopup"));
	}

	[Fact]
	public void RetryShowsAnAdFromTheThirdTime ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 0);
		// Counts the interstitial log lines in the captured console output: the number of pieces
		// after Split, minus one.
		int Ads () => Output.ToString ().Split ("Ads: interstitial shown").Length - 1;
		for (int retry = 1; retry <= 3; retry++) {
			Solve ();
			Do ("wait 3");
			int ads = Ads ();
			Do ("click RetryButton", "wait 1");
			// Only the third retry adds an ad.
			Assert.Equal (retry == 3 ? ads + 1 : ads, Ads ());
		}
	}

	[Fact]
	public void RelaxMovesOnByItselfAndRollsOverToTheNextPack ()
	{
		Launch ();
		// In Relax mode the popup closes by itself after the wait and the next level loads; level
		// 7 is the pack's last, so no Next button is shown.
		Open ("Relax", "Beginner", 6);
		Solve ();
		Assert.True (IsOpen ("CongratsPopup"));
		Do ("wait 3");
		Assert.False (IsOpen ("CongratsPopup"));
		Assert.Equal (7, LevelManager.instance.selectedLevel);
		Assert.False (IsOpen ("Next Button"));
		Solve ();
		Do ("wait 3");
		// Solving the last beginner puzzle in Relax rolls over to the first intermediate one.
		Assert.Equal ("intermediate", LevelManager.instance.selectedPackName);
		Assert.Equal (0, LevelManager.instance.selectedLevel);
	}

	[Fact]
	public void NextAndPreviousConfirmWhenMovesWereMadeAndHideAtThePacksEnds ()
	{
		Launch ();
		Open ("Relax", "Beginner", 0);
		Assert.False (IsOpen ("Previous Button"));
		Do ("press Next Button");
		Assert.Equal (1, LevelManager.instance.selectedLevel);
		// Once a move has been made, changing level asks in GeneralPopup. No keeps the level; Yes
		// changes it and starts with empty history.
		Do ("drag 2021 -1 0", "press Previous Button");
		Assert.True (IsOpen ("GeneralPopup"));
		Do ("click NoButton");
		Assert.False (IsOpen ("GeneralPopup"));
		Assert.Equal (1, LevelManager.instance.selectedLevel);
		Do ("press Previous Button", "click YesButton");
		Assert.Equal (0, LevelManager.instance.selectedLevel);
		Assert.Equal (0, HistoryManager.instance.CountSteps ());
	}

	[Fact]
	public void UndoTakesBackTheLastMove ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 2);
		// Undo is disabled while there is no history.
		Assert.False (GameObject.Find ("UndoButton").GetComponent<Button> ().interactable);
		Do ("drag 221 5 0", "click UndoButton");
		Assert.Equal (0, Block (221).x);
		Assert.Equal (-2f, GameObject.Find ("221").transform.position.x, 3);
		Assert.Equal (0, HistoryManager.instance.CountSteps ());
		Assert.Equal ("0", Text ("Moves"));
		Assert.False (GameObject.Find ("UndoButton").GetComponent<Button> ().interactable);
	}

	[Fact]
	public void RestartAndResetPutTheBoardBackOnlyAfterConfirming ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 2);
		// Reset and Restart both ask to confirm; No leaves the board as moved.
		Do ("drag 221 5 0", "drag 4212 0 -5", "click ResetButton");
		Assert.Equal ("Confirm", Text ("PopupTitle"));
		Do ("click NoButton");
		Assert.Equal (2, Block (221).x);
		Do ("click RestartButton", "click YesButton");
		// Confirmed, Restart returns 221 to column 0 and 4212 to row 2, and leaves no steps, so
		// Reset is disabled again.
		Assert.Equal (0, Block (221).x);
		Assert.Equal (2, Block (4212).y);
		Assert.Equal (-0.62f, GameObject.Find ("4212").transform.position.y, 3);
		Assert.Equal (0, HistoryManager.instance.CountSteps ());
		Assert.False (GameObject.Find ("ResetButton").GetComponent<Button> ().interactable);
	}

	static GameObject HintedBlock ()
	{
		// Maps every board block to its scene object and keeps the unlocked ones.
		GameObject[] unlocked = Board.blocks.Select (b => GameObject.Find ("" + b.id)).Where (o => !o.GetComponent<global::Block> ().locked).ToArray ();
		Assert.Single (unlocked);
		return unlocked [0];
	}

	[Fact]
	public void HintIsSpentShownFollowedAndTurnedOff ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 4);
		Do ("click HintButton");
		Assert.Equal ("Hint in Progress", Text ("PopupTitle"));
		Do ("click YesButton");
		// Confirming the hint spends one, leaving 2 stored.
		Assert.Equal (2, PlayerPrefs.GetInt ("hints", 0));
		// Three hinted moves solve this puzzle; Undo stays disabled throughout.
		for (int move = 0; move < 3; move++) {
			Assert.True (IsOpen ("Hint"));
			Assert.False (GameObject.Find ("UndoButton").GetComponent<Button> ().interactable);
			GameObject block = HintedBlock ();
			// The drag offset is the Hint marker's world position minus the block's, using one
			// world unit per cell as the column positions show.
			Vector3 d = GameObject.Find ("Hint").transform.position - block.transform.position;
			Do ("drag " + block.name + " " + d.x + " " + d.y);
		}
		Assert.True (IsOpen ("CongratsPopup"));
		Assert.False (IsOpen ("Hint"));
		// Pressing HintButton while a hint runs asks to turn it off; Yes removes the marker and
		// unlocks every block.
		Do ("click RetryButton", "click HintButton", "click YesButton", "click HintButton");
		Assert.Equal ("Confirm", Text ("PopupTitle"));
		Do ("click YesButton");
		Assert.False (IsOpen ("Hint"));
		Assert.DoesNotContain (Board.blocks, b => GameObject.Find ("" + b.id).GetComponent<global::Block> ().locked);
	}

	[Fact]
	public void WithNoHintsLeftTheStoreOffersASaleThatStaysUnpaid ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 4);
		// Hints are zeroed after Launch so the hint request goes to the store instead.
		PlayerPrefs.SetInt ("hints", 0);
		Do ("click HintButton", "click YesButton");
		Assert.Equal ("Go to Store", Text ("PopupTitle"));
		Do ("click YesButton");
		Assert.True (IsOpen ("SalePanel"));
		// Exactly one of the three sale panels is shown, but which one varies, so it is looked up.
		string sale = new[] { "30", "72", "156" }.Single (hints => IsOpen ("Sale" + hints));
		Do ("click BuySale" + sale + "Button");
		Assert.False (IsOpen ("SalePanel"));
		Assert.False (IsOpen ("HUD"));
		// Launch clears the store controller, so the purchase fails and is logged, the HUD closes
		// and the hint count stays 0.
		Assert.Contains ("OnPurchaseFailed", Output.ToString ());
		Assert.Equal (0, PlayerPrefs.GetInt ("hints", 0));
		Assert.False (IsOpen ("Hint"));
	}

	[Fact]
	public void SolverFindsNoAnswerOnABlockedBoard ()
	{
		int[] cells = new int[36];
		// Block 221 lies on row 2, columns 0–1. Two three-cell blocks fill column 5 from top to
		// bottom, so 221 can never reach the right edge and Answer returns null.
		cells [12] = cells [13] = 221;
		cells [5] = cells [11] = cells [17] = 5013;
		cells [23] = cells [29] = cells [35] = 5313;
		Assert.Null (Answer (new GameState (cells, 221, 5, 2, 0, 0, 0)));
	}

	[Fact]
	public void AnalyticsReportStartUndoRestartHintCompleteAndEnd ()
	{
		Launch ();
		Open ("Relax", "Beginner", 1);
		Do ("press Next Button");
		// Leaving by Next logs Puzzle End for the level just left; the level field joins mode,
		// pack name and index.
		Assert.Contains ("Analytics Puzzle End {mode: Relax Mode, pack name: beginner, level: Relax Mode_beginner_1}", Output.ToString ());
		Do ("drag 221 1 0", "click UndoButton", "click RestartButton", "click YesButton", "click HintButton", "click YesButton");
		Solve ();
		Do ("click PuzzlesButton");
		foreach (string name in new[] { "Puzzle Start", "Using Undo", "Restart", "Using Hint", "Puzzle Complete", "Puzzle End" }) {
			// The closing brace is left out, so the match ignores anything after the level value.
			Assert.Contains ("Analytics " + name + " {mode: Relax Mode, pack name: beginner, level: Relax Mode_beginner_2", Output.ToString ());
		}
	}
}
