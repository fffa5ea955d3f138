/*
 * Holds one 6x6 sliding-block board as a row-major array of cell values, where 0 is empty and each
 * block fills its cells with its own value, plus the goal cell and the value of the block that
 * must reach it. The constructor copies the input grid, keeps a second copy for Reset, and builds
 * one BlockData per distinct value. Update rewrites a block's cells and its BlockData position,
 * Generate applies one TraceInfo move to a clone, and IsDone tests the goal cell. Because this
 * struct holds arrays, copies share them, so Update through any copy changes the same board; only
 * Clone makes an independent one.
 */
using UnityEngine;
using System.Collections.Generic;

public struct GameState
{
	public const int WIDTH = 6;
	public const int HEIGHT = 6;
	public readonly int[] state;
	public readonly int destX;
	public readonly int destY;
	public readonly int redBlockId;
	public int pack;
	public int level;
	public int minsteps;
	public readonly BlockData[] blocks;

	/// <summary>
	/// Snapshot of the starting grid that Reset copies back into state.
	/// </summary>
	int[] originState;

	public GameState (int[] state, int redBlockId, int destX, int destY, int pack, int level, int minsteps)
	{
		this.state = new int[state.Length];
		this.originState = new int[state.Length];
		for (int i = 0; i < state.Length; i++) {
			this.originState [i] = this.state [i] = state [i];
		}

		this.redBlockId = redBlockId;
		this.destX = destX;
		this.destY = destY;
		this.pack = pack;
		this.level = level;
		this.minsteps = minsteps;

		List<BlockData> listOfBlocks = new List<BlockData> ();
		HashSet<int> visited = new HashSet<int> ();
		// Scanning row-major, the first cell met for each value is its top-left cell, which
		// becomes the block's x and y.
		for (int i = 0; i < state.Length; i++) {
			int blockId = this.state [i];
			if (blockId != 0 && !visited.Contains (blockId)) {
				visited.Add (blockId);
				// found new block.
				int x = i % WIDTH;
				int y = i / WIDTH;
				// The last digit and the tens digit of the cell value give the id and size; for
				// 23, id is 3 and size is 2.
				int id = blockId % 10;
				int size = (blockId - id) / 10 % 10;
				bool isRedBlock = blockId == this.redBlockId;
				BlockData blockData = new BlockData (blockId, x, y, size, id, isRedBlock);
				listOfBlocks.Add (blockData);
			}
		}

		this.blocks = listOfBlocks.ToArray ();
	}

	public void Reset ()
	{
		for (int i = 0; i < originState.Length; i++) {
			state [i] = originState [i];
		}
		for (int i = 0; i < this.blocks.Length; i++) {
			this.blocks [i].x = this.blocks [i].ox;
			this.blocks [i].y = this.blocks [i].oy;
		}
	}

	/// <summary>
	/// Returns the first row-major cell holding blockId, which is the block's top-left cell; x and
	/// y stay untouched when the value is absent.
	/// </summary>
	public bool GetOldPosition (int blockId, ref int x, ref int y)
	{
		for (int i = 0; i < state.Length; i++) {
			if (state [i] == blockId) {
				x = i % WIDTH;
				y = i / WIDTH;
				return true;
			}
		}
		return false;
	}

	public BlockData? GetBlockData (int blockId)
	{
		foreach (BlockData blockData in this.blocks) {
			if (blockData.id == blockId) {
				return blockData;
			}
		}
		return null;
	}

	public static bool operator == (GameState state1, GameState state2)
	{
		return !(state1 != state2);
	}

	/// <summary>
	/// Only the red block value, goal and grid are compared; pack, level, minsteps and blocks are
	/// ignored, matching the fields GetHashCode uses.
	/// </summary>
	public static bool operator != (GameState state1, GameState state2)
	{
		if (state1.redBlockId != state2.redBlockId)
			return true;

		if (state1.destX != state2.destX || state1.destY != state2.destY)
			return true;

		if (state1.state.Length != state2.state.Length)
			return true;

		for (int i = 0; i < state1.state.Length; i++) {
			if (state1.state [i] != state2.state [i])
				return true;
		}

		return false;
	}

