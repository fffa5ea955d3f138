using System.Collections.Generic;

/// <summary>
/// Breadth-first search for a shortest move sequence that brings the red block to the exit.
/// </summary>
public class Solver
{
	/// <summary>
	/// Yields null once per searched board, then a shortest solution, and stops; it just ends when
	/// there is none. If previous's moves after the first, replayed on state, legally reach
	/// previous's final board, they are yielded without a search.
	/// </summary>
	public static IEnumerator<QueueState?> Solve (GameState state, QueueState? previous)
	{
		if (previous != null && previous.Value.traces != null && previous.Value.traces.Count > 0) {
			List<TraceInfo> rest = previous.Value.traces.GetRange (1, previous.Value.traces.Count - 1);
			GameState board = state;
			bool legal = true;
			foreach (TraceInfo ti in rest) {
				if (!Moves (board).Contains (ti)) {
					legal = false;
					break;
				}
				board = board.Generate (ti);
			}
			if (legal && board == previous.Value.state) {
				QueueState answer = new QueueState (board);
				answer.traces.AddRange (rest);
				yield return answer;
				yield break;
			}
		}

		Queue<QueueState> queue = new Queue<QueueState> ();
		HashSet<GameState> visited = new HashSet<GameState> ();
		queue.Enqueue (new QueueState (state));
		visited.Add (state);
		while (queue.Count > 0) {
			QueueState node = queue.Dequeue ();
			if (node.state.IsDone ()) {
				yield return node;
				yield break;
			}
			yield return null;
			foreach (TraceInfo ti in Moves (node.state)) {
				GameState next = node.state.Generate (ti);
				if (visited.Add (next)) {
					queue.Enqueue (new QueueState (next, node.traces, ti.blockId, ti.dir, ti.count));
				}
			}
		}

		// Every legal move of board: a block slides 1 or more empty cells along its own axis.
		List<TraceInfo> Moves (GameState board)
		{
			List<TraceInfo> moves = new List<TraceInfo> ();
			foreach (BlockData b in board.blocks) {
				bool horizontal = b.w > b.h;
				for (int dir = horizontal ? 1 : 0; dir < 4; dir += 2) {
					for (int count = 1; ; count++) {
						int x = dir == 1 ? b.x - count : dir == 3 ? b.x + b.w - 1 + count : b.x;
						int y = dir == 2 ? b.y - count : dir == 0 ? b.y + b.h - 1 + count : b.y;
						if (x < 0 || x >= GameState.WIDTH || y < 0 || y >= GameState.HEIGHT || board.state [y * GameState.WIDTH + x] != 0) {
							break;
						}
						moves.Add (new TraceInfo (dir, b.id, count));
					}
				}
			}
			return moves;
		}
	}
}
