/*
 * Loads every puzzle pack once and keeps the current selection across scenes. Awake keeps the
 * first instance, parses the five text resources into GameState arrays keyed by file name, and
 * survives scene loads, while later copies destroy themselves. The selected pack, level and level
 * ID are computed from selectedMode, selectedPackName and selectedLevel on each access, so an
 * unknown pack name or out-of-range level throws there.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;
	public int selectedLevel = 0;
	public Dictionary<string, GameState[]> packs = new Dictionary<string, GameState[]> ();
	public string selectedMode = string.Empty;
	public string selectedPackName = string.Empty;

	public GameState[] selectedPack {
		get {
			return packs [selectedPackName];
		}
	}

	public GameState selectedGameState {
		get {
			return selectedPack [selectedLevel];
		}
	}

	/// <summary>
	/// Used as the PlayerPrefs key for the best step count; mode m, pack beginner and level 4 give
	/// m_beginner_4.
	/// </summary>
	public string selectedLevelID {
		get {
			return selectedMode + "_" +  selectedPackName + "_" + selectedLevel;
		}
	}

	private void Awake ()
	{
		//Check if instance already exists
		if (instance == null) {

			instance = this;
			InitLevels ();
		} else if (instance != this) {
			Destroy (gameObject);    
		}

		DontDestroyOnLoad (gameObject);
	}

	private void InitLevels ()
	{
		string[] files = {"beginner", "intermediate", "advanced", "expert", "tutorial"};
		foreach (string file in files) {
			TextAsset text = Resources.Load (file) as TextAsset;
			GameState[] packs = Parse (text.text);
			this.packs.Add (file, packs);
		}
	}

	/// <summary>
	/// Expects each puzzle as a header of six numbers (pack, level, minsteps, destX, destY,
	/// redBlockId) followed by six rows of six cell values. A header met at a multiple of seven
	/// counted lines first adds the previous puzzle if valid; a line without six numbers, such as a
	/// blank one, also adds it and restarts the count.
	/// </summary>
	private GameState[] Parse (string text)
	{
		List<GameState> listOfStates = new List<GameState> ();
		string[] lines = text.Split (new char[]{ '\n' });

		int pack = -1;
		int level = -1;
		int minsteps = -1;
		int destX = -1;
		int destY = -1;
		int redBlockId = -1;
		// One buffer is reused for every puzzle; the GameState constructor copies it, so later
		// parsing leaves stored puzzles unchanged.
		int[] state = new int[GameState.WIDTH * GameState.HEIGHT];
		int stateParseIndex = 0;
		int lineCount = 0;
		foreach (string line in lines) {
			string str = line.Trim ();
			string[] numbers = str.Split (new char[]{ ' ' });
			if (numbers.Length == 6 && (lineCount % 7) == 0) {
				if (IsValid (state, pack, level, minsteps, destX, destY, redBlockId)) {

					GameState gameState = new GameState (state, redBlockId, destX, destY, pack, level, minsteps);
					listOfStates.Add (gameState);
					Reset (state, ref pack, ref level, ref minsteps, ref destX, ref destY, ref redBlockId);
					stateParseIndex = 0;
				}

				// parse line.
				pack = int.Parse (numbers [0]); 
				level = int.Parse (numbers [1]); 
				minsteps = int.Parse (numbers [2]);
				destX = int.Parse (numbers [3]);
				destY = int.Parse (numbers [4]);
				redBlockId = int.Parse (numbers [5]);
				lineCount++;
			} else if (numbers.Length == 6) {
				for (int i = 0; i < numbers.Length; i++) {
					// Values beyond the 36th cell are ignored.
					if (stateParseIndex < GameState.WIDTH * GameState.HEIGHT) {
						state [stateParseIndex++] = int.Parse (numbers [i]);
					}
				}
				lineCount++;
			} else if (IsValid (state, pack, level, minsteps, destX, destY, redBlockId)) {
				// EOF
				GameState gameState = new GameState (state, redBlockId, destX, destY, pack, level, minsteps);
				listOfStates.Add (gameState);
				Reset (state, ref pack, ref level, ref minsteps, ref destX, ref destY, ref redBlockId);
				stateParseIndex = 0;
				lineCount = 0;
			}
		}

		return listOfStates.ToArray ();
	}

	/// <summary>
	/// Filling with -1 makes IsValid fail until a new header and full board are read, so the same
	/// puzzle is not added twice.
	/// </summary>
	private void Reset (int[] state, ref int pack, ref int level, ref int minsteps, ref int destX, ref int destY, ref int redBlockId)
	{
		for (int i = 0; i < GameState.WIDTH * GameState.HEIGHT; i++) {
			state [i] = -1;
		}
		pack = level = minsteps = destX = destY = redBlockId = -1;
	}

	/// <summary>
	/// Accepts a puzzle only when every cell is in 0..9999, pack, level and minsteps are
	/// non-negative, the goal lies on the 6x6 board and the red block value is in 0..9999.
	/// </summary>
	private bool IsValid (int[] state, int pack, int level, int minsteps, int destX, int destY, int redBlockId)
	{
		// validate blockId and destination.
		for (int i = 0; i < state.Length; i++) {
			int blockId = state [i];
			if (blockId < 0 || blockId > 9999) {
				return false;
			}
		}

		// validate x y, step, etc.
		return pack >= 0 &&
		level >= 0 &&
		minsteps >= 0 &&
		destX >= 0 && destX <= 5 &&
		destY >= 0 && destY <= 5 &&
		redBlockId >= 0 && redBlockId <= 9999;
		
		
	}
}
