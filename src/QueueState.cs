/*
 * Search node for breadth-first solving: it pairs a cloned game state with the ordered list of
 * moves taken from the start to reach it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Temporary object for BFS algorithm
/// </summary>
public struct QueueState
{
    public GameState state;
    public List<TraceInfo> traces;

    public QueueState(GameState state)
    {
        // Cloning keeps later changes to the caller's state from altering this stored node.
        this.state = state.Clone();
        this.traces = new List<TraceInfo>();
    }
    public QueueState(GameState state, List<TraceInfo> traces, int blockId, int dir, int count)
    {
        this.state = state.Clone();
        // The parent's list is copied before appending, so sibling nodes share the prefix without
        // seeing each other's moves. For example, a parent with 2 traces yields a child with 3
        // while the parent keeps 2.
        this.traces = new List<TraceInfo>(traces);
        this.traces.Add(new TraceInfo(dir, blockId, count));
    }

    public void Display()
    {
        System.Console.WriteLine("step:" + this.traces.Count);
		Debug.Log("step:" + this.traces.Count);
        if (this.traces != null)
        {
            foreach (var item in this.traces)
            {
                System.Console.WriteLine(item);
				Debug.Log(item);
            }
        }
        else
        {
            System.Console.WriteLine("trace is null");
			Debug.Log("trace is null");
        }
        this.state.Display();
    }
}
