/// <summary>
/// The plain tile.
/// </summary>
public class NormalBlock : Block
{
}