	public override bool Equals (object obj)
	{
		// A null or non-GameState argument makes the cast throw, which is turned into false.
		try {
			return (this == (GameState)obj);
		} catch {
			return false;
		}

	}

	public override int GetHashCode ()
	{
		int hash = this.state.Length;
		for (int i = 0; i < this.state.Length; i++) {
			// Arithmetic wraps on overflow in the default unchecked context.
			hash = hash * 314159 + this.state [i] % 100;
		}
		hash = hash * 314159 + this.redBlockId % 100;
		hash = hash * 314159 + this.destX % 100;
		hash = hash * 314159 + this.destY % 100;

		return hash;
	}

	public GameState Clone ()
	{
		return new GameState (this.state, this.redBlockId, this.destX, this.destY, this.pack, this.level, this.minsteps);
	}

	public void Display ()
	{
		Debug.Log (destX + "," + destY + " " + redBlockId + "\n");
		for (int h = 0; h < HEIGHT; h++) {
			string line = string.Empty;
			for (int w = 0; w < WIDTH; w++) {
				line += string.Format ("{0:0000} ", state [h * WIDTH + w]);
			}
			Debug.Log (line);
		}
	}

	public override string ToString ()
	{
		string str = pack + " " + level + " " + destX + " " + destY + " " + redBlockId + "\n";
		for (int h = 0; h < HEIGHT; h++) {
			for (int w = 0; w < WIDTH; w++) {
				str += state [h * WIDTH + w] + " ";
			}
			str += "\n";
		}
		return str;
	}

	public bool IsDone ()
	{
		int destTile = destY * WIDTH + destX;
		return state [destTile] == redBlockId;
	}

	/// <summary>
	/// Clears every cell of the block, then fills w cells rightward from (newX, newY) when the
	/// block is wider than tall, otherwise h cells downward, so a square block is laid vertically.
	/// Assumes the new placement lies on the board, then moves the matching BlockData to the new
	/// corner.
	/// </summary>
	public void Update (BlockData blockData, int newX, int newY)
	{
		// clear old position.
		for (int i = 0; i < state.Length; i++) {
			if (state [i] == blockData.id) {
				state [i] = 0;
			}
		}

		// fill by new x and y
		if (blockData.w > blockData.h) {
			for (int i = 0; i < blockData.w; i++) {
				int xx = newY * WIDTH + i + newX;
				state [xx] = blockData.id;
			}
		} else {
			for (int i = 0; i < blockData.h; i++) {
				int xx = (newY + i) * WIDTH + newX;
				state [xx] = blockData.id;
			}
		}

		for (int i = 0; i < blocks.Length; i++) {
			if (blocks [i].id == blockData.id) {
				blocks [i].x = newX;
				blocks [i].y = newY;
			}
		}
	}

	/// <summary>
	/// Moves block ti.blockId by ti.count cells on a clone and returns it, leaving this state
	/// untouched; a block at (1,2) with dir 3 and count 2 ends at (3,2). An unknown block or dir
	/// returns the unchanged clone.
	/// </summary>
	public GameState Generate (TraceInfo ti)
	{
		GameState generatedState = Clone ();
		BlockData? bd = generatedState.GetBlockData (ti.blockId);

		if (bd != null) {
			int oX = bd.Value.x;
			int oY = bd.Value.y;

		
			switch (ti.dir) {
			case 0: // DOWN
				generatedState.Update (bd.Value, oX, oY + ti.count);
				break;
			case 1: // LEFT
				generatedState.Update (bd.Value, oX - ti.count, oY);
				break;
			case 2: // UP
				generatedState.Update (bd.Value, oX, oY - ti.count);
				break;
			case 3: // RIGHT
				generatedState.Update (bd.Value, oX + ti.count, oY);
				break;
			}
		}

		return generatedState;
	}
}
