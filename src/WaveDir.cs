/// <summary>
/// Side(s) a wave comes from.
/// </summary>
public enum WaveDir
{
    AllDir,
    Left,
    Right
}
