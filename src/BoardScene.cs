using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The board of a puzzle screen: builds one block object per BlockData of the selected level,
/// animates blocks, shows the congrats popup and runs hint mode, in which only the block of the
/// solver's next move can be dragged. Start runs Init, then SetupLevel.
/// </summary>
public abstract class BoardScene : MonoBehaviour, IPurchaserListener
{
	public GameObject loadingTextObject;
	public GameObject blurLayer;
	public GameObject congratsMenu;
	public GameObject hintObject;
	public Button resetBtn;
	public Button undoBtn;
	public int blockingLayer = 8;
	public float moveTime = 0.1f;

	protected bool hintMode = false;
	protected QueueState? queueState;
	protected List<TraceInfo> traces = new List<TraceInfo> ();
	protected List<GameObject> blockObjects = new List<GameObject> ();
	protected GameObject redBlock;
	protected float inverseMoveTime;
	protected bool blockMoving = false;

	void Start ()
	{
		Init ();
		SetupLevel ();
	}

	protected virtual void Init ()
	{
		inverseMoveTime = 1f / moveTime;
		blurLayer.SetActive (false);
		congratsMenu.SetActive (false);
		Purchaser.instance.m_PurchaserListener = this;
	}

	protected virtual void SetupLevel ()
	{
		GameState gameState = LevelManager.instance.selectedGameState;
		gameState.Reset ();
		HistoryManager.instance.Clear ();
		foreach (BlockData blockData in gameState.blocks) {
			GameObject blockObject = new GameObject ("" + blockData.id);
			blockObject.layer = blockingLayer;
			blockObject.AddComponent<BoxCollider2D> ().size = new Vector2 (blockData.w, blockData.h);
			Block block = blockObject.AddComponent<Block> ();
			block.blockData = blockData;
			block.blockingLayer = 1 << blockingLayer;
			blockObject.transform.position = GetBlockPosition (blockData);
			blockObjects.Add (blockObject);
			if (blockData.isRedBlock) {
				redBlock = blockObject;
			}
		}
		resetBtn.interactable = false;
		undoBtn.interactable = false;
		DisableHintMode ();
		loadingTextObject.SetActive (false);
	}

	protected void CleanUpLevel ()
	{
		foreach (GameObject blockObject in blockObjects) {
			Destroy (blockObject);
		}
		blockObjects.Clear ();
	}

	protected virtual void ShowCongratsPopup ()
	{
		blurLayer.SetActive (true);
		congratsMenu.SetActive (true);
	}

	public abstract void ShowHUD ();

	public abstract void HideHUD ();

	public abstract void Checking ();

	public void StartPurchasing ()
	{
		ShowHUD ();
	}

	public void EndPurchasing ()
	{
		HideHUD ();
	}

	public virtual void EnableHintMode ()
	{
		hintMode = true;
		queueState = null;
		Checking ();
	}

	public void DisableHintMode ()
	{
		hintMode = false;
		queueState = null;
		hintObject.SetActive (false);
		UnlockAllBlocks ();
	}

	/// <summary>
	/// Shows where the block of the next traced move goes and lets only that block move; with no
	/// move left, hint mode ends.
	/// </summary>
	public void UpdateHint ()
	{
		if (traces.Count == 0) {
			DisableHintMode ();
			return;
		}
		LockAllBlocks ();
		UnlockBlock (traces [0].blockId);
		GameState next = LevelManager.instance.selectedGameState.Generate (traces [0]);
		hintObject.transform.position = GetBlockPosition (next.GetBlockData (traces [0].blockId).Value);
		hintObject.SetActive (true);
		Debug.Log ("Hint: " + traces [0]);
	}

	public void LockAllBlocks ()
	{
		foreach (GameObject blockObject in blockObjects) {
			blockObject.GetComponent<Block> ().locked = true;
		}
	}

	public void UnlockAllBlocks ()
	{
		foreach (GameObject blockObject in blockObjects) {
			blockObject.GetComponent<Block> ().locked = false;
		}
	}

	public void UnlockBlock (int blockId)
	{
		blockObjects.Find (o => o.name == "" + blockId).GetComponent<Block> ().locked = false;
	}

	/// <summary>
	/// The centre of a block on the board, the inverse of Block's snapping.
	/// </summary>
	public Vector3 GetBlockPosition (BlockData blockData)
	{
		return new Vector3 (blockData.x - 3 + blockData.w / 2f, 2.38f - blockData.y - blockData.h / 2f, 0f);
	}

	protected IEnumerator SmoothAnimation (GameObject blockObject, Vector3 end)
	{
		blockMoving = true;
		while ((blockObject.transform.root.position - end).sqrMagnitude > float.Epsilon) {
			blockObject.transform.root.position = Vector3.MoveTowards (blockObject.transform.root.position, end, inverseMoveTime * Time.deltaTime);
			yield return null;
		}
		blockMoving = false;
	}

	protected IEnumerator EndGameAnimate (GameObject blockObject, Vector2 end)
	{
		yield return StartCoroutine (SmoothAnimation (blockObject, end));
		ShowCongratsPopup ();
	}
}
