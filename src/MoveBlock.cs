using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tile that switches place and the tiles it grows on every success check. ChangeFlag is true
/// while it stands at its second place; child 2 is its marker.
/// </summary>
public class MoveBlock : Block
{
    public Vector3 ToPosition;
    public List<Block> ToBlockList;
    public bool ChangeFlag;

    public void MoveChange()
    {
        Vector3 TempPosition = transform.localPosition;
        transform.localPosition = ToPosition;
        ToPosition = TempPosition;
        List<Block> TempList = BlockList;
        BlockList = ToBlockList;
        ToBlockList = TempList;
    }
}
