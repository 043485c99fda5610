/// <summary>
/// Board sizes in world units: the spacing of the cells (a block model's width) and the border of
/// the board frame around them.
/// </summary>
public class BlockComponent
{
    public static float _blockSize = Block._modelWidth;
    public static float _frameSize = 0.5f;
}
