/// <summary>
/// One move of a solution: block blockId slides count cells in dir (0 down, 1 left, 2 up, 3 right).
/// </summary>
public struct TraceInfo
{
	public int dir;
	public int blockId;
	public int count;

	public TraceInfo (int dir, int blockId, int count)
	{
		this.dir = dir;
		this.blockId = blockId;
		this.count = count;
	}

	public override string ToString ()
	{
		return "block " + blockId + " dir " + dir + " count " + count;
	}
}
