using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One move of a block: its id and the signed number of cells it moved along its axis.
/// </summary>
public struct Step
{
	public int blockId;
	public int step;

	public Step (int blockId, int step)
	{
		this.blockId = blockId;
		this.step = step;
	}
}

/// <summary>
/// The moves of the current puzzle, newest on top, for undo and the move counter.
/// </summary>
public class HistoryManager : MonoBehaviour
{
	public static HistoryManager instance;
	private Stack<Step> steps = new Stack<Step> ();

	private void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
	}

	public void Push (Step step)
	{
		steps.Push (step);
	}

	public Step Pop ()
	{
		return steps.Pop ();
	}

	public int CountSteps ()
	{
		return steps.Count;
	}

	public void Clear ()
	{
		steps.Clear ();
	}
}
