/*
 * Passes the owning block's type to the game when the tile's collider is clicked.
 */
using UnityEngine;

public class BlockCollider : MonoBehaviour
{
    public Block _block;

    void OnMouseDown()
    {
        Game.Instance.OnFocusBlock(_block.Info.type);
    }
}
