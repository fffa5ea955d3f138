/*
 * A value type holding one block's id, current cell, size and red flag, plus an original cell
 * taken from the id's digits.
 */
using UnityEngine;

public struct BlockData {
  public int id;
  public int ox; // original x
  public int oy; // original y
  public int x;
  public int y;
  public int w;
  public int h;
  public bool isRedBlock;
  
  public BlockData(int id, int x, int y, int w, int h, bool isRedBlock = false) {
    this.id = id;
    this.x = x;
    this.y = y;
    this.w = w;
    this.h = h;
    this.isRedBlock = isRedBlock;
    
    // Drops the last two digits, then splits the tens and ones. For example, id 1234 gives 12, so
    // ox 1 and oy 2.
    int idWithoutRed = id / 100;
    oy = idWithoutRed % 10;
    ox = idWithoutRed / 10;

  }
  
  public BlockData Clone() {
    return new BlockData(id, x, y, w, h, isRedBlock);
  }

}
