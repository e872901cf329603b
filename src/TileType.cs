/// <summary>
/// Kind of ground tile.
/// </summary>
public enum TileType
{
    Ground
}
