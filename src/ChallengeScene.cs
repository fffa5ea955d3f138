/*
 * Adds move counting and star ratings on top of the shared gameplay scene. At setup it shows the
 * saved best rating and the record text, and it may show a rate panel. After each check or undo it
 * refreshes the move count from the history. The congratulations popup rates the solve against the
 * level's minimum steps. Next and retry rebuild the level, and ads are requested on next, and on
 * retry from the third retry on.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeScene : GameplayScene {

  public GameObject rank;
  public Text movesText;
  public Text recordText;
  public GameObject moves;
  public GameObject records;
  private int timeRetry = 0;
  public GameObject stars;
  public GameObject contents;
  public Transform ratePanel;

  /// <summary>
  /// Lets the navigator know Challenge was the scene being left.
  /// </summary>
  protected virtual void OnDestroy() {
    SceneNavigator.instance.prevScene = "Challenge";
  }

  override protected void Init() {
    base.Init();
    // The retry counter is reset only here, so it counts up across levels until the scene is set
    // up again.
    timeRetry = 0;
    movesText = moves.GetComponent<Text> ();
    recordText = records.GetComponent<Text> ();
    SceneNavigator.instance.currentScene = "Challenge";
  }

  override protected void SetupLevel() {
    base.SetupLevel();
    rank.SetActive(false);
    // Read the number of previous record, 0 means no stars
    int savedRecord = PlayerPrefs.GetInt(LevelManager.instance.selectedLevelID, 0);
    // minimum number of steps
    int numberOfPerfectMoves = LevelManager.instance.selectedGameState.minsteps;
    // refresh the stars of current level
    if (savedRecord > 0) {
      rank.SetActive(true);
      string rankStarTextureName = GetStarsTextureName(savedRecord, numberOfPerfectMoves);
      Image rankImage = rank.GetComponent<Image>();
      rankImage.sprite = Resources.Load<Sprite>(rankStarTextureName);
    }
    // refresh the record text
    recordText.text = "" + (previousRecord != 0 ? "" + previousRecord : "--") + "/" + numberOfPerfectMoves; 
    // refresh moves text
    movesText.text = "0";
    
    // The rate panel appears only when the "Rated" key exists and the service reports that its own
    // rate popup is not to be shown.
    if (PlayerPrefs.HasKey("Rated")) {
      if (!BaseService._instance.isShowRatePopup()) {
        ratePanel.gameObject.SetActive(true);
      }
    }
  }

  override protected void ShowCongratsPopup() {
    base.ShowCongratsPopup();
    // get the number of moves to solve the level from History Scene
    int actualNumberOfMoves = HistoryManager.instance.CountSteps();
    int perfectNumberOfMoves = LevelManager.instance.selectedGameState.minsteps;
    string rankStarsName = GetStarsTextureName(actualNumberOfMoves, perfectNumberOfMoves);
    // Rank Stars count
    Image starImage = stars.GetComponent<Image>();
    starImage.sprite = Resources.Load<Sprite>(rankStarsName);
    // Move counts
    Text starText = contents.GetComponent<Text>();
    starText.text = "You solved this puzzle in " + (actualNumberOfMoves) + " moves\n\n";
    starText.text += "Perfect move: " + (perfectNumberOfMoves) + " moves\n";
    starText.text += "Previous record: " + (previousRecord != 0 ? "" + previousRecord : "--") + " moves\n";
  }

  /*
   * check moves
   */
  override public void Checking() {
    base.Checking();
    movesText.text = "" + HistoryManager.instance.CountSteps();
  }

  override public void HandleUndoSelected() {
    base.HandleUndoSelected();
    movesText.text = "" + HistoryManager.instance.CountSteps();
  }

  /// <summary>
  /// The order matters: the current level is cleaned up before the next one is selected and built.
  /// </summary>
  public void HandleNextSelected() {
    // switch to the next puzzle
    CleanUpLevel();
    SelectNextLevel();
    SetupLevel();
    // Remove congrats pop up
    congratsMenu.SetActive(false);
    blurLayer.SetActive(false);
    SoundManager.instance.PlayClickFx();
    BaseService._instance.ShowAds(false, true, false);
  }
  
  /*
   * Press Retry to solve the puzzle once more
   */
  public void HandleRetrySelected() {
    this.timeRetry++;
    // Ads are requested on the third retry and on every retry after that.
    if (this.timeRetry >= 3){
      BaseService._instance.ShowAds(false, true, false);
    }
    congratsMenu.SetActive(false);
    blurLayer.SetActive(false);
    CleanUpLevel();
    SetupLevel();
    movesText.text = "" + HistoryManager.instance.CountSteps();
    SoundManager.instance.PlayClickFx();
  }

  /*
   * Get texture name
   */
  private string GetStarsTextureName(int numberOfMoves, int numberOfPerfectMoves) {
    string rank;
    if (numberOfMoves <= numberOfPerfectMoves) {
      rank = "cellstar3";
    } else if ((float) (numberOfMoves - numberOfPerfectMoves) / numberOfPerfectMoves < 0.4f) {
      rank = "cellstar2";
    } else {
      rank = "cellstar1";
    }
    return rank;
  }
}
