/*
 * Lets the player drag a block along one axis and then snaps it onto the grid. On press, the block
 * loads its saved data and casts lines both ways along its axis to find how far it can slide.
 * While dragging, the position is clamped to those limits. On release, a coroutine glides the
 * block to the nearest grid slot, writes the new cell into the shared game state, records a
 * history step and plays a sound if the cell changed, and then asks the current scene to check the
 * board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour {
  public LayerMask blockingLayer;
  /// <summary>
  /// Disabled for the length of each linecast in Move, so the block does not detect itself.
  /// </summary>
  private BoxCollider2D boxCollider;
  private Rigidbody2D body;
  
  public BlockData blockData;
  /// <summary>
  /// Offset from the cursor to the block's root, taken on press and re-added while dragging so the
  /// block keeps its grab point instead of jumping to the cursor.
  /// </summary>
  private Vector3 handleToOriginVector;
  
  public bool isDragging = false;
  public bool movingDir = false; // false for x, true for y
  public bool locked = false;
  /// <summary>
  /// Slide limits along movingDir, set in OnMouseDown. Each one changes only when its linecast hits
  /// something; otherwise it keeps its earlier value.
  /// </summary>
  private float min;
  private float max;
  private float moveTime = 0.1f;
  private float inverseMoveTime;
  
  /// <summary>
  /// Half of the rounded collider size. For example, a 2 x 1 collider gives halfWidth 1 and
  /// halfHeight 0.5. OnMouseUp uses these to snap the block's edges.
  /// </summary>
  private float halfWidth;
  private float halfHeight;

  private BoardScene gamePlayScene;

  void Start() {
    boxCollider = GetComponent<BoxCollider2D>();
    body = GetComponent<Rigidbody2D>();
    
    // calculate moving direction
    if (boxCollider.size.x > boxCollider.size.y) {
      // A block wider than tall slides along x. A square or taller block slides along y.
      movingDir = false;
    } else {
      movingDir = true;
    }
    
    // With moveTime 0.1 this is 10 world units per second, the speed used in SmoothMovement.
    inverseMoveTime = 1 / moveTime;
    halfWidth = Mathf.Round(boxCollider.size.x) / 2.0f;
    halfHeight = Mathf.Round(boxCollider.size.y) / 2.0f;
    if (LevelManager.instance.selectedMode == "Relax Mode") {
      gamePlayScene = GameObject.Find("Scripts").GetComponent<RelaxScene>();
    } else if (LevelManager.instance.selectedMode == "Challenge Mode") {
      gamePlayScene = GameObject.Find("Scripts").GetComponent<ChallengeScene>();
    } else if (LevelManager.instance.selectedMode == "Tutorial") {
      gamePlayScene = GameObject.Find("Scripts").GetComponent<TutorialScene>();
    }
  }
  
  /// <summary>
  /// Casts a line of length (xDir, yDir) from the block's position against blockingLayer. It
  /// returns true when nothing is hit, and hands the hit back through the out parameter for the
  /// caller to read.
  /// </summary>
  protected bool Move(int xDir, int yDir, out RaycastHit2D hit) {
    // anchor
    Vector2 start = transform.position;
    
    // include end
    Vector2 end = start + new Vector2(xDir, yDir);
    
    boxCollider.enabled = false;
    hit = Physics2D.Linecast(start, end, blockingLayer);
    boxCollider.enabled = true;
    
    // if nothing is hit, move one step
    return (hit.transform == null);
  }
  
  protected void AttemptMove(int xDir, int yDir) {
  }

  void OnMouseDown() {
    if (locked) {
      return;
    }
    // record previous x, y
    handleToOriginVector = transform.root.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
    isDragging = true;
    
    BlockData? savedBlockData;
    savedBlockData = LevelManager.instance.selectedGameState.GetBlockData(blockData.id);
    if (savedBlockData != null) {
      blockData = (BlockData)savedBlockData;
    }

    if (movingDir == true) {
      RaycastHit2D hit;
      // The 10-unit casts find the nearest obstacle on each side. Its contact point, minus or plus
      // half the collider length, becomes the farthest centre position allowed.
      Move(0, 10, out hit);
      if (hit.transform != null) {
        max = hit.point.y - boxCollider.size.y / 2;
      }
      
      Move(0, -10, out hit);
      if (hit.transform != null) {
        min = hit.point.y + boxCollider.size.y / 2;
      }
    } else {
      RaycastHit2D hit;
      Move(10, 0, out hit);
      if (hit.transform != null) {
        max = hit.point.x - boxCollider.size.x / 2;
      }
      Move(-10, 0, out hit);
      if (hit.transform != null) {
        min = hit.point.x + boxCollider.size.x / 2;
      }
    }
  }
  void OnMouseDrag() {
    if (locked) {
      return;
    }
    Vector3 objPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + handleToOriginVector;
    
    // objPosition will never being out of edge
    if (movingDir == true) {
      // y is not out of boundary lines
      float y = Mathf.Clamp(objPosition.y, min, max);
      transform.root.position = new Vector3 (
        transform.root.position.x,
        y,
        transform.root.position.z
     );
    } else {
      // x is not out of boundary lines
      float x = Mathf.Clamp(objPosition.x, min, max);
      transform.root.position = new Vector3(
        x,
        transform.root.position.y,
        transform.root.position.z
     );
    }

  }
  
  void OnMouseUp() {
    if (locked) {
      return;
    }
    isDragging = false;
    if (movingDir == false) {
      float left1 = transform.root.position.x - halfWidth;
      // Rounds the left edge to a whole unit. For example, x 1.3 with halfWidth 1 gives an edge of
      // 0.3, which rounds to 0, so the target x is 1.
      float left2 = Mathf.Round(left1);
      Vector2 v2 = new Vector2(left2 + halfWidth, transform.root.position.y);
      StartCoroutine(SmoothMovement(v2));
    } else {
      // The vertical grid is shifted by 0.62. For example, y 0.9 with halfHeight 1 gives 0.52,
      // which rounds to 1, so the bottom edge is 0.38 and the target y is 1.38.
      float bottom1 = transform.root.position.y - halfHeight + 0.62f;
      float bottom2 = Mathf.Round(bottom1) - 0.62f;
      Vector2 v2 = new Vector2(transform.root.position.x, bottom2 + halfHeight);
      StartCoroutine(SmoothMovement(v2));
    }
  }

  /// <summary>
  /// Moves the root toward the target by inverseMoveTime * deltaTime each frame until the squared
  /// distance drops to float.Epsilon. Only then does it update the grid state, so all bookkeeping
  /// happens after the glide ends.
  /// </summary>
  protected IEnumerator SmoothMovement (Vector3 end) {
    // sqrMagnitude equals to squared distance between current position and destination(end)
    float sqrRemainingDistance = (transform.position - end).sqrMagnitude;

    while (sqrRemainingDistance > float.Epsilon) {
      // move the block to the end position
      Vector3 newPosition = Vector3.MoveTowards(transform.root.position, end, inverseMoveTime * Time.deltaTime);
      transform.root.position = newPosition;
      sqrRemainingDistance = (transform.position - end).sqrMagnitude;
      yield return null;
    }

    // Save the old x and y
    int oldX = blockData.x;
    int oldY = blockData.y;
    
    // update the new x and y blocks
    int newX = (int)Mathf.Round(transform.position.x - blockData.w/2.0f) + 3;
    int newY = 3 - (int)Mathf.Round(transform.position.y + blockData.h/2.0f + 0.62f);
    UpdateGameState(newX, newY);

    // add to history if the target block is moved
    if (oldX != newX || oldY != newY) {
      // The step stores the combined signed change in x and y as one number.
      Step throwStep = new Step(blockData.id, (newX - oldX) + (newY - oldY));
      if (HistoryManager.instance == null) {
        Debug.Log("HistoryManager is null");
      } else {
        HistoryManager.instance.Push(throwStep);
      }
      SoundManager.instance.PlayMovingFx();  
    }
    gamePlayScene.Checking();
  }
  
  // update the new x and y blocks on the board
  private void UpdateGameState(int newX, int newY) {
    LevelManager.instance.selectedGameState.Update(blockData, newX, newY);
    blockData.x = newX;
    // The stored y is one more than the newY passed to the game-state update.
    blockData.y = newY + 1;
  }
}
