/*
 * Drives one puzzle screen on top of BoardScene: it shows the level, pack and stored hint count,
 * checks whether the red block reached the goal, stores the best step count per level in
 * PlayerPrefs, and runs the hint solver while hint mode is on. Buttons go through
 * ShowGeneralPopup, which records a popupType code; the Yes handler then acts on it (1 disable
 * hint, 2 leave puzzle, 3 restart, 4 open a sale panel, 5 start a hint). Level changes go through
 * ChangePuzzle or SetupNewLevel, which clean up, change LevelManager's selection and rebuild.
 * Analytics custom events report starts, ends, completions, hints, undos and restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Analytics;


public class GameplayScene : BoardScene
{
	public GameObject nextButton;
	public GameObject prevButton;
	public Text levelText;
	public Text packText;
	public Image packNameImg;
	public Sprite[] packNameSpr;
	public Text hintCountText;

	public GameObject generalPopup;
	public Text generalPopupTitle;
	public Image generalPopupImg;
	public Sprite[] generalPopupSpr;
	public Text generalPopupDescription;
	public GameObject hud;

	/// <summary>
	/// Direction of the pending puzzle change, set by NextLevel or PrevLevel and read by
	/// ChangePuzzle, possibly after the confirm popup.
	/// </summary>
	private bool toNextPuzzle = false;
	private bool toPreviousPuzzle = false;
	/// <summary>
	/// Best step count stored for this level when it was set up; 0 means no record.
	/// </summary>
	protected int previousRecord;
	
	/// <summary>
	/// Code of the popup currently shown, read by the Yes and No handlers.
	/// </summary>
	protected int popupType;

	public Transform successBuyPanel;

	/// <summary>
	/// Points at the instance whose Awake ran most recently, so other scripts can reach the scene.
	/// </summary>
	public static GameplayScene instance;


	/// <summary>
	/// Reports a puzzle end whenever the component is disabled.
	/// </summary>
	protected void OnDisable()
	{
		AnalyzePuzzleEnd ();

	}

	private void Awake()
    {
        instance = this;
    }

	protected override void Init ()
	{
		base.Init ();
		loadingTextObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
		generalPopup.SetActive (false);
		hud.SetActive (false);
		
		
		// The hint count lives in PlayerPrefs under hints and reads as 0 when nothing is stored.
		hintCountText.text = "" + PlayerPrefs.GetInt("hints", 0);
	}

	protected override void SetupLevel ()
	{
		base.SetupLevel ();
		levelText.text = "" + (LevelManager.instance.selectedLevel + 1);
		packText.text = LevelManager.instance.selectedPackName;
		// Prev shows from the second level on and Next up to the one before last, so the ±1 in
		// ChangePuzzle stays inside the pack.
		prevButton.SetActive (LevelManager.instance.selectedLevel > 0);
		nextButton.SetActive (LevelManager.instance.selectedLevel < LevelManager.instance.selectedPack.Length - 1);
		// Picks the title sprite by pack name, so packNameSpr needs five entries in this order;
		// any other name keeps the previous sprite.
		if(packText.text == "beginner")
        {
			packNameImg.GetComponent<Image>().sprite = packNameSpr[0];
        }
		else if(packText.text == "intermediate")
        {
			packNameImg.GetComponent<Image>().sprite = packNameSpr[1];
        }
		else if(packText.text == "advanced")
        {
			packNameImg.GetComponent<Image>().sprite = packNameSpr[2];
        }
		else if(packText.text == "expert")
        {
			packNameImg.GetComponent<Image>().sprite = packNameSpr[3];
        }
		else if(packText.text == "tutorial")
        {
			packNameImg.GetComponent<Image>().sprite = packNameSpr[4];
        }
		packNameImg.SetNativeSize();
		

		// The level ID string is the PlayerPrefs key for the best step count.
		previousRecord = PlayerPrefs.GetInt (LevelManager.instance.selectedLevelID, 0);
		AnalyzePuzzleStart ();
	}

	/// <summary>
	/// Waits two seconds, then tears down the board, advances the selection and builds the next
	/// level, in that order.
	/// </summary>
	protected virtual IEnumerator SetupNewLevel ()
	{
		yield return new WaitForSeconds (2f);
		CleanUpLevel ();
		SelectNextLevel ();
		SetupLevel ();
	}

	/// <summary>
	/// After a pack's last level, selection moves to level 0 of the next pack in the cycle
	/// beginner, intermediate, advanced, expert, back to beginner; tutorial keeps its name and only
	/// restarts at level 0.
	/// </summary>
	protected void SelectNextLevel ()
	{
		// selected level.
		if (LevelManager.instance.selectedLevel == LevelManager.instance.selectedPack.Length -1) {
			if(LevelManager.instance.selectedPackName == "beginner")
            {
				LevelManager.instance.selectedPackName = "intermediate";
            }
			else if(LevelManager.instance.selectedPackName == "intermediate")
            {
				LevelManager.instance.selectedPackName = "advanced";
            }
			else if(LevelManager.instance.selectedPackName == "advanced")
            {
				LevelManager.instance.selectedPackName = "expert";
            }
			else if(LevelManager.instance.selectedPackName == "expert")
            {
				LevelManager.instance.selectedPackName = "beginner";
            }
			LevelManager.instance.selectedLevel = 0;
		} else {
			LevelManager.instance.selectedLevel ++;
		}
	}

	public override void ShowHUD ()
	{
		blurLayer.SetActive (true);
		hud.SetActive (true);
		Handheld.StartActivityIndicator();
	}

	public override void HideHUD ()
	{
		if (blurLayer == null) {
			Debug.Log ("blurLayer is null");
		} else {

			blurLayer.SetActive (false);
			hud.SetActive (false);
		}
		Handheld.StopActivityIndicator();
	}

	/// <summary>
	/// Refreshes the hint label every frame so purchases and hint use show without explicit calls.
	/// </summary>
	void Update()
    {
		hintCountText.text = "" + PlayerPrefs.GetInt("hints", 0);
    }

	public override void Checking ()
	{
		// A record is written when none exists or the new count is lower: with 12 stored, solving
		// in 9 saves 9 while 15 keeps 12.
		if (LevelManager.instance.selectedGameState.IsDone ()) {
			Debug.Log ("Congrats");
			string key = LevelManager.instance.selectedLevelID;
			int stepCount = HistoryManager.instance.CountSteps ();
			int currentPuzzle = PlayerPrefs.GetInt (key, 0);

			if (currentPuzzle <= 0 || currentPuzzle > stepCount) {
				PlayerPrefs.SetInt (key, stepCount);
				Debug.Log (key + " 123");
			}

		

			// block all touch event.
			foreach (GameObject blockObject in blockObjects) {
				// Disabling every collider stops further drags once the puzzle is solved.
				blockObject.GetComponent<BoxCollider2D> ().enabled = false;
			}
			// The red block slides 5 units right; the completion event then reports currentPuzzle,
			// the record read before the write.
			Vector2 newPos = new Vector2(redBlock.transform.position.x + 5f, redBlock.transform.position.y);
			StartCoroutine(EndGameAnimate(redBlock, newPos));

			// analyze
			AnalyzePuzzleComplete (stepCount, currentPuzzle);
		}

		if (HistoryManager.instance.CountSteps () > 0) {
			resetBtn.interactable = true;
			undoBtn.interactable = true;
		}
		// Steps the solver from the current state and the previous queueState; when it yields a
		// result its traces drive UpdateHint, and undo is disabled while the hint is followed.
		if (hintMode) {
			IEnumerator<QueueState?> solve = Solver.Solve (LevelManager.instance.selectedGameState, queueState);
			while (solve.MoveNext()) {
				if (solve.Current != null) {
					break;
				}
				queueState = solve.Current;
			}
			queueState = solve.Current;
			if (queueState != null) {
				traces = queueState.Value.traces;
				UpdateHint ();
				undoBtn.interactable = false;
			}
		}
	}

	public override void EnableHintMode ()
	{
		int hintCount = PlayerPrefs.GetInt ("hints", 0);
		// With no hints left the store popup (4) is offered; otherwise one hint is spent before
		// the base class enters hint mode.
		if (hintCount < 1) {
			ShowGeneralPopup ("Go to Store", "You are out of hints.\nWould you like to check our discount?", 4);
		} else {
			// The label is set before the decrement, but Update rewrites it on the next frame.
			hintCountText.text = "" + PlayerPrefs.GetInt("hints", 0);
			PlayerPrefs.SetInt("hints", hintCount - 1);
			base.EnableHintMode ();
			AnalyzeUsingHint ();
		}
	}

	public void NextLevel ()
	{
		SoundManager.instance.PlayClickFx ();
		toNextPuzzle = true;
		toPreviousPuzzle = false;
		// Only a puzzle with moves made or an active hint asks for confirmation (popup 2); a fresh
		// puzzle changes at once.
		if (HistoryManager.instance.CountSteps () > 0 || hintMode) {
			ShowGeneralPopup ("Confirm", "Do you want to leave the current puzzle ?", 2);
		} else {
			ChangePuzzle();
		}
	}

	public void PrevLevel()
	{
		SoundManager.instance.PlayClickFx ();
		toNextPuzzle = false;
		toPreviousPuzzle = true;
		if (HistoryManager.instance.CountSteps () > 0 || hintMode) {
			ShowGeneralPopup ("Confirm", "Do you want to leave the current puzzle ?", 2);
		} else {
			ChangePuzzle();
		}
	}

	public void HandleHintSelected ()
	{
		SoundManager.instance.PlayClickFx ();
		// In hint mode the popup asks to turn the hint off (1); otherwise it offers one (5), which
		// only spends a hint after Yes.
		if (hintMode) {
			ShowGeneralPopup ("Confirm", "Are you sure you want to disable the current hint?", 1);
		} else {
			ShowGeneralPopup ("Hint in Progress", "Do you want to use the puzzle hint?", 5);
		}
	}

	public void HandleResetSelected ()
	{
		SoundManager.instance.PlayClickFx ();
		ShowGeneralPopup ("Confirm", "The puzzle will reset and moves for this puzzle will also reset. Would you like to do that?", 3);
		// An ad is requested along with the restart confirmation.
		BaseService._instance.ShowAds(false, true, false);
	}

	public virtual void HandleUndoSelected ()
	{
		SoundManager.instance.PlayClickFx ();
		// check history
		if (HistoryManager.instance.CountSteps () <= 0 || blockMoving) {
			// Nothing to undo, or a block still animating, leaves the board as it is.
			return;
		}
		// pop one step.
		Step step = HistoryManager.instance.Pop ();

		// find block data
		BlockData? blockData = LevelManager.instance.selectedGameState.GetBlockData (step.blockId);
		if (blockData == null) {
			return;
		}

		// find block gameobject
		GameObject blockObject = blockObjects.Find (delegate (GameObject o) {
			// Block objects are matched by name, which is the block id as text.
			return o.name == "" + blockData.Value.id;
		});

		// update state
		BlockData newBlockData = blockData.Value.Clone ();
		// The step is reversed along the block's axis: a horizontal block at x 3 undone by a step
		// of 2 returns to x 1; any other block moves back in y.
		if (blockData.Value.w > blockData.Value.h) {
			newBlockData.x -= step.step;
		} else {
			newBlockData.y -= step.step;
		}

		// re build
		Vector3 newPosition = GetBlockPosition (newBlockData);
		// selectedGameState returns a struct copy that shares the grid and block arrays, so the
		// Update that follows changes the stored level.
		StartCoroutine (SmoothAnimation (blockObject, newPosition));
		// update back state.
		LevelManager.instance.selectedGameState.Update (newBlockData, newBlockData.x, newBlockData.y);
	

		// disable undo if needed
		if (HistoryManager.instance.CountSteps () == 0) {
			// Once history is empty, reset and undo are both greyed out.
			resetBtn.interactable = false;
			undoBtn.interactable = false;
		}

		// update hint
		if (hintMode) {
			Debug.Log ("update hint");
			UpdateHint ();
		}

		// analyze
		AnalyzeUsingUndo ();
	}

	/// <summary>
	/// Shows the same restart confirmation as HandleResetSelected but logs a restart event instead
	/// of requesting an ad.
	/// </summary>
	public void HandleRestartSelected ()
	{

		
		SoundManager.instance.PlayClickFx ();
		ShowGeneralPopup ("Confirm", "The puzzle will reset and moves for this puzzle will also reset. Would you like to do that?", 3);

		// analyze
		AnalyzeUsingRestart ();
	}

	public void HandlePuzzlesSelected ()
	{
		SoundManager.instance.PlayClickFx ();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Pack");
    }

	public void HandleGeneralPopupYesSelected ()
	{
		SoundManager.instance.PlayClickFx ();
		generalPopup.SetActive (false);
		blurLayer.SetActive (false);
		// Acts on the code saved by ShowGeneralPopup after closing the popup and blur.
		switch (popupType) {
		case 1: // turn off hint.
			DisableHintMode ();
			break;
		case 2: // leave puzzle.
			ChangePuzzle ();
			break;
		case 3: // restart
			// Restart animates blocks toward the ox/oy kept in BlockData; history and grid are
			// then reset so undo cannot replay moves from before the restart.
			StartCoroutine (Restart ());
			DisableHintMode ();
			// clean up history
			HistoryManager.instance.Clear ();
			// reset and set minstep
			resetBtn.interactable = false;
			undoBtn.interactable = false;
			LevelManager.instance.selectedGameState.Reset ();

			break;
		case 4: // go to store
			// Random.Range with int bounds excludes 3, so one of saleTransform[0..2] is shown.
			int saleType = UnityEngine.Random.Range(0, 3);
			panelSale.gameObject.SetActive(true); 
			saleTransform[saleType].gameObject.SetActive(true);
			break;
		case 5:
			EnableHintMode();
			break;
		}
	}

	public Transform[] saleTransform;
	public Transform panelSale;

	/// <summary>
	/// Each sale button buys through Purchaser, hides the panel and every sale variant, and
	/// refreshes the hint label.
	/// </summary>
	public void OnBuySale30()
    {
		Purchaser.instance.Buy30SaleHints();
		panelSale.gameObject.SetActive(false); 
		for(int i = 0; i < saleTransform.Length; i++)
        {
			saleTransform[i].gameObject.SetActive(false);
        }
		hintCountText.text = "" + PlayerPrefs.GetInt("hints", 0);
    }

	public void OnBuySale72()
    {
		Purchaser.instance.Buy72SaleHints();
		panelSale.gameObject.SetActive(false); 
		for(int i = 0; i < saleTransform.Length; i++)
        {
			saleTransform[i].gameObject.SetActive(false);
        }
		hintCountText.text = "" + PlayerPrefs.GetInt("hints", 0);
    }
	
	public void OnBuySale156()
    {
		Purchaser.instance.Buy156SaleHints();
		panelSale.gameObject.SetActive(false); 
		for(int i = 0; i < saleTransform.Length; i++)
        {
			saleTransform[i].gameObject.SetActive(false);
        }
		hintCountText.text = "" + PlayerPrefs.GetInt("hints", 0);
    }

	public void HandleGeneralPopupNoSelected ()
	{
		SoundManager.instance.PlayClickFx ();
		// Declining keeps the current situation and only unlocks blocks according to the popup
		// type.
		HideGeneralPopup(popupType);
	}

	protected override void ShowCongratsPopup ()
	{
		base.ShowCongratsPopup ();
		BaseService._instance.ShowAds(false, true, false);
	}

	/// <summary>
	/// Sets popupType before showing so the Yes and No handlers know the pending action, and locks
	/// all blocks while the popup is up; titles other than the three known ones keep the last
	/// sprite.
	/// </summary>
	protected void ShowGeneralPopup (string title, string description, int type)
	{
		popupType = type;
		generalPopupTitle.text = title;
		if(generalPopupTitle.text == "Confirm")
        {
			generalPopupImg.GetComponent<Image>().sprite = generalPopupSpr[0];
        }
		else if(generalPopupTitle.text == "Go to Store")
        {
			generalPopupImg.GetComponent<Image>().sprite = generalPopupSpr[1];
        }
		else if(generalPopupTitle.text == "Hint in Progress")
        {
			generalPopupImg.GetComponent<Image>().sprite = generalPopupSpr[2];
			
        }
			
		generalPopupImg.SetNativeSize();
		generalPopupDescription.text = description;
		blurLayer.SetActive (true);
		generalPopup.SetActive (true);
		LockAllBlocks ();
	}

	protected void HideGeneralPopup (int type)
	{
		blurLayer.SetActive (false);
		generalPopup.SetActive (false);
		switch (type) {
		// Declining to turn off a hint (1) unlocks only the block of the first hint trace; every
		// other type unlocks all blocks.
		case 1:
			UnlockBlock (traces [0].blockId);
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			UnlockAllBlocks ();
			break;
		}
	}

	/// <summary>
	/// Shows the disable-hint confirmation as type 1 without changing the popup image.
	/// </summary>
	protected void ShowLeavePuzzlePopup ()
	{
		popupType = 1;
		generalPopupTitle.text = "Confirm";
		generalPopupDescription.text = "Are you sure you want to disable the current hint?";
		blurLayer.SetActive (true);
		generalPopup.SetActive (true);
		LockAllBlocks ();
	}

	protected void HideLeavePuzzlePopup ()
	{
	}

	/// <summary>
	/// Each analytics event carries mode, pack name and level ID.
	/// </summary>
	protected void AnalyzePuzzleStart ()
	{
		string eventName = "Puzzle Start";
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("mode", LevelManager.instance.selectedMode);
		param.Add ("pack name", LevelManager.instance.selectedPackName);
		param.Add ("level", LevelManager.instance.selectedLevelID);

		Analytics.CustomEvent (eventName, param);
	}

	protected void AnalyzePuzzleEnd ()
	{
		string eventName = "Puzzle End";
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("mode", LevelManager.instance.selectedMode);
		param.Add ("pack name", LevelManager.instance.selectedPackName);
		param.Add ("level", LevelManager.instance.selectedLevelID);

		Analytics.CustomEvent (eventName, param);
	}

	/// <summary>
	/// previousRecord here is the parameter, not the field.
	/// </summary>
	protected void AnalyzePuzzleComplete (int step, int previousRecord)
	{
		string eventName = "Puzzle Complete";
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("mode", LevelManager.instance.selectedMode);
		param.Add ("pack name", LevelManager.instance.selectedPackName);
		param.Add ("level", LevelManager.instance.selectedLevelID);
		param.Add ("steps", step);
		param.Add ("previous record", previousRecord);

		Analytics.CustomEvent (eventName, param);
	}

	protected void AnalyzeUsingHint ()
	{
		string eventName = "Using Hint";
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("mode", LevelManager.instance.selectedMode);
		param.Add ("pack name", LevelManager.instance.selectedPackName);
		param.Add ("level", LevelManager.instance.selectedLevelID);


		Analytics.CustomEvent (eventName, param);
	}

	protected void AnalyzeUsingUndo ()
	{
		string eventName = "Using Undo";
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("mode", LevelManager.instance.selectedMode);
		param.Add ("pack name", LevelManager.instance.selectedPackName);
		param.Add ("level", LevelManager.instance.selectedLevelID);


		Analytics.CustomEvent (eventName, param);
	}

	protected void AnalyzeUsingRestart ()
	{
		string eventName = "Restart";
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param.Add ("mode", LevelManager.instance.selectedMode);
		param.Add ("pack name", LevelManager.instance.selectedPackName);
		param.Add ("level", LevelManager.instance.selectedLevelID);


		Analytics.CustomEvent (eventName, param);
	}

	/// <summary>
	/// Each frame moves every block's root toward its starting position at inverseMoveTime units
	/// per second; a block counts as finished once its squared distance is within float.Epsilon or
	/// when it has no data, and the loop ends when all finish in the same frame.
	/// </summary>
	protected IEnumerator Restart ()
	{
		int finish = 0;
		while (finish < blockObjects.Count) {
			finish = 0;
			foreach (GameObject blockObject in blockObjects) {
				// Block object names must parse as integers, otherwise int.Parse throws.
				int blockId = int.Parse (blockObject.name);
				BlockData? bd = LevelManager.instance.selectedGameState.GetBlockData (blockId);
				if (bd == null) {
					finish++;
				} else {
					BlockData b = bd.Value.Clone ();
					b.x = b.ox;
					b.y = b.oy;
					 
					Vector3 newPosition = GetBlockPosition(b);
					float sqrRemainingDistance = (blockObject.transform.position - newPosition).sqrMagnitude;

					if (sqrRemainingDistance > float.Epsilon) {
						blockObject.transform.root.position = Vector3.MoveTowards (blockObject.transform.root.position, newPosition, inverseMoveTime * Time.deltaTime);
					} else {
						finish ++;
					}
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Records the end of the current puzzle, tears down the board, moves one level in the pending
	/// direction and builds it, then requests an ad.
	/// </summary>
	private void ChangePuzzle()
	{
		AnalyzePuzzleEnd();
		CleanUpLevel();
		if(toNextPuzzle)
			LevelManager.instance.selectedLevel++;
		else if(toPreviousPuzzle)
			LevelManager.instance.selectedLevel--;
		SetupLevel();
		BaseService._instance.ShowAds(false, true, false);
	}
}
