/// <summary>
/// Which side of the town a wall faces.
/// </summary>
public enum WallType
{
    LeftWall,
    RightWall
}
