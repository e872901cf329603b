/// <summary>
/// Arguments of a delayed or fading BGM play: clip index, delay or fade length, loop flag and the
/// time already run.
/// </summary>
public struct AudioInfo
{
    public int index;
    public float Delay;
    public bool loop;
    public float save_time;
}
